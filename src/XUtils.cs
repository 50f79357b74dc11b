/*
 * Shared helpers: a seconds-to-clock formatter and a helper that clones a UI element and places
 * it.
 */
using UnityEngine;

namespace XUtils
{
    public static class Tools
    {
        /// <summary>
        /// Seconds as "mm:ss"; 125 gives "02:05".
        /// </summary>
        public static string convertToMinuteTime(int seconds)
        {
            // Minutes are not capped at 59 or at two digits, so 6000 gives 100:00.
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        public static RectTransform InstantiateRectTransform(RectTransform original, Transform parent, Vector2 pos, Vector3 scale)
        {
            RectTransform inst = Object.Instantiate(original, parent);
            inst.anchoredPosition = pos;
            inst.localScale = scale;
            return inst;
        }
    }
}

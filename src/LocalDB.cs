/*
 * Stores the player's profile, gold and progress under fixed PlayerPrefs keys. Getters fall back
 * to defaults for keys never set, and per-level and per-car values use keys built from their
 * indexes or names.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs.
/// </summary>
public static class LocalDB
{
    public static string getDriverName()
    {
        // An unset name reads as the fixed default, and EventRatingDlg compares this value with
        // each row's name.
        return PlayerPrefs.GetString("driverName", "NoneYsk");
    }

    public static void setDriverName(string name)
    {
        PlayerPrefs.SetString("driverName", name);
    }

    public static string playerChangedName
    {
        get { return PlayerPrefs.GetString("playerChangedName", "Player"); }
        set { PlayerPrefs.SetString("playerChangedName", value); }
    }

    public static string countryCode
    {
        get { return PlayerPrefs.GetString("countryCode", "NONE"); }
        set { PlayerPrefs.SetString("countryCode", value); }
    }

    /// <summary>
    /// Takes the country code from this machine's region.
    /// </summary>
    public static void checkCountryCode()
    {
        // This gives two letters such as US, from the current culture's region, and replaces the
        // NONE default.
        countryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    public static void updateServerTime(long serverTime)
    {
        // Kept as text because PlayerPrefs has no setter for a long.
        PlayerPrefs.SetString("serverTime", serverTime + "");
    }

    /// <summary>
    /// -1 when the player has no VIP level.
    /// </summary>
    public static int vipLv
    {
        get { return PlayerPrefs.GetInt("vipLv", -1); }
        set { PlayerPrefs.SetInt("vipLv", value); }
    }

    public static bool hasFreeAd
    {
        // Stored as 1 or 0; an unset key reads 0, so false.
        get { return PlayerPrefs.GetInt("hasFreeAd") == 1; }
        set { PlayerPrefs.SetInt("hasFreeAd", value ? 1 : 0); }
    }

    public static bool hasForceGuide
    {
        get { return PlayerPrefs.GetInt("hasForceGuide") == 1; }
        set { PlayerPrefs.SetInt("hasForceGuide", value ? 1 : 0); }
    }

    public static int curCarIdx
    {
        get { return PlayerPrefs.GetInt("curCarIdx"); }
        set { PlayerPrefs.SetInt("curCarIdx", value); }
    }

    public static int gold
    {
        get { return PlayerPrefs.GetInt("gold"); }
        set { PlayerPrefs.SetInt("gold", value); }
    }

    public static void updateGold(int num)
    {
        gold += num;
    }

    /// <summary>
    /// Keeps the best star count of the sub-level.
    /// </summary>
    public static void updateSubLevelStar(int bigLv, int subLv, int star)
    {
        // Big level 1, sub-level 2 gives the key star_1_2. An unset key reads 0, so stars 2 and
        // then 1 leave 2.
        string key = "star_" + bigLv + "_" + subLv;
        if (star > PlayerPrefs.GetInt(key))
        {
            PlayerPrefs.SetInt(key, star);
        }
    }

    /// <summary>
    /// Keeps the shortest time of the sub-level.
    /// </summary>
    public static void updateLevelBestTime(int bigLv, int subLv, float time)
    {
        string key = "bestTime_" + bigLv + "_" + subLv;
        // The float.MaxValue default makes any first time lower; times 90 and then 85.3 keep 85.3.
        if (time < PlayerPrefs.GetFloat(key, float.MaxValue))
        {
            PlayerPrefs.SetFloat(key, time);
        }
    }

    /// <summary>
    /// Car 0 is unlocked from the start.
    /// </summary>
    public static bool isCarUnlocked(int idx, string name)
    {
        // The key uses the name but the default uses idx, so an unset car counts as unlocked only
        // at index 0.
        return PlayerPrefs.GetInt("carUnlocked_" + name, idx == 0 ? 1 : 0) == 1;
    }

    public static void updateCarReducedMaintainNum(int idx, int num)
    {
        string key = "carReducedMaintain_" + idx;
        // A running total per car index, starting at 0.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + num);
    }

    public static void save()
    {
        PlayerPrefs.Save();
    }
}

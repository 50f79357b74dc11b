/*
 * Passes error text on to Debug.LogError.
 */
using UnityEngine;

public static class LogManager
{
    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}

/*
 * Wraps PlayerPrefs so that each setting reads and writes one fixed key. A key never written gives
 * its default: 0, an empty string, false, or true for sound and music. Bools are stored as the
 * ints 1 and 0, and dates as their tick count written as a string.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's values kept across runs in PlayerPrefs.
/// </summary>
public static class PlayerInfoKeeper
{
    public static string serverAdress
    {
        get { return PlayerPrefs.GetString("serverAdress", string.Empty); }
        set { PlayerPrefs.SetString("serverAdress", value); }
    }

    public static int currentSessionId
    {
        get { return PlayerPrefs.GetInt("currentSessionId", 0); }
        set { PlayerPrefs.SetInt("currentSessionId", value); }
    }

    public static int prevSessionTime
    {
        get { return PlayerPrefs.GetInt("prevSessionTime", 0); }
        set { PlayerPrefs.SetInt("prevSessionTime", value); }
    }

    public static bool isLifeBoostersActivated
    {
        get { return GetBool("isLifeBoostersActivated"); }
        set { SetBool("isLifeBoostersActivated", value); }
    }

    public static int currentSpecialEventCount
    {
        get { return PlayerPrefs.GetInt("currentSpecialEventCount", 0); }
        set { PlayerPrefs.SetInt("currentSpecialEventCount", value); }
    }

    public static int additionalEnergyPoints
    {
        get { return PlayerPrefs.GetInt("additionalEnergyPoints", 0); }
        set { PlayerPrefs.SetInt("additionalEnergyPoints", value); }
    }

    public static DateTime fullEnergyRestoreTime
    {
        get { return GetDate("fullEnergyRestoreTime"); }
        set { SetDate("fullEnergyRestoreTime", value); }
    }

    public static DateTime adsBlockTimePeriodEnd
    {
        get { return GetDate("adsBlockTimePeriodEnd"); }
        set { SetDate("adsBlockTimePeriodEnd", value); }
    }

    public static int wachedAdsAmountInOnePeriod
    {
        get { return PlayerPrefs.GetInt("wachedAdsAmountInOnePeriod", 0); }
        set { PlayerPrefs.SetInt("wachedAdsAmountInOnePeriod", value); }
    }

    public static bool tutorial
    {
        get { return GetBool("tutorial"); }
        set { SetBool("tutorial", value); }
    }

    public static int avatarId
    {
        get { return PlayerPrefs.GetInt("avatarId", 0); }
        set { PlayerPrefs.SetInt("avatarId", value); }
    }

    public static bool sound
    {
        get { return GetBool("sound", true); }
        set { SetBool("sound", value); }
    }

    public static bool music
    {
        get { return GetBool("music", true); }
        set { SetBool("music", value); }
    }

    /// <summary>
    /// The key is built by appending the number, so event 3 reads eventCountWon3. Each event number
    /// keeps its own counter.
    /// </summary>
    public static int GetEventCountWon(int eventCount)
    {
        return PlayerPrefs.GetInt("eventCountWon" + eventCount, 0);
    }

    public static void SetEventCountWon(int eventCount, int value)
    {
        PlayerPrefs.SetInt("eventCountWon" + eventCount, value);
    }

    public static int GetEventCountLost(int eventCount)
    {
        return PlayerPrefs.GetInt("eventCountLost" + eventCount, 0);
    }

    public static void SetEventCountLost(int eventCount, int value)
    {
        PlayerPrefs.SetInt("eventCountLost" + eventCount, value);
    }

    /// <summary>
    /// Only a stored 1 reads as true, so a stored 2 reads as false. The default becomes 1 or 0
    /// first, so a missing key gives defaultValue.
    /// </summary>
    static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// A missing key gives DateTime.MinValue, because its tick count is the default string. Stored
    /// text that is not a long makes long.Parse throw.
    /// </summary>
    static DateTime GetDate(string key)
    {
        return new DateTime(long.Parse(PlayerPrefs.GetString(key, DateTime.MinValue.Ticks.ToString())));
    }

    /// <summary>
    /// Stored as text because PlayerPrefs has no 64-bit integer setter. Only Ticks is kept, so the
    /// DateTime's Kind is lost.
    /// </summary>
    static void SetDate(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.Ticks.ToString());
    }
}

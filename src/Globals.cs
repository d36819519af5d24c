/*
 * Static state shared across scenes: prefs keys, the selected menu category, the current level
 * index and ad spacing.
 */
using System;
using UnityEngine;

public static class Globals {

    #region Globals
    public const string PREFS_KEY_USER_DIFFICULTY = "user_difficulty";
    public const string PREFS_KEY_USER_FIRST_TIME = "user_fist_time";

    public static GameSettings.Menu.MenuCategory g_selectedMenuCategory = null;

    public static int currentLevel = 0;

    public static int lastLevelWhenShownAds;

    public static int numberOfLevelsBetweenAds;

    /// <summary>
    /// True once the level distance exceeds the gap; for example, last 2, current 6 and gap 3 give
    /// 4 &gt; 3.
    /// </summary>
    public static bool showAds()
    {
        return Math.Abs(lastLevelWhenShownAds - currentLevel) > numberOfLevelsBetweenAds;
    }

    #endregion
}

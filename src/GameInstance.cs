/*
 * Holds game-wide scores, money, counters and flags in static fields, so every script shares one
 * copy per run without needing an instance of this asset. Nothing here saves or loads them, and
 * each starts from its initializer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class GameInstance : ScriptableObject {

    [HideInInspector]
    public static float initialSpeedCoef = 1f;

    [HideInInspector]
    public static bool ShouldShowAds=true;

    [HideInInspector]
    public static int RewardAmount = 100;

    [HideInInspector]
    public static int Score = 0;

    [HideInInspector]
    public static int BestScore = 0;

    [HideInInspector]
    public static int TotalMoney = 0;

    [HideInInspector]
    public static int planets = 0;

    [HideInInspector]
    public static int DaysPlayed = 0;

    [HideInInspector]
    public static int TotalGamesPlayed = 0;

    [HideInInspector]
    public static int GamesInSession=0;

    [HideInInspector]
	public static int GamesToday=0;

    [HideInInspector]
    public static int TotalScoreThisSession=0;

    [HideInInspector]
    public static int BestCombo=0;

    [HideInInspector]
    public static int BestComboInSession=0;

    [HideInInspector]
    public static int TotalPlanetsPerDay = 0;

    /// <summary>
    /// Has no initializer, so it starts at 0.
    /// </summary>
    [HideInInspector]
    public static int TotalSessions;

    public static bool playerIsDecoy = false;

    public static bool WillDieOnThisJump = false;
    
    public static bool SoundOn=true;
    
    public static Color BackgroundColor;
    
    public static GameState gameState;

    /// <summary>
    /// The only instance field: each asset instance has its own copy, unlike the shared statics
    /// above.
    /// </summary>
    private int m_remainingBonusPoints = 0;
    
    public static bool reviveRequested = false;
    
    public static double duration = 0.0;

}

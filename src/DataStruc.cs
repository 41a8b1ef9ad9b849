using UnityEngine;
using System;

public enum GameState {
    MENU,
    PAUSE,
    GAME,
    GAME_OVER,
    REWARD_SCREEN,
    SCORE_SCREEN,
    SETTINGS,
    // -------
    TUTO,
}

/// <summary>
/// Serializable so its radii and points can be set in the Inspector.
/// </summary>
[Serializable]
public class OrbitData {

    public float m_internalRadius;
    public float m_middleRadius;
    public float m_externalRadius;

    public int m_points;
}

public enum PlayerState {
    SPINNING,
    MOVING,
    DEAD,
}

/// <summary>
/// CASE_1 hits a centre or an obstacle, CASE_2 overshoots the upward limit, CASE_3 flies
/// backwards or below the downward limit, CASE_4 leaves the sides; nothing here raises CASE_5.
/// </summary>
public enum DeathType {
    CASE_1,
    CASE_2,
    CASE_3,
    CASE_4,
    CASE_5,
}

public enum BonusType {
    SPACE,
    ORBITAL,
    PLANETARY,
}

public enum GainType {
    PLANET,
    COMBO,
    BONUS,
}

public enum FadeState {
    DEFAULT,
    APPEAR,
    DISAPPEAR,
}

public enum ChallengeState {
    NotSet,
    Loaded,
    Active,
    Shown,
}

public enum ChallengeType {
    PointsInSession,
    PlanetsInAGame,
    CombosInAGame,
}

/// <summary>
/// One daily challenge, set in the Inspector: reach condition of challengeType to earn Reward
/// coins.
/// </summary>
[Serializable]
public class ChallengeData {

    public int id;
    public string Title;
    public ChallengeState state;
    public ChallengeType challengeType;
    public int condition;
    public int Reward;
}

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

/*
 * Holds the game state, converts score into money and tunes difficulty from a single kept
 * instance. Each frame it can write a sine-plus-slope z offset into PlanetManager. On each planet
 * reached it writes a clamped starting speed, plus a per-planet increment, into the player's
 * PlayerMoveScript. Both values read the planet count past PlanetManager's initial set. Recreating
 * the world runs a coroutine that waits for the player model, PlanetManager and its first planet,
 * then places the player in orbit.
 */
using UnityEngine;
using System.Collections;
using SYRINIA.Tools;
using System;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameState m_state;
    public GameObject m_playerPrefab;
    public int m_bestScore;

    private int m_remainingBonusPoints;
    public int m_currentMoney;
    /// <summary>
    /// Coins already paid for the current game; UpdateMoney compares it with the score, and
    /// OnGameStarted sets it back to 0.
    /// </summary>
    public int m_earnedMoney;

    //Infos temporaires en attendant de mettre en place un outil de communication pour ces managers
    public int m_orbitInPlanet;

    // Info de fin de partie
    private DateTime startT;

    // Progression du jeu 
    // PlanetManager
    public bool m_updateZOffset;
    /// <summary>
    /// These are separate from PlanetManager's own z offset limits: they give the constant term and
    /// the clamp range of the value written into PlanetManager.m_zOffset.
    /// </summary>
    public float m_c2;
    public float m_zOffsetMin;

    // PlayerManager
    public float minStartingSpeed = 0.6f;
    public float maxStartingSpeed = 1.2f;
    public float currentStartingSpeed = 1f;
    public float difficultySlope = 0.01f;
    public float SpeedLimit = 1.7f;

    // On a pu constater de faire varier la distance entre 2 planetes simultanement 
    //pour donner l'impression, à progression de jeu equivalente, d'augmenter la vitesse d'auto-deplacement du joueur
    //selon des parametres differents.
    // cet effet n'est perceptible que si l'on compte le nombre de planete.
    public bool m_updateSpeedCoeff = true;
    public float m_a1 = 0.05f;
    public float m_b1 = 5.0f;
    public float m_c1 = 1.0f;
    public float m_d1 = 0.01f;
    public float m_speedCoeffMin = 1.0f;
    public float m_speedCoeffMax = 2.0f;

    public float m_a2 = 0.15f;
    public float m_b2 = 5.0f;
    public float m_d2 = 0.03f;
    public float m_zOffsetMax = 3.0f;

    /// <summary>
    /// Clamps GameInstance.initialSpeedCoef to [minStartingSpeed, maxStartingSpeed], adds
    /// difficultySlope per planet and caps the sum at SpeedLimit. It also stores the planet count
    /// in GameInstance.planets. With the defaults and a coefficient of 1.0, 30 planets give 1.3,
    /// and 80 planets give 1.8, which is returned as 1.7.
    /// </summary>
    private float GetNewSpeed()
    {
        currentStartingSpeed = GameInstance.initialSpeedCoef;
        GameInstance.planets = GetCurrentPlanetIndex();

        //Bloque la vitesse initiale entre la vitesse maximale et minimale
        currentStartingSpeed = currentStartingSpeed > minStartingSpeed ? currentStartingSpeed : minStartingSpeed;
        currentStartingSpeed = currentStartingSpeed < maxStartingSpeed ? currentStartingSpeed : maxStartingSpeed;

        return Mathf.Min(currentStartingSpeed + GameInstance.planets * difficultySlope, SpeedLimit);
    }

    #region Unity methods
    /// <summary>
    /// The first instance to wake becomes Instance; any later one destroys its whole GameObject,
    /// not just this component.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);

    }

    private void Update()
    {
        // Only the z offset is recomputed every frame; the speed is recomputed in OnPlanetReached
        // instead.
        UpdateDifficulty();
    }
    #endregion

    #region Difficulty management

    private void UpdateDifficulty()
    {
        if (m_updateZOffset)
            UpdateZOffset();
    }

    private void UpdateSpeedCoeff()
    {
        PlayerManager playerManager = PlayerManager.Instance;
        if (playerManager == null)
            return;

        playerManager.GetComponent<PlayerMoveScript>().m_speedCoeff = ComputeSpeedCoeff();
    }

    private void UpdateZOffset()
    {
        PlanetManager planetManager = PlanetManager.Instance;
        if (planetManager == null)
            return;

        planetManager.m_zOffset = ComputeZOffset();
    }


    private float ComputeSpeedCoeff()
    {
        return GetNewSpeed();
    }


    private float ComputeZOffset()
    {
        return BaseCalculator(CalculatorUser.PlanetManager);
    }

    /// <summary>
    /// Returns a*sin(b*x degrees) + c + d*x, where x is the planet index past the initial set.
    /// PlanetManager uses the second parameter set, clamped to [m_zOffsetMin, m_zOffsetMax]; the
    /// first set is clamped to [m_speedCoeffMin, m_speedCoeffMax].
    /// Example with set 2 and c2 = 1 at x=18: 0.15*sin(90°) + 1 + 0.54 = 1.69.
    /// </summary>
    private float BaseCalculator(CalculatorUser user)
    {

        float a = m_a1;
        float b = m_b1;
        float c = m_c1;
        float d = m_d1;
        float min = m_speedCoeffMin;
        float max = m_speedCoeffMax;

        if (user == CalculatorUser.PlanetManager)
        {
            a = m_a2;
            b = m_b2;
            c = m_c2;
            d = m_d2;
            min = m_zOffsetMin;
            max = m_zOffsetMax;
        }

        float x = GetCurrentPlanetIndex();

        // b*x is taken as degrees, so with b = 5 the sine term repeats every 72 planets.
        float result = a * Mathf.Sin(b * x * Mathf.Deg2Rad) + c + d * x;
        result = Mathf.Clamp(result, min, max);
        return result;
    }

    private int GetCurrentPlanetIndex()
    {
        if (PlanetManager.Instance != null)
        {
            // m_planetNumber counts the planets created since the last full destroy, so 12 created
            // with an initial amount of 5 gives 7. The result is negative while the initial set is
            // still being built.
            return PlanetManager.Instance.m_planetNumber - PlanetManager.Instance.m_initialAmountOfPlanets;
        }

        return 0;
    }

    private enum CalculatorUser
    {
        PlanetManager,
        PlayerManager
    }

    #endregion

    #region Managing reset
    /// <summary>
    /// Reuses the existing player or spawns one from the prefab, then waits frame by frame until
    /// PlayerModelScript, PlanetManager and a first planet exist.
    /// </summary>
    IEnumerator RoutineResetPlayer()
    {
        GameObject player = null;
        if (PlayerManager.Instance == null)
            player = Instantiate(m_playerPrefab);
        else
            player = PlayerManager.Instance.gameObject;

        yield return new WaitUntil(() => PlayerModelScript.Instance != null);
        PlayerModelScript.Instance.HideTrails();

        yield return new WaitUntil(() => PlanetManager.Instance != null);
        yield return new WaitUntil(() => PlanetManager.Instance.GetFirstPlanet() != null);

        if (PlanetManager.Instance.GetFirstPlanet() == null)
        {
            yield return new WaitUntil(() => PlanetManager.Instance.GetFirstPlanet() != null);
        }

        GameObject firstPlanet = PlanetManager.Instance.GetFirstPlanet();

        Vector3 startPos = firstPlanet.transform.position;
        float z = firstPlanet.GetComponent<PlanetScript>().GetMidMiddleRadius();

        // 0 selects the internal orbit and 2 the external one; any other value keeps the middle
        // radius.
        switch (m_orbitInPlanet)
        {
            case 0:
                z = firstPlanet.GetComponent<PlanetScript>().GetMidInternalRadius();
                break;
            case 2:
                z = firstPlanet.GetComponent<PlanetScript>().GetMidExternalRadius();
                break;
        }

        // Places the player on the near side of the first planet along z, at the chosen orbit
        // distance, which also becomes the spin radius.
        startPos.z -= z;

        player.transform.position = startPos;
        player.GetComponent<PlayerMoveScript>().m_currentPlanet = firstPlanet;
        player.GetComponent<PlayerMoveScript>().m_spinRadius = z;
        // Reset writes 1 or 1.2 into the speed coefficient, so the computed speed must be assigned
        // after it, as it is after the one-frame wait.
        player.GetComponent<PlayerManager>().Reset();
        player.GetComponent<PlayerManager>().m_state = PlayerState.SPINNING;

        yield return null;
        player.GetComponent<PlayerMoveScript>().m_speedCoeff = ComputeSpeedCoeff();
        PlayerModelScript.Instance.ShowTrails();
    }
    #endregion

    #region Managing events
    public void OnGameOver()
    {
        m_state = GameState.GAME_OVER;
        // Calcul de la durée de la partie
        TimeSpan duration = DateTime.Now - startT;
        // A negative span is stored as 0.
        GameInstance.duration = duration.TotalSeconds > 0 ? duration.TotalSeconds : 0;
    }

    public void OnShowMenu()
    {
        m_state = GameState.MENU;
    }

    public void OnGameStarted()
    {
        m_state = GameState.GAME;
        m_earnedMoney = 0;
        startT = DateTime.Now;
    }

    public void OnRevive()
    {
        m_state = GameState.GAME;
    }

    public void OnScoreChanged(int gain)
    {
        UpdateScore(gain);
        UpdateMoney();
    }

    void UpdateMoney()
    {
        // Les points gagnes sont convertis en pieces tous les 10 points
        int newEarnedMoney = Mathf.FloorToInt((GameInstance.Score - m_earnedMoney * 10) / 10);

        // If no new multiple of 10 has been crossed, nothing is paid and the UI is not told.
        if (newEarnedMoney > 0)
        {
            m_earnedMoney += newEarnedMoney;
            GameInstance.TotalMoney += newEarnedMoney;
            GameUI.Instance.OnMoneyChanged(GameInstance.TotalMoney, newEarnedMoney);
        }
    }

    void UpdateScore(int gain)
    {
        GameInstance.Score += gain;

        // Score affiché à l'écran
        if (PermanentUI.Instance != null)
            PermanentUI.Instance.OnScoreChanged(GameInstance.Score);
    }

    public void OnRecreateWorld()
    {
        StartCoroutine(RoutineResetPlayer());
    }

    public void OnPlanetReached()
    {
        UpdateSpeedCoeff();
    }
    #endregion
}

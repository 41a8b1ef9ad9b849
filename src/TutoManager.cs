/*
 * Singleton that runs the tutorial hints. Update fades the hand image toward the alpha m_state
 * asks for. OnSpinAchieved checks whether the current aim lands on one of the next planets and
 * sets m_state and GameInstance.WillDieOnThisJump from the answer. While fewer than 5 planets are
 * counted, it also draws a guide line. OnRecreateWorld and OnPlanetReached count reached planets
 * and end the tutorial after m_amountOfPlanetsForTuto; only the first world created keeps it
 * active. The combo handlers show the current combo and keep session and all-time bests.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TutoManager : MonoBehaviour
{
    /***************************/
    // SINGLETON
    /***************************/
    public static TutoManager Instance;

    /***************************/
    // VARIABLES
    /***************************/
    #region Variables
    /* PUBLIC */
    public bool m_tutoActive = true;
    public int m_amountOfPlanetsForTuto = 3;
    public int m_currentPlanetIndex;
    public List<Image> m_borders;
    public GameObject m_lineDrawer;
    public Image m_hand;
    public Image m_circle;
    public bool m_switch;
    public FadeState m_state;
    public Text m_comboTxt;

    /* PRIVATE */
    float m_fadeSpeed = 4f;

    /* FLAG TO AVOID CREATING TUTO LEVEL EACH TIME IT IS OPENED */
    public bool m_firstTime = true;
    #endregion

    /***************************/
    // MONOBEHAVIOUR METHODS
    /***************************/
    #region Monobehaviour
    private void Awake()
    {
        if (Instance == false)
        {
            Instance = this;
            // The first instance also resets Time.timeScale to 1.
            Time.timeScale = 1f;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void Update ()
    {
        FadeHand();
    }
    #endregion

    /***************************/
    // PUBLIC CALLS
    /***************************/
    #region Public

    public void ShowBorders()
    {
        foreach (Image img in m_borders)
        {
            img.gameObject.SetActive(true);
        }
    }

    public void HideBorders()
    {
        foreach (Image img in m_borders)
        {
            img.gameObject.SetActive(false);
        }
    }
    #endregion

    /***************************/
    // PRIVATE METHODS
    /***************************/
    #region Private

    void FadeHand()
    {
        // Any state other than APPEAR or DISAPPEAR leaves alpha unchanged. At speed 4, a full fade
        // within [0, 1] takes 0.25 s.
        float sens = 0f;
        if(m_state == FadeState.APPEAR)
        {
            sens = 1f;
        }
        else if(m_state == FadeState.DISAPPEAR)
        {
            sens = -1f;
        }
        Color c = m_hand.color;
        float alpha = c.a;
        alpha += sens * m_fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp(alpha, 0f, 1f);
        c.a = alpha;
        m_hand.color = c;
    }

    void CheckDestination()
    {
        PlayerManager pm = PlayerManager.Instance;
        PlayerMoveScript pms = PlayerManager.Instance.GetComponent<PlayerMoveScript>();
        PlanetManager plm = PlanetManager.Instance;
        Vector3 a = new Vector3();
        Vector3 b = new Vector3();
        Vector3 x = new Vector3();
        Vector3 y = new Vector3();
        GameObject planet = null;
        // Candidates are the next m_maxPlanetDest planets after the current one; index 0 and
        // indices past the list are skipped.
        int startIndex = pms.GetCurrentPlanetIndex() + 1;
        int endIndex = startIndex + pms.m_maxPlanetDest;
        bool foundOne = false;

        // Size of the drawn line
        float lineScale = 1;

        // Is player in the correct orientation
        if(pm.m_state == PlayerState.SPINNING)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                if(i < plm.m_planets.Count && i > 0)
                {
                    planet = plm.m_planets[i];
                    if(planet != null)
                    {
                        // ComputePoints fills the four vectors by reference. y is tested against
                        // the planet widened by m_extensionDistance, and the first planet in index
                        // order containing it wins.
                        pms.ComputePoints(ref a, ref b, ref x, ref y, planet);
                        if(planet.GetComponent<PlanetScript>().IsInsidePlanet(y, true, pms.m_extensionDistance) == true)
                        {
                            OnDestinationOk();
                            foundOne = true;
                            break;
                        }
                    }
                }
            }
            // We check if player is facing upwards
            if (pms.IsFacingUpwards() == false)
            {
                // Not facing upwards overrides any hit and reverses the guide line.
                foundOne = false;
                lineScale = -1;
            }
            if (foundOne == false)
            {
                // The guide line from x is drawn only while GameInstance.planets is under 5.
                if(GameInstance.planets < 5)
                {
                    Vector3 direction = y - x;
                    // A segment under 1 unit is replaced by one along the player's right, which
                    // also cancels the reversal. The line is then set to length 5 times lineScale,
                    // so direction (0, 0, 2) with lineScale -1 becomes (0, 0, -5).
                    if(direction.magnitude < 1)
                    {
                        y = x;
                        y += PlayerManager.Instance.transform.right * 5f;
                        direction = y - x;
                        lineScale = 1;
                    }
                    direction.Normalize();
                    direction = lineScale * direction * 5f;
                    y = x + direction;
                    m_lineDrawer.GetComponent<LineDrawer>().OnDrawLine(x, y, false);
                }
                OnDestinationNotOk();
            }
            else
            {
                if (GameInstance.planets < 5)
                {
                    Vector3 direction = y - x;
                    // On a hit, lines shorter than 5 are stretched to 5 and longer ones keep their
                    // length.
                    if (direction.magnitude < 5f)
                    {
                        direction.Normalize();
                        direction *= 5f;
                        y = x + direction;
                    }
                    m_lineDrawer.GetComponent<LineDrawer>().OnDrawLine(x, y);
                }
            }
        }
        else
        {
            // Outside the spinning state no line is shown.
            m_lineDrawer.GetComponent<LineDrawer>().OnEraseLine();
        }
    }

    /// <summary>
    /// Checks if player has completed the tuto. If true, tuto is not active anymore
    /// </summary>
    void CheckActive()
    {
        // OnTutoEnded runs only on the transition from active, so later calls just keep the
        // tutorial off.
        if (m_currentPlanetIndex >= m_amountOfPlanetsForTuto)
        {
            if (m_tutoActive == true)
            {
                OnTutoEnded();
            }
            m_tutoActive = false;
        }
    }
    #endregion

    /***************************/
    // ON EVENT
    /***************************/
    #region OnEvent

    void NormalSpeed()
    {
        Time.timeScale = 1f;
    }

    void OnDestinationOk()
    {
        // The hand appears only during the tutorial, but the death flag is cleared in every case.
        if (m_tutoActive == true)
        {
            m_state = FadeState.APPEAR;
        }
        GameInstance.WillDieOnThisJump = false;
    }

    void OnDestinationNotOk()
    {
        // A miss hides the hand and marks the coming jump as fatal.
        m_state = FadeState.DISAPPEAR;
        GameInstance.WillDieOnThisJump = true;
    }

    void OnTutoStarted()
    {
        if (m_tutoActive == true)
        {
            m_state = FadeState.APPEAR;
        }
        else
        {
            m_state = FadeState.DISAPPEAR;
        }
    }

    void OnTutoEnded()
    {
        m_state = FadeState.DISAPPEAR;
        m_lineDrawer.GetComponent<LineDrawer>().OnEraseLine();
    }

    public void OnRecreateWorld()
    {
        // We don't do the tuto anymore if we already played once
        if (m_firstTime == false)
        {
            // Only the first world created keeps the tutorial; every later call turns it off.
            m_tutoActive = false;
        }
        else
        {
            m_firstTime = false;
        }
        // Counting restarts; with m_amountOfPlanetsForTuto at 0, CheckActive would end the
        // tutorial at once.
        m_currentPlanetIndex = 0;
        CheckActive();
    }

    public void OnPlanetReached()
    {
        // With the default of 3, the third planet reached ends the tutorial.
        m_currentPlanetIndex++;
        CheckActive();
    }

    public void OnShowMenu()
    {
        OnTutoStarted();
    }

    public void OnGameOver()
    {
        OnTutoEnded();
    }

    public void OnSpinAchieved()
    {
        // CheckDestination reads both singletons, so it is skipped until both exist.
        if (PlayerManager.Instance != null && PlanetManager.Instance != null)
        {
            CheckDestination();
        }
    }

    public void OnClick()
    {
        m_state = FadeState.DISAPPEAR;
        m_lineDrawer.GetComponent<LineDrawer>().OnEraseLine();
    }

    public void OnComboChanged()
    {
        if(PlayerManager.Instance != null)
        {
            int current = PlayerManager.Instance.GetComponent<PlayerMoveScript>().m_currentCombo;
            // Zero or negative combos hide the text; a combo of 3 shows +3.
            if(current <= 0)
            {
                m_comboTxt.gameObject.SetActive(false);
            }
            else
            {
                m_comboTxt.gameObject.SetActive(true);
                m_comboTxt.text = "+" + current;
            }
            UpdateBestCombo(current);
        }
    }

    void UpdateBestCombo(int combo)
    {
        // The session best rises first. The all-time best is raised and saved through SettingsTool
        // only when the session best exceeds it.
        if (combo > GameInstance.BestComboInSession)
        {
            GameInstance.BestComboInSession = combo;
        }

        if (GameInstance.BestComboInSession > GameInstance.BestCombo)
        {
            GameInstance.BestCombo = GameInstance.BestComboInSession;
            SYRINIA.Tools.SettingsTool.UpdateBestCombo(GameInstance.BestCombo);
        }
    }
    #endregion
}

/*
 * Drives the in-game feedback HUD as a singleton. OnScoreChanged spawns a floating points text at
 * a screen X derived from the player's world X, and can flash the combo icon. OnMoneyChanged
 * passes the new total to PermanentUI and sets the earned-money panel to APPEAR. From then on,
 * Update runs FadeEarnedMoney every frame until the panel has faded in, faded out and returned to
 * DEFAULT. Icons fade through the AppearIconBriefly coroutine, which needs a CanvasGroup on each
 * icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYRINIA.Tools;

//Use :
//(1) GameUI.OnMoneyChanged
//(2) PermanentUI.UpdateCurrentMoney
//(3) GameUI.OnScoreChanged
//(4) GameUI.ShowPointsText
//(5) GameUI.AccountForCombosIfApplicable

public class GameUI : MonoBehaviour {

    //Singleton-pattern elements
    public static GameUI Instance; 

    //Earned Money objects
    public GameObject m_earnedMoneyPanel;
    public Text m_earnedMoneyText;
    /// <summary>
    /// DEFAULT means idle. APPEAR and DISAPPEAR make Update move the panel's CanvasGroup alpha each
    /// frame.
    /// </summary>
    public FadeState m_earnedMoneyFadeState;
    public float m_earnedMoneyFadeSpeed = 1;

    //Other Objects
    public GameObject m_textPointsPrefab;
    public GameObject m_comboIcon;
    public GameObject m_upwardSuccessIcon;
    public GameObject m_planetaryBonusIcon;

    //Global icons variables
    public bool m_comboAvailable = true;
    public bool m_upwardSuccessAvailable = true;
    public bool m_planetaryBonusAvailable = true;
    /// <summary>
    /// The fade-in and the fade-out each take m_fadeDuration seconds, with m_visibleDuration at
    /// full alpha in between. With the defaults that is 0.25 + 0.5 + 0.25 = 1 second per
    /// appearance.
    /// </summary>
    public float m_fadeDuration = 0.25f;
    public float m_visibleDuration = 0.5f;

    private void Awake()
    {
        // Keeps the first instance. A later duplicate destroys its whole GameObject, not just this
        // component.
        if (!Instance)
            Instance = this;//Singleton
        else
            Destroy(this.gameObject);
    }

    private void Update()
    {
        //FadeState
        if (m_earnedMoneyFadeState != FadeState.DEFAULT)
            FadeEarnedMoney();
    }

    /// <summary>
    /// Alpha rises linearly from 0 to 1, holds, then falls back to 0; the icon stays active at
    /// alpha 0 afterwards. For example, 0.1 s into a 0.25 s fade gives alpha 0.4.
    /// </summary>
    IEnumerator AppearIconBriefly(GameObject _icon)
    {
        _icon.SetActive(true);

        float startTime = Time.time;

        while (Time.time < startTime + m_fadeDuration)
        {
            float percentage = (Time.time - startTime) / m_fadeDuration;
            _icon.GetComponent<CanvasGroup>().alpha = percentage;
            
            yield return null;
        }

        // The loop ends before percentage reaches 1, so the end value is set exactly here.
        _icon.GetComponent<CanvasGroup>().alpha = 1;

        yield return new WaitForSeconds(m_visibleDuration);

        startTime = Time.time;

        while (Time.time < startTime + m_fadeDuration)
        {
            float percentage = (Time.time - startTime) / m_fadeDuration;
            _icon.GetComponent<CanvasGroup>().alpha = 1-percentage;
            
            yield return null;
        }

        _icon.GetComponent<CanvasGroup>().alpha = 0;
    }

    //Core Methods -----------------------------------------------------------------------------------------------------------------------------
    
    void FadeEarnedMoney()
    {
        // coef picks the direction: +1 while appearing, -1 while disappearing.
        float coef = 0;

        if (m_earnedMoneyFadeState == FadeState.APPEAR)
        {
            coef = 1;
        }
        else if (m_earnedMoneyFadeState == FadeState.DISAPPEAR)
        {
            coef = -1;
        }

        float alpha = m_earnedMoneyPanel.GetComponent<CanvasGroup>().alpha;

        alpha += coef * m_earnedMoneyFadeSpeed * Time.deltaTime;

        // Reaching full opacity switches straight to fading out with no hold. Reaching zero clears
        // the text and returns to DEFAULT, so Update stops calling this. At speed 1, each
        // direction takes about one second.
        if (alpha > 1)
        {
            alpha = 1;
            m_earnedMoneyFadeState = FadeState.DISAPPEAR;
        }
        else if (alpha < 0)
        {
            alpha = 0;
            m_earnedMoneyText.text = string.Empty;
            m_earnedMoneyFadeState = FadeState.DEFAULT;
        }

        m_earnedMoneyPanel.GetComponent<CanvasGroup>().alpha = alpha;

    }

    //Listener methods -----------------------------------------------------------------------------------------------------------------------------
    
    //Object Listeners

    public void OnScoreChanged(int _gain = 0, GainType _type = GainType.PLANET)
    {
        // The floating text and the icon logic both get the real type, so COMBO and BONUS texts
        // take their ±75 px offsets in ShowPointsText.
        ShowPointsText(_gain, _type);
        AccountForCombosIfApplicable(_type);
    }

    void ShowPointsText(int _gain = 0, GainType _type = GainType.PLANET)
    {
        // The text becomes a child of this object, and its position is then set in screen pixels.
        var textPoint = Instantiate(m_textPointsPrefab);
        textPoint.transform.SetParent(this.transform);

        textPoint.GetComponent<TextPointsScript>().ChangeValue(_gain, _type);

        // Maps the player's world X to a screen X, with the playable width centred on world 0.
        // With width 10, player X 0 gives firstX 5, fraction 0.5 and the screen centre. Player X
        // -5 gives the left edge. Y is fixed at 55% of screen height.
        float width = CameraManager.Instance.m_playableWidth;
        float zero = PlayerManager.Instance.transform.position[0];
        float firstX = zero + width / 2;

        float relativePercentage = firstX / width;
        float screenX = Screen.width * relativePercentage;

        Vector3 screenPointPosition = new Vector3(screenX,
                                                0.55f * Screen.height,
                                                0);

        textPoint.transform.position = new Vector3( screenX,
                                                    0.55f * Screen.height,
                                                    0);
        if (_type == GainType.COMBO)
            screenPointPosition[0] += 75;
        if (_type == GainType.BONUS)
            screenPointPosition[0] -= 75;

        textPoint.transform.position = screenPointPosition;

    }

    /// <summary>
    /// Only COMBO gains show the icon, and only while m_comboAvailable is still true.
    /// </summary>
    void AccountForCombosIfApplicable(GainType _type)
    {
        if (_type == GainType.COMBO)
        {
            if (m_comboAvailable)
            {
                m_comboAvailable = false;
                StartCoroutine( AppearIconBriefly(m_comboIcon) );

                
            }
        }
    }

    /// <summary>
    /// _newMoney is the total after the gain, and _gain is shown as "+gain". Setting APPEAR again
    /// during a fade-out makes the panel fade back in from its current alpha.
    /// </summary>
    public void OnMoneyChanged(int _newMoney, int _gain = 0)
    {
        PermanentUI.Instance.UpdateCurrentMoney(_newMoney);
        m_earnedMoneyText.text = "+" + _gain;
        m_earnedMoneyFadeState = FadeState.APPEAR;
    }

    /// <summary>
    /// This icon is not gated by a flag. A call while an earlier fade is still running starts a
    /// second coroutine that also writes the same alpha.
    /// </summary>
    public void OnUpwardSuccess()
    {
        StartCoroutine( AppearIconBriefly(m_upwardSuccessIcon) ); 
    }

    public void OnPlanetaryBonusCatched()
    {
        if (m_planetaryBonusAvailable)
        {
            m_planetaryBonusAvailable = false;
            StartCoroutine(AppearIconBriefly(m_planetaryBonusIcon));
        }
    }
}

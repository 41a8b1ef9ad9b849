/*
 * Keeps the score and money texts shown on every screen, as a singleton. Money is loaded from
 * saved settings in Start. UpdateCurrentMoney updates the text, the local copy and
 * GameInstance.TotalMoney together. An insufficient-money call makes the money text blink through
 * WarningMoney, and m_currentlyWarning stops a second blink from starting while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYRINIA.Tools;


//Use :
//(1) PermanentUI.OnScoreChanged

public class PermanentUI : MonoBehaviour {

    //Singleton-pattern elements
    public static PermanentUI Instance;

    //Score objects
    public Text m_scoreTxt;
    
    //Money objects
    public Text m_currentMoneyText;
    /// <summary>
    /// Local copy of the last total passed to UpdateCurrentMoney.
    /// </summary>
    private int currentMoney;
    public bool m_currentlyWarning = false;
    public float m_warningDuration = 2;
    public float m_amountOfBlinks = 3;

    private void Awake()
    {
        if (!Instance)
            Instance = this;//Singleton
        else
            Destroy(this.gameObject);
    }

    private void Start()
    {
        currentMoney = SettingsTool.GetCurrentMoney();
        UpdateCurrentMoney(currentMoney);
    }

    /// <summary>
    /// Alpha follows the cosine of progress × blinks × 2π, so it starts at 1 and returns to 1
    /// m_amountOfBlinks times. With the defaults this happens every 2/3 s over 2 s. The text is
    /// left fully opaque at the end.
    /// </summary>
    IEnumerator WarningMoney()
    {
        m_currentlyWarning = true;

        float startTime = Time.time;
        float alpha = 1;
        Color color = m_currentMoneyText.color;
        color.a = alpha;
        m_currentMoneyText.color = color;
        
        while (Time.time < startTime + m_warningDuration)
        {
            float val = ((Time.time - startTime) / m_warningDuration) * m_amountOfBlinks * 360 * Mathf.Deg2Rad;
            val %= 360;
            alpha = Mathf.Cos(val);
            color.a = alpha;
            m_currentMoneyText.color = color;
            yield return null;
        }

        alpha = 1;
        color.a = alpha;
        m_currentMoneyText.color = color;

        m_currentlyWarning = false;

    }

    //Listener methods -----------------------------------------------------------------------------------------------------------------------------

    //Usage : 
    //(1) PermanentUI::OnScoreChanged(newScore)
    public void OnScoreChanged(int _newScore, int _gain = 0)
    {
        m_scoreTxt.text = _newScore.ToString();
    }

    /// <summary>
    /// Shows the price and the current money as "price / money" in place of the plain total.
    /// </summary>
    public void UpdateMoneyAndPrice(int money, int price)
    {
        m_currentMoneyText.text = price.ToString() + " / " + money.ToString();
    }

    /// <summary>
    /// Sets the text, the local copy and GameInstance.TotalMoney from the same value.
    /// </summary>
    public void UpdateCurrentMoney(int newMoney)
    {
        m_currentMoneyText.text = newMoney.ToString();
        currentMoney = newMoney;
        GameInstance.TotalMoney = newMoney;
    }

    public void OnShowMenu()
    {
        m_scoreTxt.gameObject.SetActive(false);
    }

    public void OnGameStarted()
    {
        m_scoreTxt.gameObject.SetActive(true);
    }

    internal void OnInsufficientMoney()
    {
        Debug.Log("OnInsufficientMoney");
        // Ignored while a blink is already running.
        if (!m_currentlyWarning)
        {
            StartCoroutine(WarningMoney());
        }
    }
}

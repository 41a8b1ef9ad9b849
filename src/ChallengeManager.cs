/*
 * Picks the player's next daily challenge from the serialized list, using an index saved in
 * SecurePlayerPrefs, and marks it Active or Loaded. When shown, an Active challenge fills the
 * panel texts, opens the panel and moves to Shown. On reported success, the completion panel is
 * filled while the finished challenge is still current. Then the saved index and completion time
 * advance, init loads the next entry, and it is shown three seconds later. The first three ids
 * activate at once; later ones wait until the yyMMddHH time gap since the last completion exceeds
 * 24.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SecPlayerPrefs;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;
public class ChallengeManager : MonoBehaviour
{
    /// <summary>
    /// Read by position. A saved index at or past Count leaves no current challenge, so every
    /// method that checks for null does nothing.
    /// </summary>
    [SerializeField] public List<ChallengeData> DailyChallenge;

    [SerializeField] public Text ChallengeTitle;
    [SerializeField] public Text ChallengeText;
    [SerializeField] public Text ChallengeReward;
    public GameObject ChallengePanel;

    public ChallengeData currentChallenge;
    public int ChallengeToLoad;
    private bool ChallengeSuccessful;
    private bool ShouldShowChallenge;
    private bool ChallengeActivated;
    void Start()
    {
        init();
    }

    /// <summary>
    /// Runs from Start and again after each success, so the state always follows the progress saved
    /// in prefs. Loaded means a challenge exists but is not yet allowed to start.
    /// </summary>
    public void init()
    {
        LoadCurrentChallenge();
        Debug.Log(currentChallenge == null ? "null" : currentChallenge.id.ToString());

        if (ChallengeActive())
        {
            currentChallenge.state = ChallengeState.Active;
        }
        else if (currentChallenge != null)
        {
            currentChallenge.state = ChallengeState.Loaded;
        }
    }

    //load the challenge the player has to complete next
    private void LoadCurrentChallenge()
    {
        // A default of 0 starts a new player on the first entry. For example, stored 2 with five
        // entries loads DailyChallenge[2], while stored 5 gives null.
        ChallengeToLoad = SecurePlayerPrefs.GetInt("ChallengeToComplete", 0);

        if (DailyChallenge.Count > 0 && ChallengeToLoad < DailyChallenge.Count)
        {
            currentChallenge = DailyChallenge[ChallengeToLoad];
        }
        else
        {
            currentChallenge = null;
        }
    }

    public ChallengeState GetCurrentChallengeState()
    {

        if (currentChallenge != null)
            return currentChallenge.state;

        else return ChallengeState.NotSet;
    }


    public void ShowCurrentDailyChallenge()
    {
        if (currentChallenge != null)
            ShowDailyChallengeOnUI();
    }

    private void ShowDailyChallengeOnUI()
    {
        // Only an Active challenge opens the panel. It becomes Shown, so a second call falls to
        // the last branch and hides the panel.
        if (currentChallenge.state == ChallengeState.Active)
        {
            ChallengeTitle.text = currentChallenge.Title.ToUpper();
            SetChallengeText();
            ChallengeSuccessful = false;

            currentChallenge.state = ChallengeState.Shown;

            ChallengePanel.SetActive(true);
        }
        else if (currentChallenge.state == ChallengeState.NotSet)
        {
            SetChallengeText();
        }
        else
        {
            ChallengePanel.SetActive(false);
        }


    }

    private void SetChallengeText()
    {
        // Active and Shown challenges get their condition text. Any other state gets the waiting
        // message. An unmatched challengeType leaves the earlier ChallengeText but still sets the
        // reward.
        if (currentChallenge.state == ChallengeState.Active || currentChallenge.state == ChallengeState.Shown)
        {
            if (currentChallenge.challengeType == ChallengeType.PointsInSession)
                ChallengeText.text = "Get at least X points in one session".Replace("X", currentChallenge.condition.ToString());
            else if (currentChallenge.challengeType == ChallengeType.PlanetsInAGame)
                ChallengeText.text = "Pass through X planets in a game".Replace("X", currentChallenge.condition.ToString());
            else if (currentChallenge.challengeType == ChallengeType.CombosInAGame)
                ChallengeText.text = ("Do a X combo in a game." + System.Environment.NewLine + "(don’t turn around a planet, hop into the next as soon as you can)").Replace("X", "x" + currentChallenge.condition.ToString());

            ChallengeReward.text = "EARN " + currentChallenge.Reward.ToString() + " COINS !";
        }
        else
        {
            ChallengeText.text = "New challenge in a little while," + System.Environment.NewLine + " train yourself to get your next free coins";
            ChallengeReward.text = "EARN " + currentChallenge.Reward.ToString() + " MORE !";
        }
    }

    /// <summary>
    /// SetChallengeText runs before SaveSuccessfulChallengeDetails and init, so the panel shows the
    /// finished challenge's reward before the next one replaces it.
    /// </summary>
    public void ReportSuccessOnChallenge()
    {
        ChallengeSuccessful = true;

        ChallengeTitle.text = "Challenge Completed!";

        SetChallengeText();

        GameUIManager.Instance.ShowChallengePanel();

        ChallengeReward.text = ChallengeReward.text.Replace("X", currentChallenge.Reward.ToString());

        SaveSuccessfulChallengeDetails();

        // The next challenge becomes Active here if its id is below 3, otherwise Loaded.
        init();

        StartCoroutine(ShowNextChallenge());
    }

    IEnumerator ShowNextChallenge()
    {
        // Resets the session counters so progress toward the next challenge starts from zero.
        GameInstance.planets = 0;
        GameInstance.BestComboInSession = 0;

        yield return new WaitForSeconds(3f);

        ShowCurrentDailyChallenge();
    }

    public void SaveSuccessfulChallengeDetails()
    {
        //No more updating of the challenge;
        SecurePlayerPrefs.SetInt("ChallengeToComplete", currentChallenge.id + 1);

        SecurePlayerPrefs.SetInt("ChallengeCompletionDate", GetDateParamsForNow());
    }

    public bool ChallengeActive()
    {
        bool isActive = false;

        if (currentChallenge != null)
        {
            // Ids 0, 1 and 2 need no waiting gap.
            if (currentChallenge.id < 3)
                isActive = true;

            else if (TimeToActivateNewChallenge())
            {
                isActive = true;
            }
        }

        return isActive;
    }

    private bool TimeToActivateNewChallenge()
    {
        // Dates are yyMMddHH numbers, in which a day is 100 and an hour 1: a gap within one
        // calendar day is at most 23, and any later calendar day gives more than 24.
        if ((GetDateParamsForNow() - GetDateParamsFromPlayerPrefs("ChallengeCompletionDate")) > 24)
        {
            return true;
        }


        return false;
    }

    public int GetDateParamsForNow()
    {
        // Eight digits stay below int.MaxValue for any two-digit year, so the conversion fits.
        return Convert.ToInt32(DateTime.Now.ToString("yyMMddHH"));
    }

    private int GetDateParamsFromPlayerPrefs(string key)
    {
        // The fallback "0" converts to 0, so any current yyMMddHH value exceeds it by far more
        // than 24.
        string date = SecurePlayerPrefs.GetString(key, 0.ToString());

        return Convert.ToInt32(date);
    }
}

/*
 * Decides after a game whether to show one of the Popups and which one, keeping its state in
 * SecPlayerPrefs. Start restores the click flags, the rated app version and a type_session_game
 * record of the last popup. ShowPopUp checks the session and game gap and rotates to the next
 * popup unless a best score or a pending rank prompt overrides it, then writes a new record.
 * Handlers index the list as 0 rate, 1 like, 2 share, 3 rank.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PopupManager : MonoBehaviour
{
    public List<GameObject> Popups;
    public GameObject SYRINIASharing;

    private string LastVersionRated = string.Empty;
    private string LastTimeAPopupShown = string.Empty;
    public bool RankActive = false;
    /// <summary>
    /// Set when the share popup shows for a best score, so the next eligible popup becomes the rank
    /// one; held in memory only.
    /// </summary>
    private bool ShouldShowSeeYourRankNextTime = false;
    private bool LikeAlreadyClicked, RateAlreadyClicked;

    int gameInWhichLastPopupShown = 0;
    int SessionInWhichLastPopupShown = 0;

    int LastPopupType;

    void Start()
    {
        LikeAlreadyClicked = SecPlayerPrefs.SecurePlayerPrefs.GetBool("LikeAlreadyClicked", false);
        RateAlreadyClicked = SecPlayerPrefs.SecurePlayerPrefs.GetBool("RateAlreadyClicked", false);
        LastVersionRated = SecPlayerPrefs.SecurePlayerPrefs.GetString("AppVersion", string.Empty);
        LastTimeAPopupShown = SecPlayerPrefs.SecurePlayerPrefs.GetString("LastTimeAPopupShown", string.Empty);
        if (LastTimeAPopupShown != string.Empty)
        {
            try
            {
                // Expects type_session_game, e.g. 1_12_340. Any other part count is ignored. A
                // failed parse is logged and leaves earlier fields set and later ones at 0.
                string[] vals = LastTimeAPopupShown.Split('_');
                if (vals.Length == 3)
                {
                    LastPopupType = Convert.ToInt16(vals[0]);
                    SessionInWhichLastPopupShown = Convert.ToInt16(vals[1]);
                    gameInWhichLastPopupShown = Convert.ToInt16(vals[2]);
                }

            }
            catch (Exception e)
            {
                Debug.Log("exception in popup time parsing :" + LastTimeAPopupShown + "\n" + e.Message);
            }
        }
    }

    public void ShowPopUp()
    {
        if (TimeToShowAPopup())
        {
            int type = -1;
            // Cycles to the next popup and wraps to 0: with four popups, a last type of 3 gives 0.
            try
            {
                // Select which type of popup shows next
                type = LastPopupType + 1 < Popups.Count ? LastPopupType + 1 : 0;
            }
            catch (Exception e)
            {
                Debug.Log("exception showing popups: lastpopup type is not numeral : " + e.Message + "\\n" + LastPopupType);
                type = 0;
            }

            // When the record is broken we advertise the Share feature
            if (GameInstance.Score == GameInstance.BestScore)
            {
                // A score equal to the best score forces the share popup and arms the rank prompt.
                type = 2;
                Popups[2].SetActive(true);
                ShouldShowSeeYourRankNextTime = true;
            }
            else if (RankActive && ShouldShowSeeYourRankNextTime)
            {
                // Without a fourth entry no popup opens, yet the prompt is disarmed and the record
                // still saved.
                if (Popups.Count > 3)
                {
                    type = 3;
                    Popups[3].SetActive(true);
                }
                ShouldShowSeeYourRankNextTime = false;
            }
            else if (type >= 0)
            {
                if (!RateAlreadyClicked || LastVersionRated != Application.version || type == 0)
                {
                    Popups[type].SetActive(true);
                }
                else if (!LikeAlreadyClicked || type == 1)
                {
                    Popups[type].SetActive(true);
                }
                else
                {
                    Popups[type].SetActive(true);
                }
            }

            // save the time for this jump of game's life
            SaveLastPopupShown(type, GameInstance.TotalSessions, GameInstance.TotalGamesPlayed);
        }
    }

    void SaveLastPopupShown(int i, int totalSessions, int totalGamesPlayed)
    {
        // Uses the format Start parses and updates the in-memory counters, so TimeToShowAPopup
        // stays false for the rest of this session.
        SecPlayerPrefs.SecurePlayerPrefs.SetString("LastTimeAPopupShown", i + "_" + totalSessions + "_" + totalGamesPlayed);
        gameInWhichLastPopupShown = totalGamesPlayed;
        SessionInWhichLastPopupShown = totalSessions;
    }

    bool TimeToShowAPopup()
    {
        // Improve user retention by not showing popup each game
        // but showing it at n-th session
        bool res = GameInstance.TotalSessions - SessionInWhichLastPopupShown > 2;
        // Needs at least 3 sessions and 25 games since the last popup: shown at session 4 and game
        // 100, it returns from session 7 with game 125. Without a record both counters start at 0.
        res = res && (((GameInstance.TotalGamesPlayed - gameInWhichLastPopupShown) >= 25));

        return res;
    }

    // Like Us on FB Popup - Clicking the Like Button
    public void OnLikeUsPopupClicked()
    {
        GameUIManager.Instance.OnLikeUsOnFacebookClick();
        Popups[1].SetActive(false);
        LikeAlreadyClicked = true;
        SecPlayerPrefs.SecurePlayerPrefs.SetBool("LikeAlreadyClicked", true); // Save preferences about that 
    }

    // Rate US Popup - Clicking the Rate Button
    public void OnRateUsPopupClicked()
    {
        GameUIManager.Instance.OnStarClick();
        Popups[0].SetActive(false);
        // Start restores this flag and the stored version into RateAlreadyClicked and
        // LastVersionRated.
        RateAlreadyClicked = true;
        SecPlayerPrefs.SecurePlayerPrefs.SetBool("RateAlreadyClicked", true); // Save preferences about that
        SecPlayerPrefs.SecurePlayerPrefs.SetString("AppVersion", Application.version); // save the rate version
    }

    public void OnSharePopupClicked()
    {
        // The screenshot is shared only when available; the popup closes either way.
        if (SYRINIASharing.GetComponent<Assets.SYRINIA_Prefabs.Native_Share_Module.SYRINIA_Native_Share>().screenshotAvailable)
            SYRINIASharing.GetComponent<Assets.SYRINIA_Prefabs.Native_Share_Module.SYRINIA_Native_Share>().ShareScreenshot();
        Popups[2].SetActive(false);
    }

    public void OnSeeRankPopupClicked()
    {
        GameUIManager.Instance.ToggleLeaderBoard();
        Popups[3].SetActive(false);
    }

    public void StartWithoutClickingPopUp()
    {
        foreach (var p in Popups)
        {
            p.SetActive(false);
        }
    }
}

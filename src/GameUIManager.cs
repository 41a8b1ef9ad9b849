/*
 * Switches the screens between menu, gameplay and game over, and runs the work tied to each
 * switch. On game over it adapts and saves the starting speed, reports both leaderboard scores and
 * adds the game's score to the session total. It then checks a Shown daily challenge and rewards
 * it when met. The share layout is reset by AssertVisibilitySettingsForSharingModule. After game
 * over, DelayedStopGameOver waits until CaptureScreenshot's share component assigns
 * ScreenshotPicture.sprite. Rating the app first tests the connection against a timeout before
 * opening the store page. Much of the state lives in static GameInstance fields that other classes
 * also read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using SYRINIA.Tools;

//Use :
//(1) GameUIManager.OnShowMenu
//(2) GameUIManager.OnGameStarted
//(3) GameUIManager.OnGameOver
//(4) GameUIManager.OnRevive

public class GameUIManager : MonoBehaviour {

    //Singleton-pattern elements
    public static GameUIManager Instance;

    //Panel References
    public GameObject m_menuPanel;
    public GameObject m_gamePanel;
    public GameObject m_gameOverPanel;
    public GameObject m_LeaderBoard;
    public GameObject m_ReviveButton;
    public GameObject PlayerCollection;
    public GameObject SYRINIANativeShare;
    public GameObject ScreenshotHolder;
    public GameObject SharingWatermark;
    public GameObject ShareNewBestScoreBalloon;
    public GameObject m_GameManager;
    public GameObject ChallengePanel;
    public GameObject PopupPanel;
    public GameObject TutorialPanel;
    public GameObject TutoIcons;
    public GameObject WarningPanel;

    /// <summary>
    /// Opened by RateUsAction: the first on Android, the second on iPhone.
    /// </summary>
    public string GooglePlayLink = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
    public string AppStoreLink = "https://itunes.apple.com/app/idYOUR_APP_ID";

    public Image ScreenshotPicture;
    /// <summary>
    /// Decides whether the new-best-score share balloon appears once the game-over screenshot is
    /// ready.
    /// </summary>
    public bool shouldShowShareBalloon;
    public bool ShouldShowAds;
    public GameObject m_unicolor;
    public GameObject m_fogShade;

    public Text bestScore;
    public Text bestCombo;
    public Text WarningText;
    private GameCenterPlatform gc;
    private ChallengeData currentChallenge;

    /// <summary>
    /// Timeout counts seconds since StartTestingInternetConnection reset it. RateUsAction stops
    /// waiting once it reaches ConnectionTimeoutInSec.
    /// </summary>
    public float ConnectionTimeoutInSec = 2f;
    public float Timeout;

    private UseUnityAnalytics analytics;
    /// <summary>
    /// Set only when a Shown challenge is not yet met: the amount still missing and the
    /// whole-number percent reached.
    /// </summary>
    private static int scoreManquantChallenge;
    private static int pourcentAtteintChallenge;

    /// <summary>
    /// Besides the singleton check, this resets the session score total and caches the current
    /// challenge and the analytics instance. The challenge is read again each time the menu shows.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
            Instance = this;//Singleton
        else
            Destroy(this.gameObject);

        LeaderBoardScript.Initialize();
        GameInstance.TotalScoreThisSession = 0;
        currentChallenge = m_GameManager.GetComponent<ChallengeManager>().currentChallenge;
        analytics = UseUnityAnalytics.Instance;
    }

    public void OnShowMenu ()
    {
        m_menuPanel.SetActive(true);
        m_gamePanel.SetActive(false);
        m_gameOverPanel.SetActive(false);
        bestScore.gameObject.SetActive(true);
        bestCombo.gameObject.SetActive(true);

        MenuUI.Instance.ShowStoreButton();

        MenuUI.Instance.m_deactivableContainer.SetActive(true);

        // Returning to the menu cancels any pending revive request.
        GameInstance.reviveRequested = false;

        SelectionScript.Instance.SetDefaultSkinToCenter();

        AssertVisibilitySettingsForSharingModule();

        bestScore.text = "BEST SCORE "+GameInstance.BestScore;
        bestCombo.text = "BEST COMBO "+GameInstance.BestCombo;

        
        ShowNewChallengeIfApplicable();

        // Only after at least one game with a non-negative duration are the last game's stats sent
        // and the tutorial hidden. Otherwise the tutorial panel is shown.
        if (GameInstance.GamesInSession != 0 && GameInstance.duration >= 0)
        {
            UseUnityAnalytics.Instance.SendGameOverCustomEvents(new Dictionary<string, object>()
            {
                {"score", GameInstance.Score},
                {"planets", GameInstance.planets},
                {"bestCombo", GameInstance.BestComboInSession},
                {"gameInSession", GameInstance.GamesInSession },
                {"totalgamesplayed", GameInstance.TotalGamesPlayed },
                {"totalsessions", GameInstance.TotalSessions },
                {"duration", GameInstance.duration },
            });
            TutorialPanel.SetActive(false);
        }
        else
        {
            TutorialPanel.SetActive(true);
        }

        // Every tutorial icon starts hidden on the menu.
        foreach(Transform child in TutoIcons.transform)
        {
            child.gameObject.SetActive(false);
        }


    }

    private void ShowNewChallengeIfApplicable()
    {
        currentChallenge = m_GameManager.GetComponent<ChallengeManager>().currentChallenge;

        // The daily challenge pops up only on the menu after exactly the second game of the
        // session, and only while it is still Active.
        if(currentChallenge != null)
            if (GameInstance.GamesInSession == 2 && currentChallenge.state == ChallengeState.Active)
                m_GameManager.GetComponent<ChallengeManager>().ShowCurrentDailyChallenge();
    }

    /// <summary>
    /// Puts the share module in its idle layout: the share object is active, while the screenshot
    /// holder, watermark and balloon are hidden.
    /// </summary>
    private void AssertVisibilitySettingsForSharingModule()
    {
        SYRINIANativeShare.SetActive(true);

        ScreenshotHolder.SetActive(false);
        SharingWatermark.SetActive(false);
        ShareNewBestScoreBalloon.SetActive(false);
    }

    public void OnGameStarted ()
    {
        m_menuPanel.SetActive(false);
        m_gamePanel.SetActive(true);
        m_gameOverPanel.SetActive(false);
        PlayerCollection.SetActive(false);
        bestScore.gameObject.SetActive(false);
        bestCombo.gameObject.SetActive(false);

        // Clearing the sprite resets the condition DelayedStopGameOver waits on, so it only
        // continues once a new screenshot is assigned.
        ScreenshotPicture.sprite = null;

        AssertVisibilitySettingsForSharingModule();
        ChallengePanel.SetActive(false);

        GameInstance.duration = 0;
    }

    public void OnGameOver (bool alreadyUsedRevive)
    {
        m_menuPanel.SetActive(false);
        m_gamePanel.SetActive(false);
        m_gameOverPanel.SetActive(true);
        // The revive button is offered only if revive has not already been used.
        m_ReviveButton.SetActive(!alreadyUsedRevive);
        bestScore.gameObject.SetActive(true);
        bestCombo.gameObject.SetActive(true);
        
        // The coroutine runs straight away up to its first yield, so the Player object is queued
        // for destruction before the reporting below.
        StartCoroutine(DelayedStopGameOver());

        UpdateAndSaveInitialSpeed();
        m_LeaderBoard.GetComponent<LeaderBoardScript>().ReportScore(LeaderBoardScript.leaderboardBestScoreID);
        m_LeaderBoard.GetComponent<LeaderBoardScript>().ReportScore(LeaderBoardScript.leaderboardBestComboID);
        // The score is added before the challenge check, so a PointsInSession challenge counts
        // this game's score.
        GameInstance.TotalScoreThisSession += GameInstance.Score;
        CompensateSuccessfulChallenge();
    }

    private void CompensateSuccessfulChallenge()
    {
        // Only a challenge in the Shown state is evaluated. Points use the session total, combos
        // use the session's best combo, and planets use the last game's count.
        if (currentChallenge != null && m_GameManager.GetComponent<ChallengeManager>().GetCurrentChallengeState() == ChallengeState.Shown)
        {

            if (currentChallenge.challengeType == ChallengeType.PointsInSession)
            {
                if (GameInstance.TotalScoreThisSession >= currentChallenge.condition)
                {
                    CompensateAndSendChallengeSuccessful();
                }
                else
                {
                    scoreManquantChallenge = currentChallenge.condition - GameInstance.TotalScoreThisSession;
                    // Integer division truncates. With condition 500 and a session total of 320,
                    // 180 is still missing and the percent reached is 64.
                    pourcentAtteintChallenge = (GameInstance.TotalScoreThisSession * 100) / currentChallenge.condition;
                }
            }
            else if (currentChallenge.challengeType == ChallengeType.CombosInAGame)
            {
                if (GameInstance.BestComboInSession >= currentChallenge.condition)
                {
                    CompensateAndSendChallengeSuccessful();
                }
                else
                {
                    scoreManquantChallenge = currentChallenge.condition - GameInstance.BestComboInSession;
                    pourcentAtteintChallenge = (GameInstance.BestComboInSession * 100) / currentChallenge.condition;
                }
            }
            else if (currentChallenge.challengeType == ChallengeType.PlanetsInAGame)
            {
                if (GameInstance.planets >= currentChallenge.condition)
                {
                    CompensateAndSendChallengeSuccessful();
                }
                else
                {
                    scoreManquantChallenge = currentChallenge.condition - GameInstance.planets;
                    pourcentAtteintChallenge = (GameInstance.planets * 100) / currentChallenge.condition;
                }
            }
        }
        

    }

    private void CompensateAndSendChallengeSuccessful()
    {
        // The coins are granted before the success is reported and the challenge panel is shown.
        EventManager.RewardWithCoins(currentChallenge.Reward);
        SendChallengeSuccessful();
    }

    private void SendChallengeSuccessful()
    {
        m_GameManager.GetComponent<ChallengeManager>().ReportSuccessOnChallenge();
       
        ShowChallengePanel();

        Debug.Log("Challenge Successful: " + currentChallenge.id);

        // Sends the local time as a yyMMddHH number: 2 pm on 13 December 2026 gives 26121314, 8
        // digits that fit in an int for any two-digit year.
        UseUnityAnalytics.Instance.SendChallengeSuccessfulEvents(currentChallenge.id, Convert.ToInt32(DateTime.Now.ToString("yyMMddHH")));
    }

    private void UpdateAndSaveInitialSpeed()
    {
        // Fewer than 5 planets lowers the coefficient by 0.05, down to 0.6. More than 8 raises it
        // by 0.05, up to 1.3. Counts from 5 to 8 leave it unchanged. For example, 0.62 after a
        // 3-planet game becomes max(0.57, 0.6) = 0.6. The result is then pushed to GameManager and
        // saved.
        if (GameInstance.planets < 5)
            GameInstance.initialSpeedCoef = Mathf.Max(GameInstance.initialSpeedCoef - 0.05f, 0.6f);
        else if (GameInstance.planets > 8)
            GameInstance.initialSpeedCoef = Mathf.Min(GameInstance.initialSpeedCoef + 0.05f, 1.3f);

        GameManager.Instance.currentStartingSpeed = GameInstance.initialSpeedCoef;
        SettingsTool.UpdateInitialSpeed(GameInstance.initialSpeedCoef);
    }

    IEnumerator DelayedStopGameOver ()
    {
        // Looks up the player by its exact object name; if none exists, nothing is destroyed.
        GameObject player = GameObject.Find("Player");
        if (player != null)
            Destroy(player);

        /* need to take the screenshot after the player is destroyed */

        yield return new WaitUntil(()=>ScreenshotPicture.sprite != null);

        // Shows the captured screenshot, plus the balloon if requested, once the sprite exists.
        if (!ScreenshotHolder.activeInHierarchy)
            ScreenshotHolder.SetActive(true);

        ShareNewBestScoreBalloon.SetActive(shouldShowShareBalloon);

        yield return null;

        // One frame later the idle layout is restored, hiding the holder, watermark and balloon
        // again.
        AssertVisibilitySettingsForSharingModule();
    }

    /// <summary>
    /// Clears the old sprite and hides the holder, watermark and balloon before asking the share
    /// component for a new screenshot. Any exception is logged and swallowed.
    /// </summary>
    public void CaptureScreenshot()
    {
        try
        {
            ScreenshotPicture.sprite = null;

            if (!SYRINIANativeShare.activeSelf)
                SYRINIANativeShare.SetActive(true);

            if (ScreenshotHolder.activeInHierarchy)
            {
                ScreenshotHolder.SetActive(false);
                SharingWatermark.SetActive(false);
            }

            if (ShareNewBestScoreBalloon.activeInHierarchy)
                ShareNewBestScoreBalloon.SetActive(false);

            SYRINIANativeShare.GetComponent<Assets.SYRINIA_Prefabs.Native_Share_Module.SYRINIA_Native_Share>().DoTakeScreenshot();
        }
        catch (Exception)
        {
            Debug.Log("Exception on Getting the screenshot");
        }
    }

    public void OnRevive()
    {
        m_menuPanel.SetActive(false);
        m_gamePanel.SetActive(true);
        m_gameOverPanel.SetActive(false);
        bestScore.gameObject.SetActive(false);
        bestCombo.gameObject.SetActive(false);

        ScreenshotPicture.sprite = null;

        RemovePopupIfShown();
    }

    private void RemovePopupIfShown()
    {
        foreach (Transform child in PopupPanel.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void ToggleLeaderBoard()
    {
        // Toggles the leaderboard object, and opens the leaderboard view only when that toggle
        // made it active.
        m_LeaderBoard.SetActive(!m_LeaderBoard.activeInHierarchy);
        if (m_LeaderBoard.activeInHierarchy)
        {
            m_LeaderBoard.GetComponent<LeaderBoardScript>().ShowLeaderboard();
        }
    }

    public void OnLikeUsOnFacebookClick()
    {
        Debug.Log("Like Us!");
        Application.OpenURL("https://www.facebook.com/callazo");
        UseUnityAnalytics.Instance.SendButtonClicked("like_on_facebook_clicked");
    }

    public void OnHideMenuAndStore()
    {
        bestScore.gameObject.SetActive(false);
        bestCombo.gameObject.SetActive(false);
    }

    public void HideChallengePanel()
    {
        ChallengePanel.SetActive(false);
    }

    public void ShowChallengePanel()
    {
        ChallengePanel.SetActive(true);
    }

    public void OnStarClick()
    {
        RateUS();
        UseUnityAnalytics.Instance.SendButtonClicked("star_button_clicked");
        Debug.Log("Star Button Clicked \n");

    }

    public void RateUS()
    {
        StartCoroutine(RateUsAction());
    }

    public void SendGotoStoreButtonClickedEvent()
    {
        analytics.SendButtonClicked("go_to_store_button_clicked");
    }

    /// <summary>
    /// Waits until either a connection is reported or the timer reaches the limit (2 s by default).
    /// With a connection, it opens the store page for this platform and saves an AlreadyRated flag;
    /// otherwise it shows the offline warning. The store-click event is sent in both cases.
    /// </summary>
    IEnumerator RateUsAction()
    {
        StartTestingInternetConnection();

        yield return new WaitUntil(()=> (ConnectionService.Instance.internetConnectionAvailable) ||(Timeout >=ConnectionTimeoutInSec));

        if (ConnectionService.Instance.internetConnectionAvailable)
        {
            string url = string.Empty;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = AppStoreLink;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                url = GooglePlayLink;
            }

            Application.OpenURL(url);

            Debug.Log(url);

            SecPlayerPrefs.SecurePlayerPrefs.SetBool("AlreadyRated", true);
        }
        else
        {
            ShowOfflineWarning();
        }

        SendGotoStoreButtonClickedEvent();

 
        yield return null;
    }

    private void StartTestingInternetConnection()
    {
        ConnectionService.Instance.TestConnection();
        // Timeout is zeroed before the timer starts, so an earlier test cannot end this wait
        // early.
        Timeout = 0;
        StartCoroutine(SetConnectionTimer());
    }

    /// <summary>
    /// Adds each frame's deltaTime at the end of the frame. The timer stops once Timeout passes the
    /// limit, which is beyond the &gt;= test RateUsAction waits on.
    /// </summary>
    IEnumerator SetConnectionTimer()
    {
        while (Timeout <= ConnectionTimeoutInSec)
        {
            yield return new WaitForEndOfFrame();
            Timeout += Time.deltaTime;
        }
    }

    private void ShowOfflineWarning()
    {
        ShowWarningText("you need to be connected to the internet to use this function");
    }

    void ShowWarningText(string warningText)
    {
        WarningText.text = warningText;
        StartCoroutine(ShowWarning());
    }

    /// <summary>
    /// Shows the panel for 2 seconds of scaled game time.
    /// </summary>
    IEnumerator ShowWarning()
    {
        WarningPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        WarningPanel.SetActive(false);

    }
}

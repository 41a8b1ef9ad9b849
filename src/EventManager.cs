/*
 * Acts as the central dispatcher for game events. Each public On method starts a coroutine that
 * waits, frame by frame, until the manager singletons it needs exist. It then calls their matching
 * handlers in a fixed order and updates the static GameInstance state and the values persisted
 * through SettingsTool. A click is routed by GameState: from the menu it starts a game, during
 * play it goes to the player, and after game over it saves and returns to the menu. Game over also
 * decides interstitial ads (every third game of the session), revive bookkeeping and best-score
 * saving. The menu handles the cross promotion.
 */
using UnityEngine;
using System.Collections;
using System;
using SYRINIA.Tools;

public class EventManager : MonoBehaviour {
    /// <summary>
    /// Set by a revive and cleared when returning to the menu, which allows one revive per game. It
    /// also tells game over whether to count the game as finished.
    /// </summary>
    public bool AlreadyUsedRevive = false;
    public static EventManager Instance;
    public float Wait_For_ScreenShot = 0.4f;
    /// <summary>
    /// Reset to 0 when the world is rebuilt. On revive it is set to the score rounded down to a
    /// multiple of ten.
    /// </summary>
    private int scoreAlreadyConvertedToMoney;
    private UseAdService adService;
    private UseUnityAnalytics analytics;


    void Awake()
    {
        // The first instance loads saved data and shows the menu. A later copy destroys its
        // GameObject.
        if (!Instance)
        {
            Instance = this;
            LoadSavedData();
            OnShowMenu();
        }
        else
        {
            Destroy(gameObject);
        }
        // This sits outside the singleton check, so every Awake increments the stored session
        // count.
        UpdateTotalSessions();

    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Polls every frame until an object named SYRINIAServices exists, so that both service
        // lookups below can find it.
        yield return new WaitWhile(() => GameObject.Find("SYRINIAServices") == null);
        adService = InstantiateUseAdServices();
        analytics = InstantiateUnityAnalytics();
        SettingsTool.UpdateTotalSessions();
    }

    private void UpdateTotalSessions()
    {
        // With no stored value the default -1 yields 0 sessions. A stored 4 becomes 5.
        GameInstance.TotalSessions = SecPlayerPrefs.SecurePlayerPrefs.GetInt("TotalSessions", -1) + 1;
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("TotalSessions", GameInstance.TotalSessions);
    }

    #region init methods
    private UseAdService InstantiateUseAdServices()
    {
        return GameObject.Find("SYRINIAServices").GetComponent<UseAdService>();
    }
    private UseUnityAnalytics InstantiateUnityAnalytics()
    {
        return GameObject.Find("SYRINIAServices").GetComponent<UseUnityAnalytics>();
    }
    private void LoadSavedData()
    {
        GameInstance.BestScore = SettingsTool.GetBestScore();
        GameInstance.BestCombo = SettingsTool.GetBestCombo();
        GameInstance.TotalMoney = SettingsTool.GetCurrentMoney();
        GameInstance.DaysPlayed = SettingsTool.GetDaysPlayed();
        GameInstance.ShouldShowAds = !SettingsTool.GetNoAdsActive();
        GameInstance.GamesToday = SettingsTool.GetGamesToday();
        GameInstance.TotalGamesPlayed = SettingsTool.GetTotalGamesPlayed();
        GameInstance.initialSpeedCoef = SettingsTool.GetInitialSpeedCoef();
        Debug.Log("Initial speed coefficient = " + GameInstance.initialSpeedCoef);
    }
    #endregion

    #region main system methods - click, jump,
    public void OnClick()
    {
		StartCoroutine(RoutineClick());
    }
	IEnumerator RoutineClick() 
	{

		yield return new WaitUntil(()=>GameManager.Instance!=null);
		yield return new WaitUntil(()=>PlayerManager.Instance!=null);
        // From the menu, the same click both starts the game and is forwarded to the player, so
        // the first tap also acts as the first jump.
        if (GameManager.Instance.m_state == GameState.MENU)
        {
            GameInstance.WillDieOnThisJump = false;
            OnGameStarted();
            PlayerManager.Instance.OnClick();
        }
        else if (GameManager.Instance.m_state == GameState.GAME)
        {
            PlayerManager.Instance.OnClick();
        }
        else if (GameManager.Instance.m_state == GameState.GAME_OVER)
        {
            SaveCurrentDataAndLoadMainMenu();
            // If Panel-Popups is not found, GetComponent on the null result throws. The exception
            // is only logged, and the return to the menu above has already been started.
            try
            {
                GameObject.Find("Panel-Popups").GetComponent<PopupManager>().StartWithoutClickingPopUp();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
	}
	#endregion

	#region menu,start,game-over

	void SaveCurrentDataAndLoadMainMenu()
	{
        // Clearing the flag here lets the next game use a revive again.
        AlreadyUsedRevive = false;
        SettingsTool.UpdateCurrentMoney(GameInstance.TotalMoney);
        
        OnShowMenu();
    }
    public void OnGameStarted() 
	{
		StartCoroutine(RoutineGameStarted());
    }



    IEnumerator RoutineGameStarted()
	{
		yield return new WaitUntil(()=>GameManager.Instance!=null);
		yield return new WaitUntil(()=>GameUIManager.Instance!=null);
        yield return new WaitUntil(() => PermanentUI.Instance != null);
		yield return new WaitUntil(()=>SelectionScript.Instance!=null);
        GameManager.Instance.OnGameStarted();
		GameUIManager.Instance.OnGameStarted();
        PermanentUI.Instance.OnGameStarted();
        SelectionScript.Instance.OnGameStarted();

        // Per-game counters are reset here. GamesInSession is incremented here, at game start, and
        // it drives both TimeToShowAds and TimeToShowCrossPromo.
        GameInstance.BestComboInSession = 0;
        GameInstance.planets = 0;
        GameInstance.GamesInSession++;


    }

    void OnApplicationFocus(bool focus) {
        // Pauses all audio while the application lacks focus and resumes it when focus returns.
        if (focus)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }

    }
    public void OnShowMenu () 
	{
		StartCoroutine(RoutineShowMenu());
        

    }
    
    IEnumerator RoutineShowMenu()
	{
		yield return new WaitUntil(()=>GameManager.Instance!=null);
        yield return new WaitUntil(() => PermanentUI.Instance != null);
        yield return new WaitUntil(()=>GameUIManager.Instance!=null);
        yield return new WaitUntil(() => PermanentUI.Instance != null);
        yield return new WaitUntil(()=>SelectionScript.Instance!=null);
        yield return new WaitUntil(() => TutoManager.Instance != null);
        MenuUI.Instance.OnNewBestScore();
		GameManager.Instance.OnShowMenu();
		GameUIManager.Instance.OnShowMenu();
        PermanentUI.Instance.OnShowMenu();
		SelectionScript.Instance.OnShowMenu();
        TutoManager.Instance.OnShowMenu();
		// This starts a separate coroutine, so the world rebuild can complete after the rest of
		// this routine.
		OnRecreateWorld();
        // The ad service is fetched lazily if ads are enabled and Start has not yet assigned it.
        if (GameInstance.ShouldShowAds && adService == null)
        {
            adService = InstantiateUseAdServices();
        }
        if (TimeToShowCrossPromo())
        {
            Debug.Log("HERE " + Time.time + ", GameInstance.GamesInSession : " + GameInstance.GamesInSession);
            adService.ShowTapDaqCrossPromo(); 
        }
    }

    internal void PrepareScreenshot()
    {
        StartCoroutine(GetScreenShot());
    }

    IEnumerator GetScreenShot()
    { 
        // Waits Wait_For_ScreenShot seconds (0.4 by default) before revealing the best score and
        // best combo labels and capturing.
        yield return new WaitForSeconds(Wait_For_ScreenShot);
        GameUIManager.Instance.bestScore.gameObject.SetActive(true);
        GameUIManager.Instance.bestCombo.gameObject.SetActive(true);
        GameUIManager.Instance.CaptureScreenshot();

    }

    public void CheckBestScore()
    {
        // Compares against the persisted bests, not GameInstance's copies, and raises GameInstance
        // values only when this game beat them.
        int lastBestScore = SecPlayerPrefs.SecurePlayerPrefs.GetInt("BestScore", 0);
        int lastBestCombo = SecPlayerPrefs.SecurePlayerPrefs.GetInt("BestCombo", 0);


            if (lastBestScore < GameInstance.Score)
            {
                GameInstance.BestScore = GameInstance.Score;
            }
            if (lastBestCombo < GameInstance.BestComboInSession)
            {
                GameInstance.BestCombo = GameInstance.BestComboInSession;
            }


        // Persisting and refreshing the menu happen in a coroutine once GameOverUI and MenuUI
        // exist.
        OnNewBest();
    }

    public void OnNewBest()
    {
        StartCoroutine(RoutineNewBestScore());
    }

    IEnumerator RoutineNewBestScore()
    {
        yield return new WaitUntil(() => GameOverUI.Instance != null);
        yield return new WaitUntil(() => MenuUI.Instance != null);
        MenuUI.Instance.OnNewBestScore();
        SettingsTool.UpdateBestScore(GameInstance.BestScore);
        SettingsTool.UpdateBestCombo(GameInstance.BestCombo);

    }


    void SaveTotalMoney()
    {
        SettingsTool.UpdateCurrentMoney(GameInstance.TotalMoney);
    }
    public static void OnRewardedVideoCompleted()
    {
        // A rewarded video either revives the player or pays RewardAmount coins and shows the
        // menu. The request flag is cleared in both cases.
        if (GameInstance.reviveRequested)
        {
            Instance.OnRevive();
        }
        else
        {
            RewardWithCoins();
            GameUIManager.Instance.OnShowMenu();
        }
        GameInstance.reviveRequested = false;
    }
    public static void RewardWithCoins()
    {
        // Adds the coins, persists the new total, then refreshes the money display.
        GameInstance.TotalMoney += GameInstance.RewardAmount;
        SettingsTool.UpdateCurrentMoney(GameInstance.TotalMoney);
        PermanentUI.Instance.UpdateCurrentMoney(GameInstance.TotalMoney);
    }
    public static void RewardWithCoins(int amount)
    {
        GameInstance.TotalMoney += amount;
        SettingsTool.UpdateCurrentMoney(GameInstance.TotalMoney);
        PermanentUI.Instance.UpdateCurrentMoney(GameInstance.TotalMoney);
    }
    public void OnGameOver(DeathType _deathType)
    {
        CheckBestScore();
        SettingsTool.UpdateBestScore(GameInstance.BestScore);
        // The routine repeats the best-score check and save after the UI handlers run.
        StartCoroutine(RoutineGameOver(_deathType));

    }
    IEnumerator RoutineGameOver(DeathType _deathType)
    {
        yield return new WaitUntil(() => GameManager.Instance != null);
        yield return new WaitUntil(() => GameUIManager.Instance != null);
        yield return new WaitUntil(() => TutoManager.Instance != null);
        yield return new WaitUntil(() => GameOverUI.Instance != null);
        // The interstitial is requested before the 0.5 s pause and before the game over handlers
        // run.
        if (GameInstance.ShouldShowAds && TimeToShowAds())
        {
            adService.ShowNewInterstitial();
        }
        yield return new WaitForSeconds(0.5f);

        GameManager.Instance.OnGameOver();
        GameUIManager.Instance.OnGameOver(AlreadyUsedRevive);
        TutoManager.Instance.OnGameOver();
        GameOverUI.Instance.OnGameOver(_deathType);
        CheckBestScore();
        SettingsTool.UpdateBestScore(GameInstance.BestScore);
        SaveTotalMoney();
        GameOverUI.Instance.UpdateStatData();
        // After a revive, the final death does not count again toward games today or total games
        // played.
        if (!AlreadyUsedRevive)
        {
            //Called only on True Game Over
            SettingsTool.UpdateGamesToday();
            SettingsTool.UpdateTotalGamesPlayed();
        }
    }

    private bool TimeToShowAds()
    {
        // GamesInSession counts started games, so this is true at the game over of the 3rd, 6th,
        // 9th game and so on.
        return GameInstance.GamesInSession % 3 == 0;
    }
    private bool TimeToShowCrossPromo()
    {
        Debug.Log("\n\n\nYOOOOOOOOOOOOTapdaq Cross Promo : " + GameInstance.GamesInSession + "time : " + Time.time+ "\n\n");

        // True only while exactly two games have started, so the promotion appears on the menu
        // shown after the second game.
        return GameInstance.GamesInSession==2;
    }
    void OnRecreateWorld()
    {
        StartCoroutine(RoutineRecreateWorld());

    }

    IEnumerator RoutineRecreateWorld()
	{
		yield return new WaitUntil(()=>ColorManager.Instance!=null);
        yield return new WaitUntil(()=>PlanetManager.Instance!=null);
		yield return new WaitUntil(()=>GameManager.Instance!=null);
        yield return new WaitUntil(() => CameraManager.Instance != null);
        yield return new WaitUntil(() => GameUI.Instance != null);
        yield return new WaitUntil(() => StarManager.Instance != null);
        // Score and planet counters are cleared before the managers rebuild, so they start from
        // zero.
        scoreAlreadyConvertedToMoney = 0;
		GameInstance.Score = 0;
		GameInstance.planets = 0;
        GameManager.Instance.OnRecreateWorld();
        ColorManager.Instance.OnRecreateWorld();
        PlanetManager.Instance.OnRecreateWorld();
        StarManager.Instance.OnRecreateWorld();
        // The score display is reset to 0 along with the world.
        PermanentUI.Instance.OnScoreChanged(GameInstance.Score,0);
        yield return new WaitUntil(() => PlayerManager.Instance != null);
        // The camera and tutorial are rebuilt only after a player exists that is not in the DEAD
        // state.
        yield return new WaitUntil(() => (PlayerManager.Instance.m_state != PlayerState.DEAD));
        CameraManager.Instance.OnRecreateWorld();
        yield return new WaitUntil(() => TutoManager.Instance != null);
        TutoManager.Instance.OnRecreateWorld();
    }

    #endregion

    #region revive
    public void OnRevive()
    {
        StartCoroutine(RoutineRevive());
    }
    IEnumerator RoutineRevive()
    {
        yield return new WaitUntil(() => PlayerManager.Instance != null);
        yield return new WaitUntil(() => GameManager.Instance != null);
        yield return new WaitUntil(() => GameUIManager.Instance != null);
        yield return new WaitUntil(() => PlanetManager.Instance != null);
        // The player, game, UI and planets are revived in this order.
        PlayerManager.Instance.OnRevive();
        GameManager.Instance.OnRevive();
        GameUIManager.Instance.OnRevive();
        PlanetManager.Instance.OnRevive();
        // Integer division rounds down, so a score of 47 records 40.
        scoreAlreadyConvertedToMoney = (GameInstance.Score / 10) * 10;
        AlreadyUsedRevive = true;
    }


    #endregion



    #region Gain methods (screen,planet,diamond )

    public void OnPlanetReached(int _gain) 
	{
        StartCoroutine(RoutinePlanetReached(_gain));
	}
	IEnumerator RoutinePlanetReached(int _gain) 
	{
		yield return new WaitUntil(()=>GameManager.Instance!=null);
        yield return new WaitUntil(() => PlanetManager.Instance != null);
        yield return new WaitUntil(() => GameUI.Instance != null);
		yield return new WaitUntil(()=>TutoManager.Instance!=null);
        // The score is applied before the planet managers react. The planets counter is
        // incremented last.
        GameManager.Instance.OnScoreChanged(_gain);
        PlanetManager.Instance.OnPlanetReached();
        GameManager.Instance.OnPlanetReached();
		GameUI.Instance.OnScoreChanged(_gain,GainType.PLANET);
        TutoManager.Instance.OnPlanetReached();
        GameInstance.planets++;
	}

    public void OnGetBonus(int _gain,BonusType _bonusType) 
    {
        StartCoroutine(RoutineGetBonus(_gain,_bonusType));

    }

    IEnumerator RoutineGetBonus(int _gain,BonusType _bonusType) 
    {

        yield return new WaitUntil(()=>GameManager.Instance!=null);
        yield return new WaitUntil(() => MusicManager.Instance != null);
        yield return new WaitUntil(() => GameUI.Instance != null);
        GameManager.Instance.OnScoreChanged(_gain);
        // A bonus changes the score, triggers the music handler for its type and shows the gain as
        // BONUS.
        MusicManager.Instance.OnGetBonus(_bonusType);
        GameUI.Instance.OnScoreChanged(_gain,GainType.BONUS);
    }


    #endregion

    #region player-related methods (move)
    IEnumerator RoutinePlayerMoved(float _distance, float _zDistance) {
        yield return new WaitUntil(()=>CameraManager.Instance != null);
        yield return new WaitUntil(()=>ColorManager.Instance != null);
        yield return new WaitUntil(()=>StarManager.Instance != null);
		//Distance = distance from start to end
        //zDistance = distance from start to end on z axis, used to increment the index
		CameraManager.Instance.OnPlayerMoved();
        ColorManager.Instance.OnPlayerMoved(_zDistance);
        StarManager.Instance.OnPlayerMoved(_zDistance);
	}
    #endregion



    #region skins



    IEnumerator RoutineSkinChanged(int _newIndex)
    {
        yield return new WaitUntil(() => StoreManager.Instance != null);
        yield return new WaitUntil(() => PlayerManager.Instance != null);
        // The store records the new skin index before the player applies the skin.
        StoreManager.Instance.OnSkinChanged(_newIndex);
        PlayerManager.Instance.OnSkinChanged();
    }
    #endregion

    #region player-moved enumerator
    public void OnPlayerMoved(float _distance, float _zDistance)
    {
        StartCoroutine(RoutinePlayerMoved(_distance, _zDistance));
    }

    public void OnSkinChanged(int _index) 
    {
        StartCoroutine(RoutineSkinChanged(_index));
    }
    #endregion

    public void OnHideMenuAndStore()
    {
		StartCoroutine(RoutineHideMenuAndStore());
    }

    IEnumerator RoutineHideMenuAndStore()
    {
        yield return new WaitUntil(() => GameUIManager.Instance != null);
		yield return new WaitUntil(()=>MenuUI.Instance!=null);
        yield return new WaitUntil(()=>SelectionScript.Instance!=null);
		GameUIManager.Instance.OnHideMenuAndStore();
		MenuUI.Instance.OnHideMenuAndStore();
		// Re-enables the start button as the menu and store are hidden.
		MenuUI.Instance.ReactivateStartButton();
		SelectionScript.Instance.OnHideMenuAndStore();
    }
	
}

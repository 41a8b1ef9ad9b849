// The start's scenes: what the engine would load from the editor, built in code with the
// inspector's values. Prefab templates sit under an inactive "Prefabs" object, so they have no
// life cycle and GameObject.Find does not see them; Instantiate makes live copies of them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SYRINIA_Prefabs.Native_Share_Module;
using TalroDor;

/// <summary>
/// Holds what Program needs from a built game scene: the canvas, which it walks to print the
/// screen, and the table of buttons that its commands press.
/// </summary>
public sealed class GameScene
{
    /// <summary>
    /// Set by Build to the object that every panel, text and button of the interface hangs under;
    /// Program.Look starts its walk here.
    /// </summary>
    public GameObject Canvas;

    /// <summary>
    /// One entry a scene button: the command that presses it, the button, and what it is wired to.
    /// </summary>
    public readonly Dictionary<string, (GameObject button, Action click)> Buttons = new Dictionary<string, (GameObject, Action)>();

    #region Building blocks
    /// <summary>
    /// Parents before it sets the active flag, so an object made active under the inactive root
    /// still does not wake until the root is switched on; an object made inactive stays asleep even
    /// after that.
    /// </summary>
    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The Text sits on a fresh child node of its own, and its text is empty unless one is given.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Node(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent, bool active = true)
    {
        return Node(name, parent, active).AddComponent<Image>();
    }

    /// <summary>
    /// The CanvasGroup's alpha of 0 leaves the object active, and so present to the scripts that
    /// hold it, but invisible.
    /// </summary>
    static GameObject Fader(string name, GameObject parent)
    {
        GameObject g = Node(name, parent);
        g.AddComponent<CanvasGroup>().alpha = 0f;
        return g;
    }

    /// <summary>
    /// Each clip is told apart only by its name; nothing else is set on it here.
    /// </summary>
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// A 1x1 texture, cut whole with its pivot at the centre; the name is what separates the
    /// sound-on sprite from the sound-off one.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// The Button component's own click event is never wired; the action is kept in Buttons and run
    /// by Program. The label is the button's first child, which Program.Look and the tutorial's
    /// Next button rely on. A command used twice replaces its earlier entry.
    /// </summary>
    GameObject Button(string command, string name, GameObject parent, string label, Action click, bool active = true)
    {
        GameObject b = Node(name, parent, active);
        b.AddComponent<Button>();
        Label("Label", b, label);
        Buttons[command] = (b, click);
        return b;
    }

    /// <summary>
    /// A trigger only reports overlaps, while a non-trigger collider also blocks.
    /// </summary>
    static SphereCollider Sphere(GameObject g, float radius, bool trigger)
    {
        SphereCollider c = g.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }
    #endregion

    #region The game
    /// <summary>
    /// The game's scene, activated: Awake has run, the first frame has not.
    /// </summary>
    public static GameScene Build()
    {
        // The whole scene is built under one root that stays inactive until the last step, so no
        // component's Awake runs before every field it reads is set.
        GameScene scene = new GameScene();
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        // Templates stay inactive even once the root is switched on, so their scripts never wake;
        // only the copies that Instantiate makes do.
        GameObject prefabs = Node("Prefabs", root, false);

        // ----- Prefab templates
        GameObject takeOffEffect = Node("TakeOffEffect", prefabs);
        GameObject bonusEffect = Node("PlanetaryBonusEffect", prefabs);
        GameObject effectGenerator = Node("PlanetaryBonusEffectGenerator", prefabs);
        // Copies of the generator will spawn copies of the bonus effect template.
        effectGenerator.AddComponent<PlanetaryBonusEffectGenerator>().m_effectPrefab = bonusEffect;

        List<PlayerSkinData> skins = new List<PlayerSkinData>();
        string[] skinNames = { "Astronaut", "Comet", "Golden" };
        // Paired with skinNames by index and read with the same index, so both arrays must keep
        // the same length: Astronaut 0, Comet 100, Golden 300.
        int[] prices = { 0, 100, 300 };
        for (int i = 0; i < skinNames.Length; i++)
        {
            GameObject skin = Node("Skin-" + skinNames[i], prefabs);
            PlayerModelScript model = skin.AddComponent<PlayerModelScript>();
            model.m_model = Node("Model", skin);
            model.m_model.AddComponent<Animator>();
            model.m_model.AddComponent<Renderer>();
            GameObject trail = Node("Trail", skin);
            trail.AddComponent<TrailRenderer>().startWidth = 0.3f;
            model.m_trails = new List<GameObject> { trail };
            // Each skin's id is its place in the list, and only the first (i is 0) starts
            // unlocked.
            skins.Add(new PlayerSkinData { m_name = skinNames[i], m_id = i, m_price = prices[i], m_prefab = skin, m_unlocked = i == 0 });
        }

        // Handed to GameManager as m_playerPrefab; the player in play is a copy of this template.
        GameObject player = Node("Player", prefabs);
        player.AddComponent<AudioSource>();
        PlayerSoundScript sounds = player.AddComponent<PlayerSoundScript>();
        sounds.m_takeOffSound = Clip("take-off");
        sounds.m_approachSound = Clip("approach");
        sounds.m_deathSound = Clip("death");
        PlayerManager playerManager = player.AddComponent<PlayerManager>();
        playerManager.m_modelContainer = Node("ModelContainer", player);
        playerManager.m_takeOffEffectPrefab = takeOffEffect;
        // Placed on its first planet by GameManager, which makes it spin.
        playerManager.m_state = PlayerState.DEAD;
        // Given 1, the same value as GameManager's m_orbitInPlanet.
        player.AddComponent<PlayerMoveScript>().m_redirectOrbitIndex = 1;
        player.AddComponent<DeathScript>();
        // Sized with the planet's hitbox so that only the centre itself kills.
        GameObject detector = Node("Detector", player);
        // With radius 0.03 against the planet Hitbox's 0.02, the trigger must nearly reach the
        // planet's centre before it overlaps.
        Sphere(detector, 0.03f, true);
        // Points back at the player root, so what the detector sees can be traced to the player
        // that owns it.
        detector.AddComponent<PlayerDetectionScript>().m_player = player;

        GameObject obstacle = Node("Obstacle", prefabs);
        // On the same layer as the planet's Hitbox.
        obstacle.layer = 8;
        Sphere(obstacle, 0.15f, false);
        PlanetCenterScript center = obstacle.AddComponent<PlanetCenterScript>();
        center.m_model = Node("Model", obstacle);
        center.m_model.AddComponent<Renderer>();

        GameObject planet = Node("Planet", prefabs);
        PlanetScript planetScript = planet.AddComponent<PlanetScript>();
        planetScript.m_modelContainer = Node("ModelContainer", planet);
        planetScript.m_currModel = Node("Model", planetScript.m_modelContainer);
        planetScript.m_currModel.AddComponent<Renderer>();
        planetScript.m_currModel.transform.localScale = Vector3.one * 0.4f;
        // Each ring's internal radius equals the previous ring's external radius (0.9, then 1.4),
        // so the three rings touch with no gap. Each middle radius lies halfway, for example (0.9
        // + 1.4) / 2 = 1.15, and points fall from 3 to 1 going outward.
        planetScript.m_orbitsData = new List<OrbitData>
        {
            new OrbitData { m_internalRadius = 0.5f, m_middleRadius = 0.7f, m_externalRadius = 0.9f, m_points = 3 },
            new OrbitData { m_internalRadius = 0.9f, m_middleRadius = 1.15f, m_externalRadius = 1.4f, m_points = 2 },
            new OrbitData { m_internalRadius = 1.4f, m_middleRadius = 1.65f, m_externalRadius = 1.9f, m_points = 1 },
        };
        planetScript.m_orbitGameObjects = new List<GameObject>();
        // Runs once per orbit entry, so this count must not exceed m_orbitsData; Orbit1, for
        // example, is scaled to 1.15, its middle radius.
        for (int i = 0; i < 3; i++)
        {
            GameObject orbit = Node("Orbit" + i, planet);
            orbit.AddComponent<Renderer>();
            orbit.transform.localScale = Vector3.one * planetScript.m_orbitsData[i].m_middleRadius;
            planetScript.m_orbitGameObjects.Add(orbit);
        }
        // A solid sphere of 0.02 on layer 8, the same layer as the obstacle template.
        planetScript.m_hitbox = Node("Hitbox", planet);
        planetScript.m_hitbox.layer = 8;
        Sphere(planetScript.m_hitbox, 0.02f, false);
        planetScript.m_planetaryBonus = Node("PlanetaryBonus", planet);
        // The planetary bonus is a child of the planet and knows it through m_planet.
        BonusScript planetaryBonus = planetScript.m_planetaryBonus.AddComponent<BonusScript>();
        planetaryBonus.m_type = BonusType.PLANETARY;
        planetaryBonus.m_planet = planet;
        planetaryBonus.m_points = 20;
        // Taken only by reaching the centre (PlanetScript.OnReachedCenter).
        planetaryBonus.m_detectionDistance = 0f;
        planetaryBonus.m_minDistance = 0f;
        planetScript.m_obstaclePrefab = obstacle;
        planetScript.m_effectGeneratorPrefab = effectGenerator;

        // The generic bonus carries a BonusScript left at its defaults. Its two looks are separate
        // templates, both levitating, which PlanetManager is handed beside it.
        GameObject bonus = Node("Bonus", prefabs);
        bonus.AddComponent<BonusScript>();
        GameObject spaceBonusModel = Node("SpaceBonusModel", prefabs);
        spaceBonusModel.AddComponent<Renderer>();
        spaceBonusModel.AddComponent<BonusLevitationScript>();
        GameObject orbitalBonusModel = Node("OrbitalBonusModel", prefabs);
        orbitalBonusModel.AddComponent<Renderer>();
        orbitalBonusModel.AddComponent<BonusLevitationScript>();

        GameObject star = Node("Star", prefabs);
        star.AddComponent<SpriteRenderer>();

        // The template for floating score texts, given to GameUI as m_textPointsPrefab.
        GameObject textPoints = Node("TextPoints", prefabs);
        textPoints.AddComponent<Text>();
        textPoints.AddComponent<TextPointsScript>();

        // ----- Services, managers and cameras
        GameObject services = Node("SYRINIAServices", root);
        UseAdService ads = services.AddComponent<UseAdService>();
        services.AddComponent<UseUnityAnalytics>();
        services.AddComponent<ConnectionService>();

        GameObject mainCamera = Node("Main Camera", root);
        // Ten units above the origin, tilted down by 60 degrees, with an orthographic size of 6.
        mainCamera.transform.position = new Vector3(0f, 10f, 0f);
        mainCamera.transform.eulerAngles = new Vector3(60f, 0f, 0f);
        mainCamera.AddComponent<Camera>().orthographicSize = 6f;
        CameraManager cameraManager = mainCamera.AddComponent<CameraManager>();
        cameraManager.m_zOffsetWithPlayer = -4f;
        cameraManager.m_zOffsetSpinning = -5f;
        cameraManager.m_zOffsetMoving = -4f;

        // The node is named GameManager yet holds every manager below; the interface gets it as
        // m_GameManager.
        GameObject managers = Node("GameManager", root);
        StoreManager store = managers.AddComponent<StoreManager>();
        // The store reads the same list that the skin loop filled.
        store.m_skins = skins;
        GameManager gameManager = managers.AddComponent<GameManager>();
        gameManager.m_playerPrefab = player;
        gameManager.m_orbitInPlanet = 1;
        gameManager.m_updateZOffset = true;
        ChallengeManager challenges = managers.AddComponent<ChallengeManager>();
        // Each id equals the challenge's place in the list, 0 to 3.
        challenges.DailyChallenge = new List<ChallengeData>
        {
            new ChallengeData { id = 0, Title = "Warm up", challengeType = ChallengeType.PointsInSession, condition = 30, Reward = 50 },
            new ChallengeData { id = 1, Title = "Planet hopper", challengeType = ChallengeType.PlanetsInAGame, condition = 5, Reward = 75 },
            new ChallengeData { id = 2, Title = "Combo", challengeType = ChallengeType.CombosInAGame, condition = 3, Reward = 100 },
            new ChallengeData { id = 3, Title = "Marathon", challengeType = ChallengeType.PointsInSession, condition = 200, Reward = 150 },
        };
        managers.AddComponent<EventManager>();
        managers.AddComponent<InputManager>();
        TutoManager tuto = managers.AddComponent<TutoManager>();

        GameObject planets = Node("PlanetManager", root);
        PlanetManager planetManager = planets.AddComponent<PlanetManager>();
        planetManager.m_planetPrefab = planet;
        // The planet and bonus lists start empty.
        planetManager.m_planets = new List<GameObject>();
        planetManager.m_bonusPrefab = bonus;
        planetManager.m_bonusList = new List<GameObject>();
        planetManager.m_spaceBonusModel = spaceBonusModel;
        planetManager.m_orbitalBonusModel = orbitalBonusModel;

        GameObject colors = Node("ColorManager", root);
        colors.AddComponent<ColorManager>();
        // ColorPicker turns each entry into hue shift, saturation and value. For example, hue
        // index 36 gives 36 / 72 = 0.5. With the first family that stays at 0.5, while with the
        // third family 0.5 + 0.5 wraps to 0, and those are shown at 0.6 saturation and 0.85 value.
        colors.AddComponent<ColorPicker>().m_colorFamilies = new List<Hsv>
        {
            new Hsv(0f, 0.55f, 0.95f),
            new Hsv(0f, 0.7f, 0.45f),
            new Hsv(0.5f, 0.6f, 0.85f),
            new Hsv(0f, 0.35f, 1f),
            new Hsv(0.6f, 0.8f, 0.2f),
        };

        GameObject music = Node("MusicManager", root);
        music.AddComponent<AudioSource>();
        MusicManager musicManager = music.AddComponent<MusicManager>();
        musicManager.m_music = Clip("music");
        musicManager.m_bonusSound = Clip("bonus");
        musicManager.m_planetaryBonusSound = Clip("planetary-bonus");
        // Bonus sounds get a source on a child object of their own, apart from the one on
        // MusicManager.
        musicManager.m_bonusAudioSource = Node("BonusAudio", music).AddComponent<AudioSource>();

        GameObject stars = Node("StarManager", root);
        // The star field sits 2 units below the plane at y = 0.
        stars.transform.position = new Vector3(0f, -2f, 0f);
        stars.AddComponent<StarManager>().m_starPrefab = star;

        GameObject background = Node("Background", root);
        BackgroundManager backgroundManager = background.AddComponent<BackgroundManager>();
        backgroundManager.m_background1 = Node("Background1", background);
        backgroundManager.m_background1.AddComponent<SpriteRenderer>();
        backgroundManager.m_background2 = Node("Background2", background);
        backgroundManager.m_background2.AddComponent<SpriteRenderer>();

        // ----- The canvas
        GameObject uiCamera = Node("UI Camera", root);
        // Stored on the scene as well, for Program.Look.
        GameObject canvas = scene.Canvas = Node("Canvas", root);
        canvas.AddComponent<RectTransform>();
        UICamScript uiCam = uiCamera.AddComponent<UICamScript>();
        uiCam.m_camera = uiCamera.AddComponent<Camera>();
        // The UI camera is given both its Camera and the canvas it serves.
        uiCam.m_canvas = canvas;

        GameUIManager ui = canvas.AddComponent<GameUIManager>();
        PermanentUI permanent = canvas.AddComponent<PermanentUI>();
        GameUI gameUI = canvas.AddComponent<GameUI>();
        CanvasManager canvasManager = canvas.AddComponent<CanvasManager>();
        permanent.m_scoreTxt = Label("Text-Score", canvas, "0");
        permanent.m_currentMoneyText = Label("Text-Money", canvas, "0");
        ui.bestScore = Label("Text-BestScore", canvas);
        ui.bestCombo = Label("Text-BestCombo", canvas);
        ui.m_unicolor = Picture("Unicolor", canvas).gameObject;
        ui.m_fogShade = Picture("FogShade", canvas).gameObject;
        ui.m_GameManager = managers;
        // Starts hidden; the same panel and text are handed to the menu as well.
        ui.WarningPanel = Node("Panel-Warning", canvas, false);
        ui.WarningText = Label("Text-Warning", ui.WarningPanel);

        // Menu: the start button stays when the rest of the menu is hidden.
        GameObject menuPanel = ui.m_menuPanel = Node("Panel-Menu", canvas);
        MenuUI menu = menuPanel.AddComponent<MenuUI>();
        menu.WarningPanel = ui.WarningPanel;
        menu.WarningText = ui.WarningText;
        // Placed directly on the menu panel, not in the container below, so hiding the container
        // leaves it on screen.
        menu.StartButton = scene.Button("start", "Button-Start", menuPanel, "TAP TO START", () => menu.OnStartButtonClicked());
        GameObject container = menu.m_deactivableContainer = Node("Container", menuPanel);
        menu.m_bestScoreText = Label("Text-MenuBestScore", container);
        menu.StoreButton = scene.Button("store", "Button-Store", container, "SKINS", () => menu.OnStoreButtonClicked());
        // Hangs under the store button, after its label, and starts hidden.
        menu.Indicator_CanUnlockNewPlayer = Node("Indicator-NewSkin", menu.StoreButton, false);
        scene.Button("options", "Button-Options", container, "OPTIONS", () => menu.ToggleOptions());

        // Starts hidden inside the container, so its scripts wake only when it is first shown.
        GameObject options = menu.OptionsMenu = Node("Panel-Options", container, false);
        OptionsPanelScript optionsScript = options.AddComponent<OptionsPanelScript>();
        SoundSwitch soundSwitch = options.AddComponent<SoundSwitch>();
        optionsScript.m_soundOnSprite = Blank("sound-on");
        optionsScript.m_soundOffSprite = Blank("sound-off");
        // The Image added to the sound button is where OptionsPanelScript can show the on or off
        // sprite.
        optionsScript.m_soundImage = scene.Button("sound", "Button-Sound", options, "SOUND", () => soundSwitch.OnSwitchSoundClick()).AddComponent<Image>();
        scene.Button("rate", "Button-Rate", options, "RATE", () => ui.OnStarClick());
        scene.Button("like", "Button-Like", options, "LIKE", () => ui.OnLikeUsOnFacebookClick());
        scene.Button("rank", "Button-Rank", options, "RANK", () => ui.ToggleLeaderBoard());
        // Declared before it is assigned, so the click lambda can capture it; the component is set
        // by the time any click runs.
        OpenMoreGames moreGames = null;
        moreGames = scene.Button("more", "Button-MoreGames", options, "MORE GAMES", () => moreGames.OnClicked()).AddComponent<OpenMoreGames>();

        // Skin store: active at first so that SelectionScript wakes; the menu closes it.
        GameObject storePanel = menu.PlayerCollection = ui.PlayerCollection = Node("Panel-Store", canvas);
        SelectionScript selection = storePanel.AddComponent<SelectionScript>();
        selection.m_skinNameText = Label("Text-SkinName", storePanel);
        scene.Button("previous", "Button-Previous", storePanel, "<", () => selection.OnPreviousSkin());
        scene.Button("next", "Button-Next", storePanel, ">", () => selection.OnNextSkin());
        scene.Button("choose", "Button-Choose", storePanel, "CHOOSE", () => selection.OnChooseSkin());
        // EventManager.Instance is read when the button is clicked, not when the scene is built.
        scene.Button("close", "Button-CloseStore", storePanel, "X", () => EventManager.Instance.OnHideMenuAndStore());

        // Game: active at first, like every panel whose script must wake.
        GameObject gamePanel = ui.m_gamePanel = Node("Panel-Game", canvas);
        gameUI.m_earnedMoneyPanel = Fader("EarnedMoney", gamePanel);
        gameUI.m_earnedMoneyText = Label("Text-EarnedMoney", gameUI.m_earnedMoneyPanel);
        gameUI.m_textPointsPrefab = textPoints;
        gameUI.m_comboIcon = Fader("Icon-Combo", gamePanel);
        gameUI.m_upwardSuccessIcon = Fader("Icon-UpwardSuccess", gamePanel);
        gameUI.m_planetaryBonusIcon = Fader("Icon-PlanetaryBonus", gamePanel);
        tuto.m_hand = Picture("Tuto-Hand", gamePanel);
        tuto.m_hand.color = new Color(1f, 1f, 1f, 0f);
        tuto.m_circle = Picture("Tuto-Circle", gamePanel);
        // Both borders start hidden.
        tuto.m_borders = new List<Image> { Picture("Tuto-BorderLeft", gamePanel, false), Picture("Tuto-BorderRight", gamePanel, false) };
        tuto.m_comboTxt = Label("Text-Combo", gamePanel, "", false);
        tuto.m_lineDrawer = Node("Tuto-AimLine", gamePanel, false);
        tuto.m_lineDrawer.AddComponent<LineDrawer>();
        ui.TutoIcons = Node("TutoIcons", gamePanel);
        Node("Icon-Tap", ui.TutoIcons);

        // Left active at first so that GameOverUI wakes and takes its static Instance.
        GameObject gameOverPanel = ui.m_gameOverPanel = Node("Panel-GameOver", canvas);
        GameOverUI gameOver = gameOverPanel.AddComponent<GameOverUI>();
        gameOver.m_scoreText = Label("Text-Score", gameOverPanel);
        gameOver.m_bestScoreText = Label("Text-BestScore", gameOverPanel);
        gameOver.m_bestComboText = Label("Text-BestCombo", gameOverPanel);
        gameOver.m_coinsText = Label("Text-Coins", gameOverPanel);
        // The interface manager also keeps the revive button, apart from the command table.
        ui.m_ReviveButton = scene.Button("revive", "Button-Revive", gameOverPanel, "REVIVE (VIDEO)", () => gameOver.OnReviveButtonClicked());
        scene.Button("coins", "Button-CoinsVideo", gameOverPanel, "+100 COINS (VIDEO)", () => gameOver.OnCoinsVideoButtonClicked());

        GameObject share = ui.SYRINIANativeShare = Node("SYRINIA_Native_Share", canvas);
        SYRINIA_Native_Share nativeShare = share.AddComponent<SYRINIA_Native_Share>();
        scene.Button("share", "Button-Share", share, "SHARE", () => nativeShare.ShareScreenshot());
        ui.ScreenshotHolder = Node("ScreenshotHolder", canvas, false);
        // The holder starts hidden, and the picture inside it with it.
        ui.ScreenshotPicture = Picture("ScreenshotPicture", ui.ScreenshotHolder);
        ui.SharingWatermark = Node("SharingWatermark", ui.ScreenshotHolder, false);
        ui.ShareNewBestScoreBalloon = Node("ShareNewBestScoreBalloon", canvas, false);

        GameObject leaderboard = ui.m_LeaderBoard = Node("Leaderboard", canvas, false);
        leaderboard.AddComponent<LeaderBoardScript>();

        // One panel is shared by the interface manager and the challenge manager.
        GameObject challengePanel = ui.ChallengePanel = challenges.ChallengePanel = Node("Panel-Challenge", canvas, false);
        challenges.ChallengeTitle = Label("Text-ChallengeTitle", challengePanel);
        challenges.ChallengeText = Label("Text-Challenge", challengePanel);
        challenges.ChallengeReward = Label("Text-ChallengeReward", challengePanel);
        scene.Button("challenge-close", "Button-CloseChallenge", challengePanel, "OK", () => ui.HideChallengePanel());

        // GameOverUI.OnGameOver finds this panel with GameObject.Find on this exact name, so it
        // must keep that name and stay active.
        GameObject popupPanel = ui.PopupPanel = Node("Panel-Popups", canvas);
        PopupManager popups = popupPanel.AddComponent<PopupManager>();
        popups.SYRINIASharing = share;
        popups.Popups = new List<GameObject>
        {
            Node("Popup-Rate", popupPanel, false),
            Node("Popup-Like", popupPanel, false),
            Node("Popup-Share", popupPanel, false),
            Node("Popup-Rank", popupPanel, false),
        };
        // Each button hangs in the popup at the same index as the list above: 0 rate, 1 like, 2
        // share, 3 rank.
        scene.Button("popup-rate", "Button-Rate", popups.Popups[0], "RATE US", () => popups.OnRateUsPopupClicked());
        scene.Button("popup-like", "Button-Like", popups.Popups[1], "LIKE US", () => popups.OnLikeUsPopupClicked());
        scene.Button("popup-share", "Button-Share", popups.Popups[2], "SHARE YOUR RECORD", () => popups.OnSharePopupClicked());
        scene.Button("popup-rank", "Button-Rank", popups.Popups[3], "SEE YOUR RANK", () => popups.OnSeeRankPopupClicked());

        GameObject tutorialPanel = ui.TutorialPanel = Node("Panel-Tutorial", canvas, false);
        TutoPanelScript tutorial = tutorialPanel.AddComponent<TutoPanelScript>();
        tutorial.TutoImages = new List<GameObject>
        {
            Label("Slide-Tap", tutorialPanel, "Tap to fly off your orbit").gameObject,
            Label("Slide-Land", tutorialPanel, "Land on a planet ahead to score").gameObject,
            Label("Slide-Combo", tutorialPanel, "Hop again at once for a combo").gameObject,
        };
        tutorial.Xbutton = scene.Button("tuto-close", "Button-X", tutorialPanel, "X", () => tutorial.Close()).GetComponent<Button>();
        // GetChild(0) is the Label child that the Button helper adds first, so the tutorial can
        // change the Next button's wording.
        tutorial.MultiPurposeButton = scene.Button("tuto-next", "Button-Next", tutorialPanel, "Next", () => tutorial.Click()).transform.GetChild(0).GetComponent<Text>();

        canvasManager.m_gameUISlot = gamePanel;
        canvasManager.m_storeSlot = storePanel;

        // Switching the root on wakes every object that is active all the way up; the Prefabs
        // branch and the nodes made inactive stay asleep.
        root.SetActive(true);
        return scene;
    }
    #endregion
}

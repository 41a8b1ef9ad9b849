// One test per job of the game, through the scene that the start builds: taps, waits
// and the scene's buttons.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using SecPlayerPrefs;
using SYRINIA.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact begins with Start or Fresh, which first calls Dispose to delete the previous run's
/// saved-data file and then restores every static captured by GameTest. Facts therefore do not
/// depend on their order, even though they share singletons such as PlayerManager.Instance and
/// Console.Out.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The index is into PlanetManager's live m_planets list, so Planet(1) means whichever planet
    /// holds that slot at the moment of the call.
    /// </summary>
    static PlanetScript Planet(int i) => Planets[i].GetComponent<PlanetScript>();

    /// <summary>
    /// Counts non-overlapping occurrences of part: n occurrences split the text into n + 1 pieces.
    /// For example, "a[x]b[x]" split on "[x]" gives "a", "b" and "", so the result is 3 - 1 = 2.
    /// Text without part gives a single piece, so the result is 0.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void Launch_ShowsMenuWithSavedBestAndBuildsWorld()
    {
        // The callback runs after Fresh has pointed PlayerPrefs at a new file and before
        // GameScene.Build. The menu therefore reads these two values as already-saved data when it
        // first shows.
        Start(1, () => { SecurePlayerPrefs.SetInt("BestScore", 42); SecurePlayerPrefs.SetInt("CurrentMoney", 250); });

        Assert.Equal(GameState.MENU, State);
        Assert.True(UI.m_menuPanel.activeSelf);
        Assert.Equal("BEST SCORE 42", MenuUI.Instance.m_bestScoreText.text);
        Assert.Equal("250", PermanentUI.Instance.m_currentMoneyText.text);
        Assert.True(UI.TutorialPanel.activeSelf);
        // Five planets, each scaled by its own size (its own copy of the orbits).
        Assert.Equal(5, Planets.Count);
        // Every planet is compared with planet 0. With the precision argument of 4, the two ratios
        // must agree once rounded to four decimals.
        for (int i = 1; i < 5; i++)
            Assert.Equal(Planet(0).m_orbitsData[2].m_middleRadius / Planet(0).m_currentSize, Planet(i).m_orbitsData[2].m_middleRadius / Planet(i).m_currentSize, 4);
        // The player orbits the first planet.
        Assert.Same(Planets[0], M.m_currentPlanet);
        // A second half-second run follows this snapshot. Moving while keeping the distance to the
        // centre equal to m_spinRadius shows the player is circling, not drifting.
        Vector3 before = P.transform.position;
        Host.Run(0.5f);
        Assert.Equal(PlayerState.SPINNING, P.m_state);
        Assert.NotEqual(before, P.transform.position);
        Assert.Equal(M.m_spinRadius, Vector3.Distance(P.transform.position, Planets[0].transform.position), 3);
        AudioSource music = MusicManager.Instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("music", music.clip.name);
        // Any entry left in Host.exceptions after the frames have run fails the test, even when
        // every other check passed.
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Play_LandingScoresOrbitPointsPlusComboPaysCoinsAndSpeedsUp()
    {
        Start(1);
        // Only the landings score here.
        PlanetManager manager = PlanetManager.Instance;
        // With the space and orbital bonus points and each bonus's own points set to zero, Score
        // can only change through landings. Otherwise a bonus collected in flight would break the
        // equality checked after each jump.
        manager.m_spaceBonusPoints = manager.m_orbitalBonusPoints = 0;
        foreach (GameObject bonus in manager.m_bonusList)
            bonus.GetComponent<BonusScript>().m_points = 0;
        GameObject first = Planets[0];
        // This is the baseline for the strict speed-up check. It is replaced after every landing,
        // so each of the five landings must raise m_speedCoeff again.
        float speed = M.m_speedCoeff;

        for (int i = 0; i < 5; i++)
        {
            int score = GameInstance.Score;
            // Jump aims through TapWhen, waiting for a moment when the aim lands with at least
            // half a unit of margin. It returns true only if the player is spinning again after
            // the flight.
            Assert.True(Jump(), "missed jump " + i);
            Assert.Equal(GameState.GAME, State);
            PlanetScript planet = M.m_currentPlanet.GetComponent<PlanetScript>();
            float distance = Vector3.Distance(P.transform.position, planet.transform.position);
            // The landed orbit is the first one, in list order, whose external radius is at least
            // the player's distance from the centre. For example, distance 2.3 with external radii
            // 1.5, 2.5 and 3.5 selects the second orbit's points.
            int points = planet.m_orbitsData.First(o => distance <= o.m_externalRadius).m_points;
            // A negative combo adds nothing. For example, score 12 before the jump, orbit points 3
            // and combo 2 give 17; with combo -1 the result would be 15.
            Assert.Equal(score + points + Math.Max(M.m_currentCombo, 0), GameInstance.Score);
            // No coins are saved in this run, so money is the score divided by ten with integer
            // division. For example, a score of 17 gives 1 coin.
            Assert.Equal(GameInstance.Score / 10, GameInstance.TotalMoney);
            // Four planets ahead, the passed ones removed.
            Assert.Equal(4, Planets.Count - Planets.IndexOf(M.m_currentPlanet) - 1);
            Assert.True(M.m_speedCoeff > speed);
            speed = M.m_speedCoeff;
        }
        Assert.True(M.m_currentCombo > 0);
        Assert.True(GameInstance.TotalMoney > 0);
        // This uses == rather than Assert.Null, so UnityEngine.Object equality decides. A first
        // planet that has been destroyed passes even though this test still holds a reference to
        // it.
        Assert.True(first == null);
        Assert.Equal(GameInstance.Score.ToString(), PermanentUI.Instance.m_scoreTxt.text);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Bonuses_SpaceOrbitalAndPlanetaryScoreWithSound()
    {
        Start(2);
        AudioSource sound = MusicManager.Instance.m_bonusAudioSource;
        // The next planet placed so that the flight line passes 0.15 from its centre, where the
        // player will be when the tap reaches it (two frames on).
        Assert.True(Until(() => Heading > 80 && Heading < 100));
        Vector3 centre = M.m_currentPlanet.transform.position;
        // The player's current angle around the centre plus two frames of rotation, in degrees,
        // then converted to radians. Each frame turns by m_rotationSpeed * m_speedCoeff *
        // Host.step * m_rotationSens, and the two frames are the delay before the tap takes
        // effect.
        float angle = (MathManager.AngleBetweenPoints(centre, P.transform.position) + 2 * M.m_rotationSpeed * M.m_speedCoeff * Host.step * M.m_rotationSens) * Mathf.Deg2Rad;
        Vector3 radial = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
        // The tangent is the radial vector turned a quarter turn in the xz plane. Its sign is set
        // by m_rotationSens, so it points along the direction of travel.
        Vector3 tangent = new Vector3(-radial.z, 0, radial.x) * M.m_rotationSens;
        // The flight starts spinRadius out along the radial and heads along the tangent, so this
        // planet lies 4 units ahead and 0.15 off that line. For example, with spinRadius 2 it sits
        // 2.15 out and 4 along.
        Planets[1].transform.position = centre + radial * (M.m_spinRadius + 0.15f) + tangent * 4f;
        PlanetScript planet = Planet(1);
        // A plain Tap is used instead of Jump, because Jump's Aim would wait for a landing margin.
        // Here the target is already placed where it must be.
        Tap();
        Assert.True(Until(() => P.m_state == PlayerState.MOVING, 1f));
        Assert.True(Until(() => P.m_state != PlayerState.MOVING));
        Host.Run(0.1f);

        Assert.Same(planet.gameObject, M.m_currentPlanet);
        Assert.Equal(20, GameInstance.Score);
        Assert.Equal("planetary-bonus", sound.clip.name);
        Assert.True(sound.isPlaying);
        // The planetary bonus object counts as destroyed once it has been collected, which is why
        // == null is used here.
        Assert.True(planet.m_planetaryBonus == null);
        // Its "+20" floats 75 px left of the player, where bonus gains go.
        Transform gain = UI.transform.Cast<Transform>().Last(t => t.GetComponent<TextPointsScript>() != null);
        float width = CameraManager.Instance.m_playableWidth;
        Assert.Equal("+20", gain.GetComponent<Text>().text);
        // The player's world x is mapped to screen pixels: x / playableWidth + 0.5 maps the
        // playable width onto 0..1, then Screen.width (800) scales it. For example, x = 0 gives
        // 400 px, so the text must lie between 315 and 335.
        Assert.InRange(gain.position.x, Screen.width * (P.transform.position.x / width + 0.5f) - 85, Screen.width * (P.transform.position.x / width + 0.5f) - 65);
        Host.Run(1.5f);
        Assert.NotNull(planet.m_obstacle);
        Assert.Equal(PlayerState.SPINNING, P.m_state);
        // After the 1.5 s wait, the player orbits at the middle radius of orbit index 1 of the new
        // planet.
        Assert.Equal(planet.m_orbitsData[1].m_middleRadius, M.m_spinRadius, 3);

        // Each bonus (seed 2: a space one, then an orbital one) moved onto the player's orbit,
        // where the player is.
        var bonuses = PlanetManager.Instance.m_bonusList.Select(b => b.GetComponent<BonusScript>()).ToList();
        Assert.Equal(new[] { BonusType.SPACE, BonusType.ORBITAL }, bonuses.Select(b => b.m_type));
        foreach (BonusScript bonus in bonuses)
        {
            int score = GameInstance.Score;
            // Clearing the clip ensures the check after pickup sees a clip set by this bonus, not
            // the one left by the planetary bonus.
            sound.clip = null;
            // Placing the bonus on the player must trigger its collection within the next 0.1 s.
            bonus.transform.position = P.transform.position;
            Host.Run(0.1f);
            Assert.True(bonus == null);
            // m_points is still read through the held script reference after the bonus has been
            // collected.
            Assert.Equal(score + bonus.m_points, GameInstance.Score);
            Assert.Equal("bonus", sound.clip.name);
        }
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Descent_WarnsThenDropsAnOrbitAndTheCentreKills()
    {
        Start(1);
        Assert.True(Jump());
        PlanetScript planet = M.m_currentPlanet.GetComponent<PlanetScript>();
        // The orbit is found by matching the spin radius to a middle radius within 0.001. It must
        // be above index 0 so that an orbit exists below it to drop to.
        int orbit = planet.m_orbitsData.FindIndex(o => Mathf.Abs(o.m_middleRadius - M.m_spinRadius) < 0.001f);
        Assert.True(orbit > 0);

        // The planet's dissolve value is 0.5 when the covered angle comes within 5 degrees of
        // m_warningAngle, and it must change within half a second after that.
        Assert.True(Until(() => M.m_currentCoveredAngle > M.m_warningAngle - 5));
        Assert.Equal(0.5f, planet.m_currentDissolve);
        Assert.True(Until(() => planet.m_currentDissolve != 0.5f, 0.5f));

        Assert.True(Until(() => M.m_currentCoveredAngle < 90));
        Host.Run(2f);
        // After two more seconds, the spin radius matches the orbit one step further in, and only
        // that inner orbit's object is shown.
        Assert.Equal(planet.m_orbitsData[orbit - 1].m_middleRadius, M.m_spinRadius, 3);
        Assert.False(planet.m_orbitGameObjects[orbit].activeSelf);
        Assert.True(planet.m_orbitGameObjects[orbit - 1].activeSelf);

        // Up to 120 s is allowed for the drops to repeat until the player dies at the planet's
        // centre, within 0.1.
        Assert.True(Until(() => P.m_state == PlayerState.DEAD, 120f));
        Assert.True(Vector3.Distance(P.transform.position, planet.transform.position) < 0.1f);
        Assert.True(Until(() => UI.m_gameOverPanel.activeSelf, 1f));
        Assert.False(P.m_currModel.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Death_BackwardsSidesOrOvershootEndsRunWithGameOverSavesAndAds()
    {
        // Enough sessions and games since the last popup for one now.
        Start(1, () => { SecurePlayerPrefs.SetInt("TotalSessions", 3); SecurePlayerPrefs.SetInt("TotalGamesPlayed", 30); }, log: true);
        var popups = UI.PopupPanel.GetComponent<PopupManager>().Popups;

        // Game 1: two landings, then backwards.
        Assert.True(Jump());
        Assert.True(Jump());
        // A heading of 270 is opposite the forward 90. Dying more than 3 units behind this z, with
        // x still inside m_xMax, confirms the backward case rather than a side exit.
        float z = P.transform.position.z;
        DieHeading(260, 280);
        Assert.True(P.transform.position.z < z - 3f);
        Assert.True(Mathf.Abs(P.transform.position.x) < PlanetManager.Instance.m_xMax);
        int score = GameInstance.Score, combo = GameInstance.BestCombo;
        Assert.True(score > 0 && combo > 0);
        Assert.Equal(GameState.GAME_OVER, State);
        GameOverUI stats = GameOverUI.Instance;
        Assert.Equal("SCORE " + score, stats.m_scoreText.text);
        // No best score was saved for this run, so this game's score becomes the best.
        Assert.Equal("BEST SCORE " + score, stats.m_bestScoreText.text);
        Assert.Equal("BEST COMBO " + combo, stats.m_bestComboText.text);
        Assert.Equal("COINS " + GameInstance.TotalMoney, stats.m_coinsText.text);
        Assert.Equal(score, SavedInt("BestScore"));
        Assert.Equal(combo, SavedInt("BestCombo"));
        // The initial speed coefficient is 0.95 after this death and 0.85 after the third game, so
        // the starting speed falls across these deaths.
        Assert.Equal(0.95f, SettingsTool.GetInitialSpeedCoef(), 4);
        Assert.Contains("[social] report " + score + " to leaderboard_best_score", Out.ToString());
        Assert.Contains("[social] report " + combo + " to leaderboard_best_combo", Out.ToString());
        Assert.Single(popups, p => p.activeSelf);
        // The counter rises from the saved 30, and GamesToday counts this first game of the run.
        Assert.Equal(31, SavedInt("TotalGamesPlayed"));
        Assert.Equal(1, SavedInt("GamesToday"));

        // Game 2, slower: off the side.
        Tap();
        Host.Run(0.5f);
        Assert.Equal(0.95f, M.m_speedCoeff, 4);
        DieHeading(190, 210);
        Assert.True(Mathf.Abs(P.transform.position.x) > PlanetManager.Instance.m_xMax);
        // After game 2, no popup is shown and no interstitial has been printed.
        Assert.DoesNotContain(popups, p => p.activeSelf);
        Assert.Equal(0, Count(Out.ToString(), "[ads] interstitial would show"));

        // Game 3: the next two planets moved out of the way, an upward miss overshoots.
        Tap();
        Host.Run(0.5f);
        // Planets 1 and 2 are moved 40 units along x, so a forward flight meets no planet and runs
        // past m_zDeathUpwards.
        Planets[1].transform.position += new Vector3(40, 0, 0);
        Planets[2].transform.position += new Vector3(40, 0, 0);
        DieHeading(85, 95);
        Assert.True(P.transform.position.z > M.m_zDeathUpwards && M.m_zDeathUpwards > 0);
        Assert.StartsWith("death", P.m_currModel.GetComponent<PlayerModelScript>().m_model.GetComponent<Animator>().playing);
        // Count is used so that exactly one interstitial line in the whole log is required,
        // printed during game 3.
        Assert.Equal(1, Count(Out.ToString(), "[ads] interstitial would show"));
        Assert.Equal(0.85f, SettingsTool.GetInitialSpeedCoef(), 4);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BackToMenu_TapAfterGameOverRebuildsWorldAndCoinsStaySaved()
    {
        Start(1, () => SecurePlayerPrefs.SetInt("CurrentMoney", 5));
        // Jumps continue until the score reaches 10 or eight jumps are made, so at least one coin
        // is earned on top of the saved 5. For example, score 12 gives 1 coin and a total of 6.
        for (int i = 0; GameInstance.Score < 10 && i < 8; i++)
            Assert.True(Jump());
        int coins = GameInstance.TotalMoney;
        Assert.True(coins > 5);
        DieHeading(260, 280);

        Tap();
        Host.Run(0.5f);
        Assert.Equal(GameState.MENU, State);
        Assert.True(UI.m_menuPanel.activeSelf);
        Assert.False(UI.m_gameOverPanel.activeSelf);
        Assert.Equal(0, GameInstance.Score);
        // The rebuilt world starts again at "Planet 0", with five planets and the player on the
        // first.
        Assert.Equal("Planet 0", Planets[0].name);
        Assert.Equal(5, Planets.Count);
        Assert.Same(Planets[0], M.m_currentPlanet);
        Assert.Equal(PlayerState.SPINNING, P.m_state);
        // The stars fill the camera's area, the camera back at the player.
        CameraManager camera = CameraManager.Instance;
        // The camera's visible band starts at its z plus m_zOffset and spans m_playableHeight.
        // Each star must lie inside that band, with 1 unit of slack at each end.
        float start = camera.transform.position.z + camera.m_zOffset;
        Assert.All(StarManager.Instance.transform.Cast<Transform>(), s => Assert.InRange(s.position.z, start - 1f, start + camera.m_playableHeight + 1f));
        Assert.Empty(Host.exceptions);

        // Restart quits, writing the preferences, and rebuilds on the same file. TotalMoney must
        // come back from saved data alone.
        Restart(1);
        Assert.Equal(coins, GameInstance.TotalMoney);
        Assert.Equal(coins.ToString(), PermanentUI.Instance.m_currentMoneyText.text);
    }

    [Fact]
    public void Revive_OnceByVideoOnNearestPlanetThatBecomesObstacle()
    {
        Start(1, log: true);
        Assert.True(Jump());
        DieHeading(260, 280);
        float z = P.transform.position.z;
        // The nearest planet is chosen by z distance only and is recorded before the revive moves
        // anything.
        GameObject nearest = Planets.OrderBy(p => Mathf.Abs(p.transform.position.z - z)).First();

        Press("revive");
        Assert.Contains("[ads] rewarded video watched", Out.ToString());
        Host.Run(1f);
        Assert.Equal(GameState.GAME, State);
        Assert.Equal(PlayerState.SPINNING, P.m_state);
        Assert.False(UI.m_gameOverPanel.activeSelf);
        Assert.Same(nearest, M.m_currentPlanet);
        // The revived player spins at the planet's mid external radius, and that planet now
        // carries an obstacle.
        Assert.Equal(nearest.GetComponent<PlanetScript>().GetMidExternalRadius(), M.m_spinRadius, 3);
        Assert.NotNull(nearest.GetComponent<PlanetScript>().m_obstacle);
        Assert.True(P.m_currModel.activeSelf);

        DieHeading(260, 280);
        // After the second death, the revive button stays hidden, so a run allows only one revive.
        Assert.False(UI.m_ReviveButton.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Coins_VideoPaysHundredAndSavesThem()
    {
        Start(1, () => SecurePlayerPrefs.SetInt("CurrentMoney", 30));
        DieHeading(260, 280);
        Press("coins");
        // The 30 saved coins plus the video's 100 make 130, which is shown and saved.
        Assert.Equal(130, GameInstance.TotalMoney);
        Assert.Equal("130", PermanentUI.Instance.m_currentMoneyText.text);
        Assert.Equal(130, SavedInt("CurrentMoney"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Challenge_ShownAfterSecondGameCompletedPaidAndNextLoaded()
    {
        // The next challenge is saved as id 1. Two games must end before its panel appears, and
        // the check inside the loop keeps it hidden until then.
        Start(1, () => SecurePlayerPrefs.SetInt("ChallengeToComplete", 1));
        ChallengeManager challenges = GameManager.Instance.GetComponent<ChallengeManager>();
        for (int game = 1; game <= 2; game++)
        {
            Assert.False(UI.ChallengePanel.activeSelf);
            DieHeading(260, 280);
            Tap();
            Host.Run(0.5f);
        }
        Assert.True(UI.ChallengePanel.activeSelf);
        Assert.Equal("PLANET HOPPER", challenges.ChallengeTitle.text);
        Assert.Equal("Pass through 5 planets in a game", challenges.ChallengeText.text);
        Press("challenge-close");
        Assert.False(UI.ChallengePanel.activeSelf);

        for (int i = 0; GameInstance.planets < 5 && i < 8; i++)
            Assert.True(Jump());
        int coins = GameInstance.TotalMoney;
        DieHeading(260, 280);
        // Completing the challenge adds 75 coins at this death.
        Assert.Equal(coins + 75, GameInstance.TotalMoney);
        Assert.True(UI.ChallengePanel.activeSelf);
        Assert.Equal("Challenge Completed!", challenges.ChallengeTitle.text);
        Assert.Equal(2, SavedInt("ChallengeToComplete"));
        Assert.Equal(2, challenges.currentChallenge.id);
        // After 3.1 s, the panel shows the title of challenge id 2 in place of the completion
        // message.
        Host.Run(3.1f);
        Assert.Equal("COMBO", challenges.ChallengeTitle.text);
        Assert.Empty(Host.exceptions);

        // The last one, a session of 200 points: done, and none follows.
        Start(1, () => SecurePlayerPrefs.SetInt("ChallengeToComplete", 3));
        challenges = GameManager.Instance.GetComponent<ChallengeManager>();
        for (int game = 1; game <= 2; game++)
        {
            DieHeading(260, 280);
            Tap();
            Host.Run(0.5f);
        }
        Assert.Equal("MARATHON", challenges.ChallengeTitle.text);
        Press("challenge-close");
        // The session total is set directly to 200 to reach the target without playing for it.
        GameInstance.TotalScoreThisSession = 200;
        DieHeading(260, 280);
        Host.Run(3.1f);
        Assert.Null(challenges.currentChallenge);
        // The saved counter moves past the last challenge to 4, and currentChallenge becomes null.
        Assert.Equal(4, SavedInt("ChallengeToComplete"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Tutorial_AimHandLineComboLabelAndSlides()
    {
        Start(1);
        TutoManager tuto = TutoManager.Instance;
        LineDrawer line = tuto.m_lineDrawer.GetComponent<LineDrawer>();
        var slides = UI.TutorialPanel.GetComponent<TutoPanelScript>().TutoImages;
        GameObject close = S.Buttons["tuto-close"].button;

        // Slides: Next, Next, then "Let's go !" closes; X comes after 2 s on a first view.
        Assert.True(slides[0].activeSelf && !slides[1].activeSelf);
        // On a first view, both the X and the Next button start hidden. The second after launch
        // lets Next appear before it is pressed.
        Assert.False(close.activeSelf);
        Assert.False(S.Buttons["tuto-next"].button.activeSelf);
        Host.Run(1f);
        Press("tuto-next");
        Assert.True(slides[1].activeSelf && !slides[0].activeSelf);
        Host.Run(1f);
        Assert.True(close.activeSelf);
        Press("tuto-next");
        Assert.True(slides[2].activeSelf);
        Assert.Equal("Let's go !", UI.TutorialPanel.GetComponent<TutoPanelScript>().MultiPurposeButton.text);
        Host.Run(1f);
        Press("tuto-next");
        Assert.False(UI.TutorialPanel.activeSelf);

        // The aim: the line and the hand while it lands, the line alone while it misses.
        Assert.True(Until(() => !GameInstance.WillDieOnThisJump));
        // 0.05 s after the aim starts landing, the line is shown, and the hand must fade fully in
        // within half a second.
        Host.Run(0.05f);
        Assert.True(line.gameObject.activeSelf);
        Assert.True(Until(() => tuto.m_hand.color.a == 1f, 0.5f));
        Assert.True(Until(() => GameInstance.WillDieOnThisJump));
        // One frame after the aim turns to a miss, the line is still shown and the hand must fade
        // to zero.
        Host.Frame();
        Assert.True(line.gameObject.activeSelf);
        Assert.True(Until(() => tuto.m_hand.color.a == 0f, 0.5f));

        // Two quick hops: combo +1.
        Assert.True(Jump());
        // The combo label stays hidden after one landing and reads "+1" after the second quick
        // landing.
        Assert.False(tuto.m_comboTxt.gameObject.activeSelf);
        Assert.True(Jump());
        Assert.True(tuto.m_comboTxt.gameObject.activeSelf);
        Assert.Equal("+1", tuto.m_comboTxt.text);

        // The next world has no hand.
        DieHeading(260, 280);
        Tap();
        // The test waits until the menu world's aim lands, so the hand would have reason to
        // appear. It must still be fully transparent.
        Assert.True(Until(() => State == GameState.MENU && !GameInstance.WillDieOnThisJump));
        Host.Run(0.3f);
        Assert.False(GameInstance.WillDieOnThisJump);
        Assert.Equal(0f, tuto.m_hand.color.a);

        // A later session shows the X at once.
        Restart(1);
        // After a restart on the same saved data, the X is visible at once, without the two-second
        // wait.
        Assert.True(S.Buttons["tuto-close"].button.activeSelf);
        Press("tuto-close");
        Assert.False(UI.TutorialPanel.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Store_IndicatorBrowseBuyAndChooseChangesModel()
    {
        Start(1, () => SecurePlayerPrefs.SetInt("CurrentMoney", 150));
        Text money = PermanentUI.Instance.m_currentMoneyText;
        // 150 coins are enough for the indicator to show that a new skin can be unlocked. The
        // model starts as the astronaut.
        Assert.True(MenuUI.Instance.Indicator_CanUnlockNewPlayer.activeSelf);
        Assert.Equal("Skin-Astronaut(Clone)", P.m_currModel.name);

        Press("store");
        Assert.True(UI.PlayerCollection.activeSelf);
        // The start button is hidden while the store is open.
        Assert.False(S.Buttons["start"].button.activeSelf);
        Text name = SelectionScript.Instance.m_skinNameText;
        // Browse returns the skin name, and the money text changes to "price / coins" while
        // browsing. Comet costs 100 and Golden 300.
        Assert.Equal("Comet", Browse("next", "100 / 150"));
        Assert.Equal("Golden", Browse("next", "300 / 150"));
        Assert.Equal("Comet", Browse("previous", "100 / 150"));
        Press("choose");
        Host.Run(0.1f);
        // Choosing Comet spends 100 of the 150 coins, swaps the model and closes the store.
        Assert.Equal(50, GameInstance.TotalMoney);
        Assert.Equal("50", money.text);
        Assert.Equal("Skin-Comet(Clone)", P.m_currModel.name);
        Assert.False(UI.PlayerCollection.activeSelf);
        Assert.Empty(Host.exceptions);

        Restart(1);
        // The unlock survives a restart. With 50 coins left, the indicator stays off.
        Assert.True(StoreManager.Instance.m_skins[1].m_unlocked);
        Assert.Equal(50, GameInstance.TotalMoney);
        Assert.False(MenuUI.Instance.Indicator_CanUnlockNewPlayer.activeSelf);

        // This local function captures money and name from the enclosing test. C# allows it to be
        // called above this declaration.
        string Browse(string command, string price)
        {
            Press(command);
            Assert.Equal(price, money.text);
            return name.text;
        }
    }

    [Fact]
    public void Options_ToggleAndSoundOnOff()
    {
        Start(1);
        GameObject panel = MenuUI.Instance.OptionsMenu;
        Image sound = panel.GetComponent<OptionsPanelScript>().m_soundImage;
        Assert.False(panel.activeSelf);
        Press("options");
        Assert.True(panel.activeSelf);
        Assert.Equal("sound-on", sound.sprite.name);
        Press("sound");
        Assert.False(GameInstance.SoundOn);
        // AudioListener.pause follows the sound toggle, and the options sprite switches between
        // sound-on and sound-off.
        Assert.True(AudioListener.pause);
        Assert.Equal("sound-off", sound.sprite.name);
        Press("sound");
        Assert.True(GameInstance.SoundOn);
        Assert.False(AudioListener.pause);
        Assert.Equal("sound-on", sound.sprite.name);
        Press("options");
        Assert.False(panel.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Social_RateLikeRankMoreAndShareTheScreenshot()
    {
        Start(1, log: true);
        Press("share");
        // No screenshot exists before any death, so sharing only logs that fact.
        Assert.Contains("[share] no screenshot to share", Out.ToString());
        Press("options");
        Press("rate");
        Host.Run(2.5f);
        // The outcome depends on the network of the machine running the tests, so both branches
        // are accepted.
        if (NetworkInterface.GetIsNetworkAvailable())
        {
            Assert.Contains("[open url] " + UI.GooglePlayLink, Out.ToString());
            Assert.True(SecurePlayerPrefs.GetBool("AlreadyRated"));
        }
        else
            Assert.Equal("you need to be connected to the internet to use this function", UI.WarningText.text);
        Press("like");
        Assert.Contains("[open url] https://www.facebook.com/callazo", Out.ToString());
        Press("rank");
        Assert.True(UI.m_LeaderBoard.activeSelf);
        Assert.Contains("[social] show leaderboards", Out.ToString());
        // Rank toggles the leaderboard, so this second press closes it before More is pressed.
        Press("rank");
        Press("more");
        Assert.Contains("[open url] http://u3d.as/9cs", Out.ToString());

        // A predicted death takes the screenshot that the share button shares.
        Press("options");
        Assert.True(Jump());
        DieHeading(260, 280);
        Press("share");
        // The screenshot size matches the 800 x 1280 screen that Reset set.
        Assert.Contains("[share] screenshot 800x1280 shared", Out.ToString());
        Assert.Empty(Host.exceptions);
    }

    public class Record
    {
        public string Name;
        public int Points;
    }

    [Fact]
    public void SavedData_SecureDataManagerAndSaveDataSurviveRestart()
    {
        Start(1);
        // Get on an empty key returns a Record whose Name is null, not a null Record.
        Assert.Null(new SecureDataManager<Record>("Record").Get().Name);
        new SecureDataManager<Record>("Record").Save(new Record { Name = "orbit", Points = 7 });
        SaveData save = ScriptableObject.CreateInstance<SaveData>();
        save.SetAlreadyRatedTrue();
        save.SetVersion();
        // The raw string stored under "Record" must not contain the plain name.
        Assert.DoesNotContain("orbit", PlayerPrefs.GetString("Record"));

        Restart(1);
        Record record = new SecureDataManager<Record>("Record").Get();
        Assert.Equal("orbit", record.Name);
        Assert.Equal(7, record.Points);
        Assert.True(SecurePlayerPrefs.GetBool("AlreadyRated"));
        Assert.Equal(Application.version, SecurePlayerPrefs.GetString("AppVersion"));
        save.DeleteRatedHistory();
        Assert.False(SecurePlayerPrefs.HasKey("AlreadyRated"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TestScenes_AnimJumpsThenDiesAndRotationTurnsTheShortWay()
    {
        // Fresh is used rather than Start, so no game scene is built, and TestScenes builds its
        // own objects.
        Fresh(1);
        TestAnim anim = TestScenes.BuildAnim();
        Animator animator = anim.m_currModel.GetComponent<PlayerModelScript>().m_model.GetComponent<Animator>();
        Host.Run(0.5f);
        Assert.Null(animator.playing);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        // A 2 s jump (the clip is 2.7 s long), then the death of the same index, 3 times faster.
        Assert.Matches("^jump [12] part 1$", animator.playing);
        // 1.35 is the 2.7 s clip played over a 2 s jump. The death at 4.05 is 1.35 times 3.
        Assert.Equal(1.35f, animator.speed, 3);
        string index = animator.playing.Split(' ')[1];
        // At 1.9 s the jump is still playing. By 2.1 s the death clip has started, with the same
        // index taken from the jump clip's name.
        Host.Run(1.9f);
        Assert.StartsWith("jump", animator.playing);
        Host.Run(0.2f);
        Assert.Equal("death " + index, animator.playing);
        Assert.Equal(4.05f, animator.speed, 3);

        Fresh(1);
        TestRotation rotation = TestScenes.BuildRotation();
        // From 0 to 135 the short way is up: 45 degrees a second.
        Host.Run(1f);
        Assert.Equal(1f, rotation.m_sens);
        // At 45 degrees a second, one second from 0 gives 45. Pressing S sets the direction to 0,
        // and the angle holds.
        Assert.Equal(45f, rotation.m_currentAngle, 0);
        Host.PressKey(KeyCode.S);
        Host.Frame();
        Assert.Equal(0f, rotation.m_sens);
        Assert.Equal(45f, rotation.m_currentAngle, 0);
        // Q recomputes the way; at the target it stays within a frame's turn of it.
        Host.PressKey(KeyCode.Q);
        Host.Frame();
        Assert.Equal(1f, rotation.m_sens);
        Host.Run(3f);
        // Three more seconds at 45 degrees a second would reach 180, but the angle stays within a
        // degree of the 135 target.
        Assert.InRange(rotation.m_currentAngle, 134f, 136f);
        Assert.Empty(Host.exceptions);
    }
}

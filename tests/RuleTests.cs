// The rules that the jobs rest on, related cases grouped, through the game where possible.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SecPlayerPrefs;
using SYRINIA.Tools;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks game rules through the running game wherever it can. Most tests call Start, sometimes
/// with a callback that writes saved values first. They then drive frames with Host.Run, Jump,
/// DieHeading, Tap or Press, read the resulting state and require Host.exceptions to be empty. The
/// angle test calls MathManager directly without starting a game. The popup tests share
/// PopupAtFirstGameOver, which replays one game over from given saved counts.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void MathManager_AngleRules()
    {
        // NormalizeAngle maps into [0, 360): -30 gives 330, 725 = 2 × 360 + 5 gives 5, and 360
        // wraps to 0.
        Assert.Equal(330f, MathManager.NormalizeAngle(-30f));
        Assert.Equal(5f, MathManager.NormalizeAngle(725f));
        Assert.Equal(0f, MathManager.NormalizeAngle(360f));
        // The short way: +1 increasing, -1 decreasing, -1 on a tie.
        Assert.Equal(1f, MathManager.ClosestSens(350f, 10f));
        // From 10 to 350 the short way is 20 degrees downward, so the result is -1, not +1.
        Assert.Equal(-1f, MathManager.ClosestSens(10f, 350f));
        Assert.Equal(1f, MathManager.ClosestSens(-90f, 0f));
        Assert.Equal(-1f, MathManager.ClosestSens(0f, 180f));
        // DiffAngle is the unsigned short difference: 350 to 10 is 20, not 340.
        Assert.Equal(20f, MathManager.DiffAngle(350f, 10f));
        // -10 counts as 350, so the difference is again 20.
        Assert.Equal(20f, MathManager.DiffAngle(10f, -10f));
        // 180 is the largest difference DiffAngle can return.
        Assert.Equal(180f, MathManager.DiffAngle(0f, 180f));
        // Headings in the xz plane, y ignored.
        Assert.Equal(45f, MathManager.AngleBetweenPoints(Vector3.zero, new Vector3(1, 5, 1)), 3);
        // (-1, 0, 1) gives 135, so headings are measured from +x toward +z.
        Assert.Equal(135f, MathManager.AngleBetweenPoints(Vector3.zero, new Vector3(-1, 0, 1)), 3);
        // The result here is -45, not 315, so AngleBetweenPoints does not normalize like
        // NormalizeAngle.
        Assert.Equal(-45f, MathManager.AngleBetweenPoints(Vector3.zero, new Vector3(1, 0, -1)), 3);
        Assert.Equal(90f, MathManager.AngleBetweenPoints(new Vector3(2, 0, 2), new Vector3(2, 0, 3)));
        // Straight toward -z gives 270 rather than -90, unlike the diagonal case just above.
        Assert.Equal(270f, MathManager.AngleBetweenPoints(new Vector3(2, 0, 2), new Vector3(2, 0, 1)));
        // Two identical points also give 270.
        Assert.Equal(270f, MathManager.AngleBetweenPoints(Vector3.one, Vector3.one));
    }

    [Fact]
    public void ColorManager_ConvertIndexClampsAndDefaultsTo72()
    {
        // Built and awake: the palette is not read before the first frame.
        Start(1, run: 0f);
        ColorManager colors = ColorManager.Instance;
        // Before the first frame the palette size is 0, yet ConvertIndex already scales by 72: 0.5
        // × 72 = 36.
        Assert.Equal(0, colors.m_paletteSize);
        Assert.Equal(36, colors.ConvertIndex(0.5f));
        Assert.Equal(72, colors.ConvertIndex(1f));
        Host.Run(0.5f);
        Assert.Equal(72, colors.m_paletteSize);
        // Negative input clamps to 0.
        Assert.Equal(0, colors.ConvertIndex(-0.3f));
        // 0.999 × 72 = 71.93 truncates to 71 instead of rounding to 72.
        Assert.Equal(71, colors.ConvertIndex(0.999f));
        // Input above 1 clamps to 72, the palette size itself.
        Assert.Equal(72, colors.ConvertIndex(1.7f));
        // Index == size is a hue the picker takes: the first one again.
        ColorPicker picker = colors.GetComponent<ColorPicker>();
        Assert.Equal(picker.GetNextColor(0, 3), picker.GetNextColor(colors.ConvertIndex(1f), 3));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void GameManager_StartingSpeedClampedGrowsPerPlanetUpToLimit()
    {
        Start(1, () => SettingsTool.UpdateInitialSpeed(0.3f));
        // A saved speed of 0.3 is raised to 0.6, and 2 is lowered to 1.2.
        Assert.Equal(0.6f, M.m_speedCoeff, 4);
        Start(1, () => SettingsTool.UpdateInitialSpeed(2f));
        Assert.Equal(1.2f, M.m_speedCoeff, 4);

        Start(1);
        Assert.Equal(1f, M.m_speedCoeff, 4);
        Assert.True(Jump());
        int created = PlanetManager.Instance.m_planetNumber - 5;
        Assert.True(created > 0);
        // Each planet beyond the first five adds 0.01; for example, three created planets give
        // 1.03.
        Assert.Equal(1f + 0.01f * created, M.m_speedCoeff, 4);
        // A long game: a hundred planets on.
        PlanetManager.Instance.m_planetNumber += 100;
        Assert.True(Jump());
        Assert.Equal(GameManager.Instance.SpeedLimit, M.m_speedCoeff, 4);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void GameManager_CoinsAddToSavedOnesWithEarnedLabel()
    {
        Start(2, () => SecurePlayerPrefs.SetInt("CurrentMoney", 3));
        BonusScript bonus = PlanetManager.Instance.m_bonusList[0].GetComponent<BonusScript>();
        bonus.m_points = 15;
        // Moving the bonus onto the player collects it on the next frame.
        bonus.transform.position = P.transform.position;
        Host.Run(0.1f);
        Assert.Equal(15, GameInstance.Score);
        // The bonus gives 15 points but one coin, so the 3 saved coins become 4.
        Assert.Equal(4, GameInstance.TotalMoney);
        Assert.Equal("+1", GameUI.Instance.m_earnedMoneyText.text);
        Assert.Equal("4", PermanentUI.Instance.m_currentMoneyText.text);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PlanetScript_PointsOfFirstOrbitHoldingPlayerAndClosestOrbit()
    {
        Start(1);
        PlanetScript planet = PlanetManager.Instance.m_planets[3].GetComponent<PlanetScript>();
        planet.transform.position = new Vector3(0, 0, 100);
        planet.m_orbitsData = new List<OrbitData>
        {
            new OrbitData { m_internalRadius = 0.5f, m_middleRadius = 1f, m_externalRadius = 1.5f, m_points = 3 },
            new OrbitData { m_internalRadius = 1.5f, m_middleRadius = 2f, m_externalRadius = 2.5f, m_points = 2 },
            new OrbitData { m_internalRadius = 2.5f, m_middleRadius = 3f, m_externalRadius = 3.5f, m_points = 5 },
        };
        // Distances are measured from the planet's centre, whichever axis is used.
        int Points(float d) { P.transform.position = planet.transform.position + new Vector3(d, 0, 0); return planet.GetPoints(); }
        int Closest(float d) { P.transform.position = planet.transform.position + new Vector3(0, 0, -d); return planet.m_orbitsData.IndexOf(planet.GetClosestOrbit()); }

        Assert.Equal(3, Points(0.2f));
        // 1.5 is both the outer edge of orbit 0 and the inner edge of orbit 1; the first orbit
        // wins.
        Assert.Equal(3, Points(1.5f));
        Assert.Equal(2, Points(1.75f));
        Assert.Equal(5, Points(3.5f));
        // Outside every orbit the planet still gives 1 point.
        Assert.Equal(1, Points(4f));
        Assert.Equal(0, Closest(0f));
        // On the shared boundary the closest orbit is also the earlier one.
        Assert.Equal(0, Closest(1.5f));
        Assert.Equal(1, Closest(1.75f));
        // Far away, the outermost orbit is the closest.
        Assert.Equal(2, Closest(50f));
    }

    [Fact]
    public void PlanetManager_RemovesPassedPlanetsButTheOneJustBehind()
    {
        Start(1);
        Assert.True(Jump());
        int index = Planets.IndexOf(M.m_currentPlanet);
        Assert.True(index >= 1);
        List<GameObject> before = Planets.Take(index + 1).ToList();
        // The next planet moved out of the way: the jump goes over it, two planets on.
        GameObject skipped = Planets[index + 1];
        // Shifting the next planet 40 units along x takes it off the jump path.
        skipped.transform.position += new Vector3(40, 0, 0);
        GameObject target = Planets[index + 2];
        Assert.True(Jump());

        Assert.Same(target, M.m_currentPlanet);
        // After landing, the skipped planet sits just behind the target at the head of the list.
        Assert.Equal(new[] { skipped, target }, Planets.Take(2));
        // Comparing to null is true for planets that have been destroyed.
        Assert.All(before, p => Assert.True(p == null));
        // Four planets remain ahead of the target.
        Assert.Equal(4, Planets.Count - 2);
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// Whether a popup comes with the first game over, after these saved counts.
    /// </summary>
    bool PopupAtFirstGameOver(int sessions, int games, string record)
    {
        // EventManager counts this session; this game counts only after its popup check.
        Start(1, () =>
        {
            // The running session is added at startup, so the stored value is one less.
            SecurePlayerPrefs.SetInt("TotalSessions", sessions - 1);
            SecurePlayerPrefs.SetInt("TotalGamesPlayed", games);
            SecurePlayerPrefs.SetString("LastTimeAPopupShown", record);
        }, log: true);
        DieHeading(260, 280);
        Assert.Empty(Host.exceptions);
        // A popup counts as shown when any of the popup objects is active.
        return UI.PopupPanel.GetComponent<PopupManager>().Popups.Any(p => p.activeSelf);
    }

    [Fact]
    public void PopupManager_ShowsAfterMoreThanTwoSessionsAnd25Games()
    {
        // 14 - 11 = 3 sessions and 55 - 30 = 25 games since the last popup, so one shows.
        Assert.True(PopupAtFirstGameOver(14, 55, "1_11_30"));
        // The first field goes from 1 to 2, followed by the current session and game counts.
        Assert.Equal("2_14_55", SecurePlayerPrefs.GetString("LastTimeAPopupShown"));
        // 13 - 11 = 2 sessions is not more than two.
        Assert.False(PopupAtFirstGameOver(13, 55, "1_11_30"));
        // 54 - 30 = 24 games is one short.
        Assert.False(PopupAtFirstGameOver(14, 54, "1_11_30"));
    }

    [Fact]
    public void PopupManager_BrokenRecordIsLoggedNotFatal()
    {
        // Not of the form a_b_c: no counts read, so nothing since the last popup.
        Assert.True(PopupAtFirstGameOver(3, 25, "12"));
        Assert.DoesNotContain("exception in popup time parsing", Out.ToString());
        // Past a 16-bit count: logged, and the counts stay as read before it.
        Assert.True(PopupAtFirstGameOver(3, 25, "1_40000_30"));
        Assert.Contains("exception in popup time parsing :1_40000_30", Out.ToString());
    }

    [Fact]
    public void ChallengeManager_FirstThreeAtOnceLaterOnesOnALaterDay()
    {
        ChallengeState StateOf(int id, DateTime completed)
        {
            Start(1, () =>
            {
                SecurePlayerPrefs.SetInt("ChallengeToComplete", id);
                // The date is stored as eight digits: two each for year, month, day and hour.
                SecurePlayerPrefs.SetInt("ChallengeCompletionDate", int.Parse(completed.ToString("yyMMddHH", CultureInfo.InvariantCulture)));
            });
            Assert.Empty(Host.exceptions);
            ChallengeData challenge = GameManager.Instance.GetComponent<ChallengeManager>().currentChallenge;
            Assert.Equal(id, challenge.id);
            return challenge.state;
        }

        Assert.Equal(ChallengeState.Active, StateOf(2, DateTime.Now));
        // Challenge 3 does not become active on the day the previous one was completed.
        Assert.Equal(ChallengeState.Loaded, StateOf(3, DateTime.Now));
        Assert.Equal(ChallengeState.Active, StateOf(3, DateTime.Now.AddDays(-1)));
    }

    [Fact]
    public void GameUIManager_ComboChallengeJudgedOnThisGamesCombo()
    {
        // An old best combo of 10 does not complete "Do a x3 combo in a game" without a combo now.
        Start(1, () => { SecurePlayerPrefs.SetInt("ChallengeToComplete", 2); SecurePlayerPrefs.SetInt("BestCombo", 10); });
        for (int game = 1; game <= 3; game++)
        {
            DieHeading(260, 280);
            Tap();
            Host.Run(0.5f);
        }
        Assert.Equal(10, GameInstance.BestCombo);
        // No challenge reward was paid, so the balance stays at zero coins.
        Assert.Equal(0, GameInstance.TotalMoney);
        Assert.Equal(2, SavedInt("ChallengeToComplete"));
        Assert.Equal(ChallengeState.Shown, GameManager.Instance.GetComponent<ChallengeManager>().currentChallenge.state);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void GameUIManager_NextGameSpeedBoundsSaved()
    {
        // Fewer than 5 planets: 0.05 slower, not below 0.6.
        Start(1, () => SettingsTool.UpdateInitialSpeed(0.62f));
        DieHeading(260, 280);
        // 0.62 - 0.05 = 0.57 is raised to 0.6, both in the game and in the saved setting.
        Assert.Equal(0.6f, GameInstance.initialSpeedCoef, 4);
        Assert.Equal(0.6f, SettingsTool.GetInitialSpeedCoef(), 4);

        // More than 8: 0.05 faster, not above 1.3.
        Start(1, () => SettingsTool.UpdateInitialSpeed(1.28f));
        // The loop jumps until more than 8 planets are reached, giving up after 12 jumps.
        for (int i = 0; GameInstance.planets <= 8 && i < 12; i++)
            Assert.True(Jump());
        DieHeading(260, 280);
        // 1.28 + 0.05 = 1.33 is lowered to 1.3.
        Assert.Equal(1.3f, GameInstance.initialSpeedCoef, 4);
        Assert.Equal(1.3f, SettingsTool.GetInitialSpeedCoef(), 4);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void Store_RefusesSkinTheCoinsDoNotCover()
    {
        Start(1, () => SecurePlayerPrefs.SetInt("CurrentMoney", 60));
        Press("store");
        Press("next");
        Press("choose");
        // A refused purchase leaves both the in-game and the saved balance at 60.
        Assert.Equal(60, GameInstance.TotalMoney);
        Assert.Equal(60, SavedInt("CurrentMoney"));
        Assert.False(StoreManager.Instance.m_skins[1].m_unlocked);
        Assert.False(SecurePlayerPrefs.HasKey("SkinUnlocked_1"));
        Assert.Equal("Skin-Astronaut(Clone)", P.m_currModel.name);
        Assert.True(PermanentUI.Instance.m_currentlyWarning);
        // Until polls for up to one second while the money text fades below zero alpha.
        Assert.True(Until(() => PermanentUI.Instance.m_currentMoneyText.color.a < 0f, 1f));
        // The skin collection panel stays open after the refusal.
        Assert.True(UI.PlayerCollection.activeSelf);
        Assert.Empty(Host.exceptions);
    }
}

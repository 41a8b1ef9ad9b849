// The fixture: the scene that the start builds, driven as the start drives it (taps, waits and
// the scene's buttons), with fresh statics, saved data and seed for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using SecPlayerPrefs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly TextWriter s_console = Console.Out;
    protected GameScene S;
    protected StringWriter Out;
    string m_prefs;

    /// <summary>
    /// The game's static fields as their initializers set them, read before any test runs
    /// (TypeInitializer.Invoke does not run a class constructor twice on .NET).
    /// </summary>
    static readonly List<(FieldInfo, object)> s_statics = new List<(FieldInfo, object)>();

    static GameTest()
    {
        foreach (Type t in typeof(GameInstance).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters)
                continue;
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsLiteral)
                    s_statics.Add((f, f.GetValue(null)));
        }
    }

    protected static PlayerManager P => PlayerManager.Instance;
    protected static PlayerMoveScript M => P.GetComponent<PlayerMoveScript>();
    protected static List<GameObject> Planets => PlanetManager.Instance.m_planets;
    protected static GameState State => GameManager.Instance.m_state;
    protected static GameUIManager UI => GameUIManager.Instance;

    /// <summary>
    /// A new run of the program: no objects, the game's statics as loaded, saved data at m_prefs.
    /// </summary>
    protected void Reset(int seed)
    {
        Host.Reset();
        foreach ((FieldInfo field, object value) in s_statics)
            field.SetValue(null, value);
        Debug.unityLogger.logEnabled = Out != null;
        Application.platform = RuntimePlatform.Android;
        Screen.width = 800;
        Screen.height = 1280;
        PlayerPrefs.path = m_prefs;
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>
    /// A new run on new saved data; <paramref name="log"/> captures what is printed in Out.
    /// </summary>
    protected void Fresh(int seed, bool log = false)
    {
        Dispose();
        m_prefs = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N") + ".json");
        if (log)
        {
            Out = new StringWriter();
            Console.SetOut(Out);
        }
        Reset(seed);
    }

    /// <summary>
    /// Resets, writes the saved data that <paramref name="saved"/> sets, builds the scene and runs
    /// half a second, as the start does.
    /// </summary>
    protected GameScene Start(int seed, Action saved = null, bool log = false, float run = 0.5f)
    {
        Fresh(seed, log);
        if (saved != null)
        {
            saved();
            PlayerPrefs.Save();
        }
        S = GameScene.Build();
        Host.Run(run);
        return S;
    }

    /// <summary>
    /// Quits (the preferences are written) and starts again on the same saved data.
    /// </summary>
    protected void Restart(int seed)
    {
        Host.Quit();
        Reset(seed);
        S = GameScene.Build();
        Host.Run(0.5f);
    }

    public void Dispose()
    {
        Out = null;
        Console.SetOut(s_console);
        Debug.unityLogger.logEnabled = false;
        if (m_prefs != null)
            File.Delete(m_prefs);
    }

    protected static int SavedInt(string key) => SecurePlayerPrefs.GetInt(key, -1);

    #region Actions
    /// <summary>
    /// The full-screen tap, as the start's "tap".
    /// </summary>
    protected static void Tap() => InputManager.Instance.OnClick();

    /// <summary>
    /// A scene button, which must be on screen, then a tenth of a second.
    /// </summary>
    protected void Press(string command)
    {
        var button = S.Buttons[command];
        Assert.True(button.button.activeInHierarchy, command + " is not on screen");
        button.click();
        Host.Run(0.1f);
    }

    /// <summary>
    /// Frames until the condition holds; false after the cap.
    /// </summary>
    protected static bool Until(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds; t += Host.step)
        {
            if (condition())
                return true;
            Host.Frame();
        }
        return condition();
    }

    /// <summary>
    /// Taps once the player has been spinning with the condition true for a few frames (the tap
    /// reaches the player two frames later).
    /// </summary>
    protected static void TapWhen(Func<bool> condition)
    {
        int frames = 0;
        Assert.True(Until(() => (frames = P.m_state == PlayerState.SPINNING && condition() ? frames + 1 : 0) >= 4), "no moment to tap");
        Tap();
    }

    /// <summary>
    /// Taps when the aim lands, and not at the edge of a planet (the player turns on for two
    /// frames): the flight line passes half a unit inside a next planet's reach.
    /// </summary>
    protected static void Aim() => TapWhen(() => !GameInstance.WillDieOnThisJump && Margin() > 0.5f);

    static float Margin()
    {
        Vector3 x = P.transform.position, r = (x - M.m_currentPlanet.transform.position).normalized;
        return Planets.Skip(Planets.IndexOf(M.m_currentPlanet) + 1).Take(M.m_maxPlanetDest).Max(p =>
        {
            Vector3 d = p.transform.position - x;
            return p.GetComponent<PlanetScript>().GetBiggestRadius() + M.m_extensionDistance - Mathf.Abs(d.x * r.x + d.z * r.z);
        });
    }

    /// <summary>
    /// Aims, flies, and reports whether the player landed; the landing's score is counted.
    /// </summary>
    protected static bool Jump()
    {
        Aim();
        Assert.True(Until(() => P.m_state == PlayerState.MOVING, 1f));
        Until(() => P.m_state != PlayerState.MOVING);
        Host.Run(0.1f);
        return P.m_state == PlayerState.SPINNING;
    }

    /// <summary>
    /// The heading in degrees, 90 = forward (+z), as the player flies.
    /// </summary>
    protected static float Heading => (360f - P.transform.eulerAngles.y) % 360f;

    /// <summary>
    /// Taps when the heading lies in [from, to], then waits for the game-over screen.
    /// </summary>
    protected static void DieHeading(float from, float to)
    {
        TapWhen(() => Heading >= from && Heading <= to);
        Assert.True(Until(() => P.m_state == PlayerState.DEAD, 5f), "still alive");
        Assert.True(Until(() => UI.m_gameOverPanel.activeSelf, 2f), "no game-over screen");
    }
    #endregion
}

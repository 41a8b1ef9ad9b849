// The start: a console host that does the engine's part for the game's scripts. It builds a
// scene, runs frames at a fixed step and reads one command a line from standard input; after
// each command it prints one status line.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Commands go to Run, and after each one the chosen scene's status function prints a line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed at start, for an unknown flag, and for a command that is not understood.
    /// </summary>
    const string Usage =
        "usage: Example [--seed N] [--scene game|anim|rotation] [--prefs FILE]\n" +
        "game:  tap | wait SECONDS | look | quit | a button: start store next previous choose close options\n" +
        "       sound rate like rank more revive coins share challenge-close tuto-next tuto-close\n" +
        "       popup-rate popup-like popup-share popup-rank\n" +
        "anim, rotation: key Space|Q|S | wait SECONDS | quit";

    /// <summary>
    /// Each command is followed by this much game time, so that its effect shows.
    /// </summary>
    const float Settle = 0.1f;

    /// <summary>
    /// Returns 2 for a bad argument and 0 once input ends or quit is read.
    /// </summary>
    public static int Main(string[] args)
    {
        string sceneName = "game";
        // Reads flags in pairs, for example --seed 5 --scene anim takes i = 0 and i = 2; a last
        // word with no value after it is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            else if (args[i] == "--scene")
                sceneName = args[i + 1];
            else if (args[i] == "--prefs")
                PlayerPrefs.path = args[i + 1];
            else
            {
                Console.WriteLine(Usage);
                return 2;
            }
        }
        // The game runs as on a phone.
        Application.platform = RuntimePlatform.Android;

        // Stays null for the two test scenes, and Run then refuses tap, look and the buttons.
        GameScene game = null;
        Func<string> status;
        // Any scene name other than anim or rotation builds the game.
        if (sceneName == "anim")
        {
            TestAnim anim = TestScenes.BuildAnim();
            status = () => TestScenes.AnimStatus(anim);
        }
        else if (sceneName == "rotation")
        {
            TestRotation rotation = TestScenes.BuildRotation();
            status = () => TestScenes.RotationStatus(rotation);
        }
        else
        {
            game = GameScene.Build();
            status = Status;
        }
        Console.WriteLine(Usage);
        // Half a second of game time passes before the first status line.
        Host.Run(0.5f);
        Console.WriteLine(status());

        string line;
        // End of input stops the loop as quit does.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries lets words be split by several spaces.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            // A failed command is reported without ending the session, and the status line still
            // follows.
            try
            {
                Run(game, words);
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e.Message);
            }
            Console.WriteLine(status());
        }
        Host.Quit();
        return 0;
    }

    static void Run(GameScene game, string[] words)
    {
        string command = words[0];
        // A wait with no number falls through to the usage text. InvariantCulture makes 0.5 read
        // with a dot whatever the locale.
        if (command == "wait" && words.Length > 1)
        {
            Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (command == "key" && words.Length > 1)
            Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
        else if (game != null && command == "tap")
            InputManager.Instance.OnClick();
        else if (game != null && command == "look")
        {
            // Returns before Settle, so looking lets no game time pass.
            Console.Write(Look(game.Canvas, ""));
            return;
        }
        else if (game != null && game.Buttons.TryGetValue(command, out var button))
        {
            // Only a button on screen can be pressed.
            if (!button.button.activeInHierarchy)
            {
                Console.WriteLine("(" + command + " is not on screen)");
                return;
            }
            // Runs the stored action directly rather than going through the Button component.
            button.click();
        }
        else
        {
            Console.WriteLine(Usage);
            return;
        }
        // Reached only by a key, tap or button command.
        Host.Run(Settle);
    }

    /// <summary>
    /// The renderer's stand-in: the active panels, texts and buttons under the canvas.
    /// </summary>
    static string Look(GameObject node, string indent)
    {
        StringBuilder sb = new StringBuilder();
        // Only direct children are visited here; an inactive child is skipped with all that lies
        // under it.
        foreach (Transform child in node.transform)
        {
            GameObject g = child.gameObject;
            if (!g.activeInHierarchy)
                continue;
            bool button = g.GetComponent<Button>() != null;
            // A button's text is read from its first child, the Label that GameScene.Button adds.
            Text text = button ? g.transform.GetChild(0).GetComponent<Text>() : g.GetComponent<Text>();
            string line = text == null ? g.name : g.name + ": " + text.text.Replace(Environment.NewLine, " ");
            // Buttons print in brackets and are not descended into; a menu thus shows
            // "[Button-Start: TAP TO START]" indented under Panel-Menu.
            sb.Append(indent).Append(button ? "[" + line + "]" : line).Append('\n');
            if (!button)
                sb.Append(Look(g, indent + "  "));
        }
        return sb.ToString();
    }

    public static string Status()
    {
        PlayerManager player = PlayerManager.Instance;
        // A missing manager or player prints "-", and a missing player's combo prints 0.
        string state = GameManager.Instance ? GameManager.Instance.m_state.ToString() : "-";
        return string.Format("[{0}] player={1} score={2} best={3} coins={4} combo={5} planets={6} aim={7}",
            state,
            player ? player.m_state.ToString() : "-",
            GameInstance.Score,
            GameInstance.BestScore,
            GameInstance.TotalMoney,
            player ? player.GetComponent<PlayerMoveScript>().m_currentCombo : 0,
            GameInstance.planets,
            GameInstance.WillDieOnThisJump ? "misses" : "lands");
    }
}

// The start: builds the first scene, runs frames with simulated time, and reads typed commands
// (see README.md). It does the engine's part and no more.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using com.brirorex.spear;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// Builds the scene once, then runs one typed command per line until input ends or
    /// Engine.QuitRequested is set.
    /// </summary>
    public static int Main(string[] args)
    {
        FirstScene scene = FirstScene.Build();
        Console.WriteLine("Scene built. Commands: press|hold|release <Action>, axis <Action> <value>, key <KeyCode>, wait <frames>, state, quit.");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces or tabs split words; blank lines and lines starting with # are
            // skipped, so a piped command file can carry remarks.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(scene, words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Only parse and lookup errors are caught: a bare "wait" throws
                // IndexOutOfRangeException, and an unknown action, key or command throws
                // ArgumentException. The line is echoed and reading goes on; other exceptions end
                // Main.
                Console.WriteLine($"? {line.Trim()}: {e.Message}");
            }
        }
        if (!Engine.QuitRequested) Engine.Quit();
        Console.WriteLine("Quit: PlayerPrefs saved to " + Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
        return 0;
    }

    static void Run(FirstScene scene, string[] words)
    {
        switch (words[0].ToLowerInvariant())
        {
            // The button is held through one Engine.Step call and released after it, so the game
            // sees a press then a release.
            case "press":
                FirstScene.Input.SetButton(ActionId(words[1]), true);
                Engine.Step();
                FirstScene.Input.SetButton(ActionId(words[1]), false);
                break;
            // Only the state changes; the game reads it on the next step, as from a later wait.
            case "hold":
                FirstScene.Input.SetButton(ActionId(words[1]), true);
                break;
            case "release":
                FirstScene.Input.SetButton(ActionId(words[1]), false);
                break;
            case "axis":
                FirstScene.Input.SetAxis(ActionId(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "key":
                // Case is ignored, so escape and Escape give the same KeyCode; the key goes to the
                // global Input, not FirstScene.Input.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Input.SetKey(key, true);
                Engine.Step();
                Input.SetKey(key, false);
                break;
            case "wait":
                Engine.Step(int.Parse(words[1], CultureInfo.InvariantCulture));
                PrintState(scene);
                break;
            case "state":
                PrintState(scene);
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    /// <summary>
    /// Returns the value of the public static field of that name on RewiredConsts.Action, matched
    /// without regard to case.
    /// </summary>
    static int ActionId(string name)
    {
        FieldInfo field = typeof(RewiredConsts.Action).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        if (field == null) throw new ArgumentException("no action " + name);
        return (int)field.GetValue(null);
    }

    static string Name(GameObject go) => go == null ? "none" : go.name;

    /// <summary>
    /// Reads private fields through Inspector.Get; the player's state is the method name of the
    /// last delegate in doAction's invocation list.
    /// </summary>
    static void PrintState(FirstScene scene)
    {
        var ui = scene.UIManager;
        GameObject screen = ui.Get<GameObject>("m_currentScreen");
        CanvasGroup group = screen != null ? screen.GetComponent<CanvasGroup>() : null;
        Delegate action = scene.Player.Get<Delegate>("doAction");
        Vector3 p = scene.Player.transform.position;
        Console.WriteLine($"frame {Time.frameCount}  time {Time.time:F2}s  timeScale {Time.timeScale}");
        // The 0.## format prints an alpha of 1 as 1 and 0.456 as 0.46; with no current EventSystem
        // the selection prints as none.
        Console.WriteLine($"  screen {Name(screen)}{(group != null ? $" (alpha {group.alpha:0.##})" : "")}  selected {Name(EventSystem.current?.currentSelectedGameObject)}  paused {scene.GameManager.isInPause}");
        Console.WriteLine($"  player ({p.x:F2}, {p.y:F2})  state {action?.GetInvocationList().Last().Method.Name ?? "none"}");
        // Only playing instances are listed, each as its path, a paused mark and each parameter as
        // name=value.
        string sounds = string.Join(", ", StudioHost.Instances.Where(i => i.IsPlaying).Select(i =>
            i.Path + (i.IsPaused ? " (paused)" : "") + string.Concat(i.Parameters.Select(kv => $" {kv.Key}={kv.Value:0.##}"))));
        Console.WriteLine($"  sounds {(sounds.Length == 0 ? "none" : sounds)}");
        Console.WriteLine($"  prefs Language={PlayerPrefs.GetInt("Language")} Music={PlayerPrefs.GetFloat("Music"):0.##} Sound={PlayerPrefs.GetFloat("Sound"):0.##} ShakeScreen={PlayerPrefs.GetInt("ShakeScreen")} Joy={PlayerPrefs.GetInt("Joy")}");
    }
}

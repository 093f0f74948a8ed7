/*
 * Drives the game from standard input. Main points the persistent data path at GAME_DATA_DIR, or
 * at a folder under local application data, then loads the scene and runs the start-up frames
 * before printing the usage. Each later line goes to Execute, which turns the first word into a
 * touch, a swipe, a key, a reflective button click, a wait or a scene dump. Input commands also
 * advance 0.1 simulated seconds, so their effects show. The loop ends at end of input, on "quit",
 * or once the game asks to quit.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The Unity player's part: loads the scene, runs frames on simulated time and reads the player's input from stdin.
public static class Program
{
    private const string Usage = "commands: tap | swipe left|right|up|down | press | release | key escape | click Type.Method [N] | wait SECONDS | show | quit";

    public static void Main()
    {
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Application.persistentDataPath = string.IsNullOrEmpty(dataDir)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-climb")
            : dataDir;
        // Creates the save folder before anything writes there; an existing folder is left as it
        // is.
        Directory.CreateDirectory(Application.persistentDataPath);
        GameScene.Load();
        // Gives start-up code 5.5 simulated seconds of frames before the first prompt.
        EngineLoop.Run(5.5f);
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Handled here, before Execute, so Execute never sees "quit"; surrounding spaces are
            // ignored.
            if (line.Trim() == "quit")
            {
                break;
            }
            string output = Execute(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
            // Checked after every command, so a clicked handler that quits ends the loop at once.
            if (Application.QuitRequested)
            {
                break;
            }
        }
    }

    // One typed command; returns what it prints.
    public static string Execute(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so "  swipe
        // left " gives ["swipe", "left"].
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        float seconds;
        int number;
        switch (words[0])
        {
            case "tap":
                UICamera.Tap(GameScene.TouchTarget);
                break;
            case "press":
            case "release":
                UICamera.Press(GameScene.TouchTarget, words[0] == "press");
                break;
            // The when guards send a swipe with a missing, extra or unknown direction to default,
            // which returns the usage text.
            case "swipe" when words.Length == 2 && Swipes.Contains(words[1]):
                // Moves 200 units along one axis; "down" needs no test because the guard already
                // limited the word to the four directions.
                Vector2 delta = words[1] == "left" ? new Vector2(-200, 0) : words[1] == "right" ? new Vector2(200, 0)
                    : words[1] == "up" ? new Vector2(0, 200) : new Vector2(0, -200);
                UICamera.Swipe(GameScene.TouchTarget, delta);
                break;
            case "key" when words.Length == 2 && words[1] == "escape":
                Input.PressKey(KeyCode.Escape);
                break;
            // With no count, "1" is parsed, so "click T.M" means the first active T; a count that
            // does not parse falls through to usage.
            case "click" when words.Length >= 2 && int.TryParse(words.Length > 2 ? words[2] : "1", out number):
                return Click(words[1], number);
            // The invariant culture makes "0.5" parse whatever the machine's locale is; a wait
            // returns without the extra 0.1 seconds below.
            case "wait" when words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds):
                EngineLoop.Run(seconds);
                return "";
            case "show":
                return GameScene.Show();
            default:
                return Usage;
        }
        // Only tap, press, release, swipe and key reach here; they get 0.1 seconds of frames so
        // the touch is processed.
        EngineLoop.Run(0.1f);
        return "";
    }

    private static readonly string[] Swipes = { "left", "right", "up", "down" };

    // What an NGUI button does: calls the public handler on the scene's active object of that type.
    private static string Click(string target, int number)
    {
        // The last dot splits type from method, so "ViewManager.ShowGameView" looks up
        // ViewManager; a target with no dot, or starting with one, reports no such type.
        int dot = target.LastIndexOf('.');
        Type type = dot > 0 ? typeof(ViewManager).Assembly.GetType(target.Substring(0, dot)) : null;
        if (type == null)
        {
            return "no such type: " + target;
        }
        MonoBehaviour[] objects = GameScene.Active(type);
        // The count is 1-based: with two active objects, "click T.M 3" reports "no active T #3".
        if (objects.Length < number || number < 1)
        {
            return "no active " + type.Name + (number > 1 ? " #" + number : "");
        }
        // Only a public instance method with no parameters matches, so handlers that take
        // arguments are not found.
        MethodInfo method = type.GetMethod(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
        if (method == null)
        {
            return "no public handler " + target;
        }
        // NGUI sends no touch to a button whose collider is off
        Collider button = objects[number - 1].GetComponent<Collider>();
        if (button != null && !button.enabled)
        {
            return "the button of " + target + " is off";
        }
        method.Invoke(objects[number - 1], null);
        EngineLoop.Run(0.1f);
        return "";
    }
}

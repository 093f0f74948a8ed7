using System;
using System.Linq;
using UnityEngine;

// Starts the game as the host does and types the player's commands.
public static class Play
{
    // A new player's first start, or (fresh: false) a restart on the same kept state.
    public static void Start(bool fresh = true)
    {
        if (fresh)
        {
            Fresh.Start();
        }
        else
        {
            // Fresh.Start replaces the data folder, so the old one is put back and its prefs
            // reloaded.
            string dataDir = Application.persistentDataPath;
            Fresh.Start();
            Application.persistentDataPath = dataDir;
            PlayerPrefs.ReloadFromDisk();
        }
        GameScene.Load();
        // The load gets 5.5 seconds before the first command.
        EngineLoop.Run(5.5f);
    }

    public static string Do(params string[] commands)
    {
        // Each command's output becomes one line, in command order.
        return string.Join("\n", commands.Select(Program.Execute));
    }

    public static string Show()
    {
        return GameScene.Show();
    }

    private static PlayerController Player => PlayerController.Instance;

    /// <summary>
    /// Throws when the platform is not in the active list or is the last one.
    /// </summary>
    public static Platform After(Platform platform) => LevelBuilder.Instance.activePlatforms.Find(platform).Next.Value;

    // The swipe onto the target platform, or (toward: false) the other way.
    public static string Swipe(Platform target, bool toward = true) => (target.platformDirection == Enums.PlatformDirection.Left) == toward ? "swipe left" : "swipe right";

    public static bool Deadly(Platform p) => p is EmptyPlatform || p.platformType == Enums.PlatformType.MORTAL;

    // One platform up by the rules: crouch under an attacker, a double jump over an empty or mortal platform.
    public static void Climb()
    {
        Platform next = Player.GetNextPlatform();
        // Crouches only when an attacker has not yet come close; it waits half a second before the
        // jump.
        if (Player.currentPlatform is TimedPlatform timed && timed.isPartOfAttacker && !timed.isAttackerClose)
        {
            Do("swipe down", "wait 0.5");
        }
        // A deadly next platform is jumped over: two swipes, the second toward the platform after
        // it.
        Do(Deadly(next) ? new[] { Swipe(next), Swipe(After(next)), "wait 0.4" } : new[] { Swipe(next), "wait 0.4" });
    }

    // Climbs by the rules until `until` holds where the character stands; false if that never came.
    public static bool ClimbTo(Func<Platform, bool> until, int steps = 80)
    {
        for (int i = 0; i < steps && !until(Player.currentPlatform); i++)
        {
            Platform next = Player.GetNextPlatform();
            // Gives up when the character is eaten or falling, or when two deadly platforms
            // follow, which no double jump clears.
            if (Player.isPlayerEat || Player.isFalling || (Deadly(next) && Deadly(After(next))))
            {
                return false;
            }
            Climb();
        }
        return until(Player.currentPlatform);
    }

    // Jumps the wrong way (back onto the previous platform, which eats) and waits for the next screen.
    public static string Die()
    {
        Do(Swipe(Player.GetNextPlatform(), false), "wait 3");
        return Show();
    }
}

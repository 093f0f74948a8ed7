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
            string dataDir = Application.persistentDataPath;
            Fresh.Start();
            Application.persistentDataPath = dataDir;
            PlayerPrefs.ReloadFromDisk();
        }
        GameScene.Load();
        EngineLoop.Run(5.5f);
    }

    public static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(Program.Execute));
    }

    public static string Show()
    {
        return GameScene.Show();
    }
}

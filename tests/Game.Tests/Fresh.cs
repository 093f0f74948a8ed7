using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine with its own kept-state folder and no cached game singletons.
public static class Fresh
{
    public static void Start()
    {
        EngineLoop.Reset();
        foreach (Type type in new[] { typeof(CharactersConfig), typeof(CharacterSkinsConfig), typeof(InfoSettings), typeof(AchievementsManager) })
        {
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayerPrefs.ReloadFromDisk();
    }
}

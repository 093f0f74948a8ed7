/*
 * Checks the game's data layer end to end: SettingsManager loading settings, level settings and
 * scenarios; falling back when the JSON kept in PlayerPrefs cannot be read; CharactersConfig
 * merging a kept list with the shipped one by build number; and scenario objects dealing
 * platforms. Each test calls Fresh.Start first, so the prefs, the random seed and the singletons
 * begin empty. NewSettingsManager then builds the manager on a reset engine. Snapshot flattens the
 * manager's state to one string, so a save followed by a reload can be checked with a single
 * equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Resets the engine before adding the component, so SettingsManager.Instance is the component
    /// made here and not one left over from an earlier call.
    /// </summary>
    private static SettingsManager NewSettingsManager()
    {
        EngineLoop.Reset();
        new GameObject("SettingsManager").AddComponent<SettingsManager>();
        return SettingsManager.Instance;
    }

    private static string Snapshot(SettingsManager manager)
    {
        LevelData levelData = new LevelData();
        // Scenario entries are sorted inside each level, so their order in reloaded data cannot
        // change the string; the order of the levels themselves is kept.
        return manager.settings.ToJsonString() + levelData.ToJsonString()
            + string.Join(";", manager.levelSettings.Select(l => l.breakPointScore + ":" + string.Join(",", l.scenarioId.Select(s => s.scenarioId + "/" + s.probability + "/" + s.wakeUpProbability).OrderBy(s => s))));
    }

    [Fact]
    public void Settings_and_scenarios_load_save_and_read_back_equal()
    {
        Fresh.Start();
        SettingsManager manager = NewSettingsManager();
        Assert.Equal(5, manager.levelScenario.Count);
        // The shipped data gives five scenarios and three levels, with break points at scores 0,
        // 30 and 80.
        Assert.Equal(new[] { 0, 30, 80 }, manager.levelSettings.Select(l => l.breakPointScore));
        manager.settings.CameraDistance = 21.5f;
        manager.settings.probabilityMortalPart = 33;
        // The snapshot is taken after the edits, so the reload must bring back the changed values
        // rather than the shipped ones.
        string before = Snapshot(manager);
        manager.SaveSettings();

        // Rereads the prefs from the kept-state folder, so the comparison passes only if
        // SaveSettings wrote them out.
        PlayerPrefs.ReloadFromDisk();
        SettingsManager reloaded = NewSettingsManager();
        Assert.Equal(before, Snapshot(reloaded));
    }

    [Fact]
    public void Broken_stored_settings_fall_back_to_the_shipped_files()
    {
        Fresh.Start();
        // One value is unreadable JSON and the other has the wrong shape, an array where an object
        // is read. Both must leave the shipped counts and the default camera distance in place.
        PlayerPrefs.SetString("LevelData", "{broken");
        PlayerPrefs.SetString("Settings", "[1,2]");
        SettingsManager manager = NewSettingsManager();
        Assert.Equal(5, manager.levelScenario.Count);
        Assert.Equal(3, manager.levelSettings.Count);
        Assert.Equal(new Settings().CameraDistance, manager.CameraDistance);
    }

    [Fact]
    public void Characters_are_kept_in_prefs_and_a_newer_shipped_list_is_merged_by_build_number()
    {
        Fresh.Start();
        new GameObject("Skins").AddComponent<SkinsController>();
        CharactersConfig config = CharactersConfig.Instance;
        Assert.Equal(6, config.GetCharactersCount());
        Assert.Equal(1, config.GetAvailableCharactersCount());
        // The first start stores the current build number next to the character list.
        Assert.Equal(Version.BuildNumber, PlayerPrefs.GetInt("buildNumber"));

        // Edits the kept list three ways: one character made available, one removed, and an
        // unknown id added. The merge below decides which of these edits survive.
        CharactersConfig stored = PlayerPrefs.GetString("CharactersConfig").toObject<CharactersConfig>();
        stored.characters.Find(c => c.id == 1).state = CharacterAvailability.Available;
        stored.characters.RemoveAll(c => c.id == 5);
        stored.characters.Add("{\"Id\":99,\"Name\":\"x\",\"Sku\":\"s\",\"Path\":\"p\",\"State\":1}".toObject<CharacterConfig>());
        // Wipes state, then writes back only the edited list and an older build number, so the
        // next start sees a newer shipped list.
        Fresh.Start();
        PlayerPrefs.SetString("CharactersConfig", stored.ToJsonString());
        PlayerPrefs.SetInt("buildNumber", Version.BuildNumber - 1);

        new GameObject("Skins").AddComponent<SkinsController>();
        CharactersConfig merged = CharactersConfig.Instance;
        // After the merge, the availability from prefs is kept, the removed character returns from
        // the shipped list, and the id found only in prefs is dropped, leaving six.
        Assert.Equal(6, merged.GetCharactersCount());
        Assert.Equal(CharacterAvailability.Available, merged.characters.Find(c => c.id == 1).state);
        Assert.NotNull(merged.characters.Find(c => c.id == 5));
        Assert.Null(merged.characters.Find(c => c.id == 99));
    }

    /// <summary>
    /// Restarts the scenario and asks for platforms with indexes 0 to count-1 in turn. The index is
    /// checked against the scenario's own counter, as the error test below shows.
    /// </summary>
    private static List<ScenarioComponent> Run(Objects scenario, int count)
    {
        scenario.ResetScenario();
        return Enumerable.Range(0, count).Select(i => scenario.GetNextPlatform(i, null)).ToList();
    }

    [Fact]
    public void Each_scenario_kind_yields_platforms_and_crystals_by_its_rules()
    {
        Fresh.Start();
        SettingsManager manager = NewSettingsManager();
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        // Scenario 2 yields its eight platforms in this exact order and then reports that it has
        // ended.
        Objects builder = manager.levelScenario.First(s => s.levelScenarioID == 2).levelScenarioObjects;
        List<ScenarioComponent> built = Run(builder, 8);
        Assert.Equal("DEFAULT,TIMED,DEFAULT,Attacker,TIMED,EMPTY,DEFAULT,Switcher", string.Join(",", built.Select(c => c.PlatformType)));
        Assert.True(builder.IsScenarioEnd());

        List<ScenarioComponent> mortal = Run(manager.levelScenario.First(s => s.levelScenarioID == 3).levelScenarioObjects, 2);
        Assert.Equal("MORTAL,DEFAULT", string.Join(",", mortal.Select(c => c.PlatformType)));

        // The result depends on the random sequence that Fresh.Start seeds with 0. The DEFAULT
        // ends and the two crystals hold for that seed.
        Objects weighted = manager.levelScenario.First(s => s.levelScenarioID == 1).levelScenarioObjects;
        List<ScenarioComponent> weightedBuilt = Run(weighted, 10);
        Assert.Equal(Enums.PlatformType.DEFAULT, weightedBuilt[0].PlatformType);
        Assert.Equal(Enums.PlatformType.DEFAULT, weightedBuilt[9].PlatformType);
        Assert.True(weighted.IsScenarioEnd());
        Assert.Equal(2, weightedBuilt.Count(c => c.CoinsType != Enums.CoinsType.none));

        // with no scenario the platform manager deals the platforms, attackers among them
        PlatformManager.Instance.Init();
        // Fifty draws from the seeded sequence are taken, so that the asserted type shows up at
        // least once.
        List<Enums.PlatformType> dealt = Enumerable.Range(0, 50).Select(i => PlatformManager.Instance.GetNextPlatform()).ToList();
        Assert.Contains(Enums.PlatformType.Attacker, dealt);
    }

    [Fact]
    public void Bad_scenario_input_takes_the_codes_error_path()
    {
        Fresh.Start();
        SettingsManager manager = NewSettingsManager();
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        Objects mortal = manager.levelScenario.First(s => s.levelScenarioID == 3).levelScenarioObjects;
        mortal.ResetScenario();
        // Index 0 has been taken, so asking for 5 skips ahead and throws a plain Exception
        // carrying the message checked here.
        mortal.GetNextPlatform(0, null);
        Assert.Equal("_countOfPlatform is incorrect", Assert.Throws<Exception>(() => mortal.GetNextPlatform(5, null)).Message);

        // With no Platforms entry the list is null, and with an unknown name the type lookup
        // fails. Each case throws its own message.
        LevelBuilderScenario empty = new LevelBuilderScenario(new Hashtable { { "countOfPlatforms", 3 } });
        Assert.Equal("platformsList is null", Assert.Throws<Exception>(() => empty.GetNextPlatform(0, null)).Message);
        LevelBuilderScenario unknown = new LevelBuilderScenario(new Hashtable { { "countOfPlatforms", 2 }, { "Platforms", new ArrayList { "Nope" } } });
        Assert.Equal("stringType is incorrect", Assert.Throws<Exception>(() => unknown.GetNextPlatform(0, null)).Message);
    }
}

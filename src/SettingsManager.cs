/*
 * Loads and holds the game's tuning values: a Settings object, SettingsData and LevelData, and the
 * levelScenario and levelSettings lists that ScenarioController reads. Every source is a JSON
 * string decoded by MiniJSON and applied through FromJson. SaveSettings writes all three objects
 * back as JSON under the same PlayerPrefs keys that LoadSettings reads. The properties at the end
 * forward Settings fields so callers can reach them through the singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingsManager : Singleton<SettingsManager>
{
    private const string pp_settings = "Settings";
    private const string pp_settingsData = "SettingsData";
    private const string pp_levelData = "LevelData";

    public Settings settings = new Settings();

    public List<LevelScenario> levelScenario = new List<LevelScenario>();

    public List<LevelSettings> levelSettings = new List<LevelSettings>();

    private SettingsData settingsData = new SettingsData();

    private LevelData levelData = new LevelData();

    protected override void Awake()
    {
        base.Awake();
        // Loading in Awake puts the values in place before the Start methods of objects in the
        // same scene run.
        LoadSettings();
    }

    // settings from PlayerPrefs over the defaults of Settings; level settings and scenarios
    // from PlayerPrefs when saved and valid, else from the shipped Resources files
    public void LoadSettings()
    {
        if (PlayerPrefs.HasKey(pp_settings))
        {
            // A stored string that doesn't decode to a Hashtable leaves Settings on its defaults
            // and only logs an error.
            Hashtable json = MiniJSON.jsonDecode(PlayerPrefs.GetString(pp_settings)) as Hashtable;
            if (json != null)
            {
                settings.FromJson(json);
            }
            else
            {
                Debug.LogError("Not valid " + pp_settings + " data");
            }
        }

        // Unlike Settings, these two fall back to a Resources file named after the key when
        // PlayerPrefs holds nothing usable.
        LoadJson(settingsData, pp_settingsData);
        LoadJson(levelData, pp_levelData);
    }

    public void SaveSettings()
    {
        // Once these are saved, the next LoadSettings reads them instead of the shipped files; one
        // Save call flushes all three.
        PlayerPrefs.SetString(pp_settings, settings.ToJsonString());
        PlayerPrefs.SetString(pp_settingsData, settingsData.ToJsonString());
        PlayerPrefs.SetString(pp_levelData, levelData.ToJsonString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Uses the first usable JSON object, either PlayerPrefs under key or else the TextAsset named
    /// key in Resources; when both fail, target is left untouched.
    /// </summary>
    private void LoadJson(JsonInterface target, string key)
    {
        Hashtable json = null;
        if (PlayerPrefs.HasKey(key))
        {
            json = MiniJSON.jsonDecode(PlayerPrefs.GetString(key)) as Hashtable;
            // A bad stored value is logged and then treated as absent, so the Resources copy is
            // tried next.
            if (json == null)
            {
                Debug.LogError("Not valid " + key + " data in PlayerPrefs");
            }
        }

        if (json == null)
        {
            TextAsset configFile = Resources.Load(key, typeof(TextAsset)) as TextAsset;
            // A missing asset and one that isn't a JSON object both end as null here.
            json = configFile != null ? MiniJSON.jsonDecode(configFile.text) as Hashtable : null;
        }

        if (json != null)
        {
            target.FromJson(json);
        }
        else
        {
            Debug.LogError("Not valid " + key + " data");
        }
    }

    /// <summary>
    /// Each property reads the current Settings field, so values loaded or changed later show up
    /// without copying.
    /// </summary>
    public float TimedPlatformDelay { get { return settings.TimedPlatformDelay; } }

    public int WakeUpProbability { get { return settings.WakeUpProbability; } }

    public int ForceSkinId { get { return settings.ForceSkinId; } }

    public float waitBeforeActivatePlatform { get { return settings.waitBeforeActivatePlatform; } }

    public float waitBeforePLayStandPlayAnim { get { return settings.waitBeforePLayStandPlayAnim; } }

    public float CacheCommandLife { get { return settings.CacheCommandLife; } }

    public int probMortalPart { get { return settings.probabilityMortalPart; } }

    public float delayBeforeClose { get { return settings.delayBeforeClose; } }

    public int coutOfPlatformsBeetweenTwoSwitcher { get { return settings.coutOfPlatformsBeetweenTwoSwitcher; } }

    public float SwipeThreshold { get { return settings.SwipeThreshold; } }

    public float HoldDelay { get { return settings.HoldDelay; } }

    public float CameraDistance { get { return settings.CameraDistance; } }

    public int DefaultCharacterId { get { return settings.defaultCharacterId; } }

    public int RateUsAfterGame { get { return settings.rateUsAfterGame; } }

    public int RateUsGap { get { return settings.rateUsGap; } }

    public int RateUsGapTime { get { return settings.rateUsGapTime; } }

    public int RateUsMax { get { return settings.rateUsMax; } }

    public int RateUsPriority { get { return settings.rateUsPriority; } }

    public int NotificationPanelMaxCount { get { return settings.notificationPanelMaxCount; } }

    public float NonJumpableGroupWage { get { return settings.NonJumpableGroupWage; } }

    public float JumpableGroupWage { get { return settings.JumpableGroupWage; } }

    public float EmptyPlatformWage { get { return settings.EmptyPlatformWage; } }

    public float MortalPlatformWage { get { return settings.MortalPlatformWage; } }

    public float TimedPlatformWage { get { return settings.TimedPlatformWage; } }

    public float AttackerPlatformWage { get { return settings.AttackerPlatformWage; } }

    public int CoinCountDefault { get { return settings.CoinCountDefault; } }

    public int CoinWageDefault { get { return settings.CoinWageDefault; } }

    public Enums.CoinsType CoinTypeDefault { get { return settings.CoinTypeDefault; } }
}

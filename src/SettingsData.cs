/*
 * Moves tunable game settings between these public fields and a Hashtable parsed from JSON.
 * FromJson first rebuilds the level list held by SettingsManager.Instance. It then resets the
 * fields from SettingsManager.Instance.settings through SetDefaultValue, and last overwrites each
 * field whose key is present, so a missing key falls back to that shared settings object rather
 * than to the initializers here. Nested tables for levels, character drops, art objects and first
 * gift tiers go through paired helpers that turn string keys into int-keyed lists sorted
 * ascending. ToJsonObject writes the same keys back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class SettingsData : JsonInterface
{

    /// <summary>
    /// Fields without an initializer start at 0 or null. The initialized ones below keep those
    /// values only until FromJson runs, because SetDefaultValue replaces them from
    /// SettingsManager.Instance.settings before any JSON key is applied.
    /// </summary>
    public int notificationPanelMaxCount;

    public int rateUsAfterGame;
    public int rateUsGap;
    public int rateUsGapTime;
    public int rateUsMax;
    public int rateUsPriority;

    public int giftRewardButtonStart;
    public int giftRewardButtonGap;
    public int giftRewardButtonPriority;
    public int[] giftRewardTiers;
    public int giftRewardFirstGameTiers;
    public int giftRewardRedirectDelay;

    public int giftRewardNotificationStart;
    public int giftRewardNotificationGap;
    public int giftRewardNotificationPriority;

    public int giftRewardGap;
    public int giftRewardTapReward;
    public int giftRewardBreakDuration;
    /// <summary>
    /// Sorted ascending by timeGap after GetGiftRewardTiersFromJson, and read and written under the
    /// JSON key firstGiftRewardTiers rather than this field's name.
    /// </summary>
    public List<FirstGiftRewardTier> firstGiftRewardTierList = new List<FirstGiftRewardTier>();

    public bool pushTimerEnable = true;
    public int pushTimerTime = 68400;
    public int[] dailyNotificationDays = { 1, 2, 3, 4 };

    /// <summary>
    /// One entry per character id with its chance. CharacterDropFromJson keeps the list sorted by
    /// characterId, and these defaults match the JSON form {"1":50,"2":80}.
    /// </summary>
    public List<CharacterDrop> newCharacterDropChance = new List<CharacterDrop>() { new CharacterDrop(1, 50), new CharacterDrop(2, 80) };
    public int newCharacterNotificationPrice = 80;

    public int newCharacterButtonStart = 1;
    public int newCharacterButtonGap = 3;
    public int newCharacterButtonPriority = 4;

    public int newCharacterNotificationStart = 1;
    public int newCharacterNotificationGap = 3;
    public int newCharacterNotificationPriority = 4;

    public int topAttackerWakeUpRange = 4;

    public int saveMePrice = 35;
    public int saveMePriceMultiplier = 2;
    public int saveMeScoreMin = 12;
    public int saveMeLimit = 3;
    public int saveMeTimeGap = 30;
    /// <summary>
    /// Entries are plain strings from a JSON array, and the whole list is replaced, not merged,
    /// when the key is present.
    /// </summary>
    public List<string> saveMeQueue = new List<string> { "currency", "currency", "ad" };
    public float saveMeTimedDelay = 0.5f;

    public int adsRewardableReward = 20;
    public List<string> adsRewardableQueue = new List<string> { "UnityAd", "Vungle", "UnityAd", "UnityAd", "Vungle" };
    public int adsRewardableStart = 2;
    public int adsRewardableTimeGap = 300;

    public int adsRewardableGamesGap = 5;
    public int adsButtonPriority = 5;

    public string shareLink = "http://game-share.example";

    /// <summary>
    /// One entry per breakpoint, sorted ascending by brekopint after ArtObjectsFromJson, and stored
    /// under the JSON key ArtObjects.
    /// </summary>
    public List<ArtObjectData> artObjectsData = new List<ArtObjectData>();

    public int hintTopAttackerMax = 3;
    public int hintTopAttackerReset = 3;

    public int hintSwitcherMax = 3;
    public int hintSwitcherReset = 3;

    public int hintDoubleTapMax = 3;
    public int hintDoubleTapReset = 3;
    public float hintExtraTime = 1.0f;

    public int tryCharacterMax = 3;
    public int tryCharacterGames = 5;
    public List<int> tryCharacterList = new List<int>() { 1, 2, 3, 4, 5, 6, 7 };
    public int tryCharacterBonusCurrency = 200;
    public int tryCharacterPanelStart = 4;
    public int tryCharacterPanelGamesGap = 5;
    public int tryCharacterPanelTimeGap = 200;
    public int tryCharacterPanelSessionStart = 1;

    public int giftHintMax = 999;
    public float timedForcedAttackDelay = 0.7f;
    public float topAttackerTimedDelayMultiplier = 1.0f;
    public bool enableBlikEffectOnTiles = false;

    /// <summary>
    /// Copies the shared values into this instance, so a JSON table that leaves out a key still
    /// ends up with that key's shared value. List and array fields receive the same references, not
    /// copies, so in-place edits such as Clear in the nested parsers act on the object that source
    /// member returned.
    /// </summary>
    private void SetDefaultValue()
    {
        rateUsAfterGame = SettingsManager.Instance.settings.rateUsAfterGame;
        rateUsGap = SettingsManager.Instance.settings.rateUsGap;
        rateUsGapTime = SettingsManager.Instance.settings.rateUsGapTime;
        rateUsMax = SettingsManager.Instance.settings.rateUsMax;
        rateUsPriority = SettingsManager.Instance.settings.rateUsPriority;
        notificationPanelMaxCount = SettingsManager.Instance.settings.notificationPanelMaxCount;
       
        giftRewardButtonStart = SettingsManager.Instance.settings.giftRewardButtonStart;
        giftRewardButtonGap = SettingsManager.Instance.settings.giftRewardButtonGap;
        giftRewardTiers = SettingsManager.Instance.settings.giftRewardTiers;
        giftRewardFirstGameTiers = SettingsManager.Instance.settings.giftRewardFirstGameTiers;
        giftRewardRedirectDelay = SettingsManager.Instance.settings.giftRewardRedirectDelay;
        giftRewardButtonPriority = SettingsManager.Instance.settings.giftRewardButtonPriority;
        
        giftRewardNotificationStart = SettingsManager.Instance.settings.giftRewardNotificationStart;
        giftRewardNotificationGap = SettingsManager.Instance.settings.giftRewardNotificationGap;
        giftRewardNotificationPriority = SettingsManager.Instance.settings.giftRewardNotificationPriority;
        giftRewardGap = SettingsManager.Instance.settings.giftRewardGap;
        giftRewardTapReward = SettingsManager.Instance.settings.giftRewardTapReward;
        giftRewardBreakDuration = SettingsManager.Instance.settings.giftRewardBreakDuration;
        firstGiftRewardTierList = SettingsManager.Instance.settings.firstGiftRewardTierList;

        pushTimerEnable = SettingsManager.Instance.settings.pushTimerEnable;
        enableBlikEffectOnTiles = SettingsManager.Instance.settings.enableBlikEffectOnTiles;
        pushTimerTime = SettingsManager.Instance.settings.pushTimerTime;
        dailyNotificationDays = SettingsManager.Instance.settings.dailyNotificationDays;
        newCharacterDropChance = SettingsManager.Instance.settings.newCharacterDropChance;
        newCharacterNotificationPrice = SettingsManager.Instance.settings.newCharacterNotificationPrice;

        newCharacterButtonStart = SettingsManager.Instance.settings.newCharacterButtonStart;
        newCharacterButtonGap = SettingsManager.Instance.settings.newCharacterButtonGap;
        newCharacterButtonPriority = SettingsManager.Instance.settings.newCharacterButtonPriority;
        newCharacterNotificationStart = SettingsManager.Instance.settings.newCharacterNotificationStart;
        newCharacterNotificationGap = SettingsManager.Instance.settings.newCharacterNotificationGap;
        newCharacterNotificationPriority = SettingsManager.Instance.settings.newCharacterNotificationPriority;

        topAttackerWakeUpRange = SettingsManager.Instance.settings.topAttackerWakeUpRange;

        saveMePrice = SettingsManager.Instance.settings.saveMePrice;
        saveMePriceMultiplier = SettingsManager.Instance.settings.saveMePriceMultiplier;
        saveMeScoreMin = SettingsManager.Instance.settings.saveMeScoreMin;
        saveMeLimit = SettingsManager.Instance.settings.saveMeLimit;
        saveMeTimeGap = SettingsManager.Instance.settings.saveMeTimeGap;
        saveMeQueue = SettingsManager.Instance.settings.saveMeQueue;
        saveMeTimedDelay = SettingsManager.Instance.settings.saveMeTimedDelay;

        adsRewardableReward = SettingsManager.Instance.settings.adsRewardableReward;
        adsRewardableQueue = SettingsManager.Instance.settings.adsRewardableQueue;
        adsRewardableStart = SettingsManager.Instance.settings.adsRewardableStart;
        adsRewardableTimeGap = SettingsManager.Instance.settings.adsRewardableTimeGap;
        adsRewardableGamesGap = SettingsManager.Instance.settings.adsRewardableGamesGap;
        adsButtonPriority = SettingsManager.Instance.settings.adsButtonPriority;
        shareLink = SettingsManager.Instance.settings.shareLink;
        artObjectsData = SettingsManager.Instance.settings.artObjectData;

        hintTopAttackerMax = SettingsManager.Instance.settings.hintTopAttackerMax;
        hintTopAttackerReset = SettingsManager.Instance.settings.hintTopAttackerReset;
        hintSwitcherMax = SettingsManager.Instance.settings.hintSwitcherMax;
        hintSwitcherReset = SettingsManager.Instance.settings.hintSwitcherReset;
        hintDoubleTapMax = SettingsManager.Instance.settings.hintDoubleTapMax;
        hintDoubleTapReset = SettingsManager.Instance.settings.hintDoubleTapReset;
        hintExtraTime = SettingsManager.Instance.settings.hintExtraTime;

        tryCharacterMax = SettingsManager.Instance.settings.tryCharacterMax;
        tryCharacterGames = SettingsManager.Instance.settings.tryCharacterGames;
        tryCharacterList = SettingsManager.Instance.settings.tryCharacterList;
        tryCharacterBonusCurrency = SettingsManager.Instance.settings.tryCharacterBonusCurrency;
        tryCharacterPanelStart = SettingsManager.Instance.settings.tryCharacterPanelStart;
        tryCharacterPanelGamesGap = SettingsManager.Instance.settings.tryCharacterPanelGamesGap;
        tryCharacterPanelTimeGap = SettingsManager.Instance.settings.tryCharacterPanelTimeGap;

        giftHintMax = SettingsManager.Instance.settings.giftHintMax;
        timedForcedAttackDelay = SettingsManager.Instance.settings.timedForcedAttackDelay;

        tryCharacterPanelSessionStart = SettingsManager.Instance.settings.tryCharacterPanelSessionStart;
        topAttackerTimedDelayMultiplier = SettingsManager.Instance.settings.topAttackerTimedDelayMultiplier;
    }

    /// <summary>
    /// Routes reads and writes to SettingsManager.Instance.levelSettings, so the level parsers
    /// below fill that shared list directly and this class keeps no level data of its own.
    /// </summary>
    private List<LevelSettings> levelSettings
    {
        get
        {
            return SettingsManager.Instance.levelSettings;
        }
        set
        {
            SettingsManager.Instance.levelSettings = value;
        }
    }

    /// <summary>
    /// Order matters: level settings are parsed before SetDefaultValue, and the flat fields are
    /// reset before any key is read, so an absent key takes the shared setting and a present key
    /// overrides it.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        // Without a LevelSettings key the shared level list is left as it was.
        if (json.Contains("LevelSettings"))
        {
            LevelSettingsFromJson(json["LevelSettings"]);
        }

        // Must run before the key checks below, because moving it after them would overwrite the
        // values just read from JSON.
        SetDefaultValue();
        if (json.Contains("notificationPanelMaxCount"))
        {
            notificationPanelMaxCount = json.GetInt32 ("notificationPanelMaxCount");
        }
        // The key checks are independent, since each writes its own field, so their order among
        // themselves does not change the result.
        if (json.Contains("topAttackerWakeUpRange")) { topAttackerWakeUpRange = json.GetInt32 ("topAttackerWakeUpRange"); }
        // Rate us
        if (json.Contains("rateUsAfterGame")) { rateUsAfterGame = json.GetInt32("rateUsAfterGame"); }
        if (json.Contains("rateUsGap")) { rateUsGap = json.GetInt32("rateUsGap"); }
        if (json.Contains("rateUsGapTime")) { rateUsGapTime = json.GetInt32("rateUsGapTime"); }
        if (json.Contains("rateUsMax")) { rateUsMax = json.GetInt32("rateUsMax"); }
        if (json.Contains("rateUsPriority")) { rateUsPriority = json.GetInt32("rateUsPriority"); }

        // Gift Reward
        if (json.Contains("giftRewardButtonStart")) { giftRewardButtonStart = json.GetInt32("giftRewardButtonStart"); }
        if (json.Contains("giftRewardButtonGap")) { giftRewardButtonGap = json.GetInt32("giftRewardButtonGap"); }
        // The ArrayList items must unbox directly to int for Cast<int>. The result is a new array
        // that replaces the field.
        if (json.Contains("giftRewardTiers")) { giftRewardTiers = ((ArrayList)json["giftRewardTiers"]).Cast<int>().ToArray(); }
        if (json.Contains("giftRewardFirstGameTiers")) { giftRewardFirstGameTiers = json.GetInt32("giftRewardFirstGameTiers"); }
        if (json.Contains("giftRewardRedirectDelay")) { giftRewardRedirectDelay = json.GetInt32("giftRewardRedirectDelay"); }
        if (json.Contains("giftRewardButtonPriority")) { giftRewardButtonPriority = json.GetInt32("giftRewardButtonPriority"); }
        if (json.Contains("giftRewardNotificationStart")) { giftRewardNotificationStart = json.GetInt32("giftRewardNotificationStart"); }
        if (json.Contains("giftRewardNotificationGap")) { giftRewardNotificationGap = json.GetInt32("giftRewardNotificationGap"); }
        if (json.Contains("giftRewardNotificationPriority")) { giftRewardNotificationPriority = json.GetInt32("giftRewardNotificationPriority"); }
        if (json.Contains("giftRewardGap")) { giftRewardGap = json.GetInt32("giftRewardGap"); }
        if (json.Contains("giftRewardTapReward")) { giftRewardTapReward = json.GetInt32("giftRewardTapReward"); }
        if (json.Contains("giftRewardBreakDuration")) { giftRewardBreakDuration = json.GetInt32("giftRewardBreakDuration"); }
        // Unlike the flat keys, this table clears and refills the existing list instead of
        // assigning a new one.
        if (json.Contains("firstGiftRewardTiers")) { GetGiftRewardTiersFromJson(json["firstGiftRewardTiers"]); }

        // Daily Notification
        if (json.Contains("pushTimerEnable")) { pushTimerEnable = json.GetBoolean("pushTimerEnable"); }
        if (json.Contains("enableBlikEffectOnTiles")) { enableBlikEffectOnTiles = json.GetBoolean("enableBlikEffectOnTiles"); }
        
        if (json.Contains("pushTimerTime")) { pushTimerTime = json.GetInt32("pushTimerTime"); }
        if (json.Contains("dailyNotificationDays")) { dailyNotificationDays = ((ArrayList)json["dailyNotificationDays"]).Cast<int>().ToArray(); }

        // New Character
        if (json.Contains("newCharacterDropChance")) { CharacterDropFromJson(json["newCharacterDropChance"]); }
        if (json.Contains("newCharacterNotificationPrice")) { newCharacterNotificationPrice = json.GetInt32("newCharacterNotificationPrice"); }
        if (json.Contains("newCharacterButtonStart")) { newCharacterButtonStart = json.GetInt32("newCharacterButtonStart"); }
        if (json.Contains("newCharacterButtonGap")) { newCharacterButtonGap = json.GetInt32("newCharacterButtonGap"); }
        if (json.Contains("newCharacterButtonPriority")) { newCharacterButtonPriority = json.GetInt32("newCharacterButtonPriority"); }
        if (json.Contains("newCharacterNotificationStart")) { newCharacterNotificationStart = json.GetInt32("newCharacterNotificationStart"); }
        if (json.Contains("newCharacterNotificationGap")) { newCharacterNotificationGap = json.GetInt32("newCharacterNotificationGap"); }
        if (json.Contains("newCharacterNotificationPriority")) { newCharacterNotificationPriority = json.GetInt32("newCharacterNotificationPriority"); }

        // Save Me
        if (json.Contains("saveMePrice")) { saveMePrice = json.GetInt32("saveMePrice"); }
        if (json.Contains("saveMePriceMultiplier")) { saveMePriceMultiplier = json.GetInt32("saveMePriceMultiplier"); }
        if (json.Contains("saveMeScoreMin")) { saveMeScoreMin = json.GetInt32("saveMeScoreMin"); }
        if (json.Contains("saveMeLimit")) { saveMeLimit = json.GetInt32("saveMeLimit"); }
        if (json.Contains("saveMeTimeGap")) { saveMeTimeGap = json.GetInt32("saveMeTimeGap"); }
        // GetFloat is used for saveMeTimedDelay, hintExtraTime and the two timed-attack values, so
        // these keys accept fractional numbers.
        if (json.Contains("saveMeTimedDelay")) { saveMeTimedDelay = json.GetFloat("saveMeTimedDelay"); }
        if (json.Contains("saveMeQueue")) { saveMeQueue = ((ArrayList)json["saveMeQueue"]).Cast<string>().ToList(); }

        // Rewardable Video
        if (json.Contains("adsRewardableReward")) { adsRewardableReward = json.GetInt32("adsRewardableReward"); }
        if (json.Contains("adsRewardableQueue")) { adsRewardableQueue = ((ArrayList)json["adsRewardableQueue"]).Cast<string>().ToList(); }
        if (json.Contains("adsRewardableStart")) { adsRewardableStart = json.GetInt32("adsRewardableStart"); }
        if (json.Contains("adsRewardableTimeGap")) { adsRewardableTimeGap = json.GetInt32("adsRewardableTimeGap"); }
        if (json.Contains("adsRewardableGamesGap")) { adsRewardableGamesGap = json.GetInt32("adsRewardableGamesGap"); }
        if (json.Contains("adsButtonPriority")) { adsButtonPriority = json.GetInt32("adsButtonPriority"); }

        // Share us
        if (json.Contains("shareLink")) { shareLink = json.GetString("shareLink"); }

        // Art objects
        if (json.Contains("ArtObjects")) { ArtObjectsFromJson(json["ArtObjects"]); }

        // HINTS
        if (json.Contains("hintTopAttackerMax")) { hintTopAttackerMax = json.GetInt32("hintTopAttackerMax"); }
        if (json.Contains("hintTopAttackerReset")) { hintTopAttackerReset = json.GetInt32("hintTopAttackerReset"); }
        if (json.Contains("hintSwitcherMax")) { hintSwitcherMax = json.GetInt32("hintSwitcherMax"); }
        if (json.Contains("hintSwitcherReset")) { hintSwitcherReset = json.GetInt32("hintSwitcherReset"); }
        if (json.Contains("hintDoubleTapMax")) { hintDoubleTapMax = json.GetInt32("hintDoubleTapMax"); }
        if (json.Contains("hintDoubleTapReset")) { hintDoubleTapReset = json.GetInt32("hintDoubleTapReset"); }
        if (json.Contains("hintExtraTime")) { hintExtraTime = json.GetFloat("hintExtraTime"); }
        
        //Try Character
        if (json.Contains("tryCharacterMax")) { tryCharacterMax = json.GetInt32("tryCharacterMax"); }
        if (json.Contains("tryCharacterGames")) { tryCharacterGames = json.GetInt32("tryCharacterGames"); }
        if (json.Contains("tryCharacterBonusCurrency")) { tryCharacterBonusCurrency = json.GetInt32("tryCharacterBonusCurrency"); }
        if (json.Contains("tryCharacterPanelStart")) { tryCharacterPanelStart = json.GetInt32("tryCharacterPanelStart"); }
        if (json.Contains("tryCharacterPanelGamesGap")) { tryCharacterPanelGamesGap = json.GetInt32("tryCharacterPanelGamesGap"); }
        if (json.Contains("tryCharacterPanelTimeGap")) { tryCharacterPanelTimeGap = json.GetInt32("tryCharacterPanelTimeGap"); }
        // Read into a List<int>, whereas giftRewardTiers and dailyNotificationDays become arrays.
        if (json.Contains("tryCharacterList")) { tryCharacterList = ((ArrayList)json["tryCharacterList"]).Cast<int>().ToList(); }
        if (json.Contains("tryCharacterPanelSessionStart")) { tryCharacterPanelSessionStart = json.GetInt32("tryCharacterPanelSessionStart"); }

        if (json.Contains("giftHintMax")) { giftHintMax = json.GetInt32("giftHintMax"); }

        if (json.Contains("timedForcedAttackDelay")) { timedForcedAttackDelay = json.GetFloat("timedForcedAttackDelay"); }
        if (json.Contains("topAttackerTimedDelayMultiplier")) { topAttackerTimedDelayMultiplier = json.GetFloat("topAttackerTimedDelayMultiplier"); }
    }

    /// <summary>
    /// Writes each value under the key FromJson reads. Nested tables are rebuilt by the helper
    /// methods. Arrays and lists are stored as the field references themselves, so later edits to
    /// those fields show in the table.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        // The level table comes from the list in SettingsManager.Instance, not from a field of
        // this class.
        json["LevelSettings"] = LevelSettingsToJson();
        json["notificationPanelMaxCount"] = notificationPanelMaxCount;

        // Rate us
        json["rateUsAfterGame"] = rateUsAfterGame;
        json["rateUsGap"] = rateUsGap;
        json["rateUsGapTime"] = rateUsGapTime;
        json["rateUsMax"] = rateUsMax;
        json["rateUsPriority"] = rateUsPriority;

        // Gift Reward
        json["giftRewardTiers"] = giftRewardTiers;
        json["giftRewardFirstGameTiers"] = giftRewardFirstGameTiers;
        json["giftRewardRedirectDelay"] = giftRewardRedirectDelay;
        json["giftRewardButtonPriority"] = giftRewardButtonPriority;

        json["giftRewardButtonStart"] = giftRewardButtonStart;
        json["giftRewardButtonGap"] = giftRewardButtonGap;
        json["giftRewardNotificationStart"] = giftRewardNotificationStart;
        json["giftRewardNotificationGap"] = giftRewardNotificationGap;
        json["giftRewardNotificationPriority"] = giftRewardNotificationPriority;
        json["giftRewardGap"] = giftRewardGap;
        json["giftRewardTapReward"] = giftRewardTapReward;
        json["giftRewardBreakDuration"] = giftRewardBreakDuration;

        // Daily Notification
        json["pushTimerEnable"] = pushTimerEnable;
        json["enableBlikEffectOnTiles"] = enableBlikEffectOnTiles;
        json["pushTimerTime"] = pushTimerTime;
        json["dailyNotificationDays"] = dailyNotificationDays;

        // New Character
        json["newCharacterDropChance"] = CharacterDropToJson();
        json["newCharacterNotificationPrice"] = newCharacterNotificationPrice;
        json["newCharacterButtonStart"] = newCharacterButtonStart;
        json["newCharacterButtonGap"] = newCharacterButtonGap;
        json["newCharacterButtonPriority"] = newCharacterButtonPriority;
        json["newCharacterNotificationStart"] = newCharacterNotificationStart;
        json["newCharacterNotificationGap"] = newCharacterNotificationGap;
        json["newCharacterNotificationPriority"] = newCharacterNotificationPriority;

        json["topAttackerWakeUpRange"] = topAttackerWakeUpRange;

        json["saveMePrice"] = saveMePrice;
        json["saveMePriceMultiplier"] = saveMePriceMultiplier;
        json["saveMeScoreMin"] = saveMeScoreMin;
        json["saveMeLimit"] = saveMeLimit;
        json["saveMeTimeGap"] = saveMeTimeGap;
        json["saveMeTimedDelay"] = saveMeTimedDelay;
        json["saveMeQueue"] = saveMeQueue;

        // Rewardable Video
        json["adsRewardableReward"] = adsRewardableReward;
        json["adsRewardableQueue"] = adsRewardableQueue;
        json["adsRewardableStart"] = adsRewardableStart;
        json["adsRewardableTimeGap"] = adsRewardableTimeGap;
        json["adsRewardableGamesGap"] = adsRewardableGamesGap;
        json["adsButtonPriority"] = adsButtonPriority;

        // Share us
        json["shareLink"] = shareLink;

        // Art objects
        json["ArtObjects"] = ArtObjectsToJson();

        // HINTS
        json["hintTopAttackerMax"] = hintTopAttackerMax;
        json["hintTopAttackerReset"] = hintTopAttackerReset;
        json["hintSwitcherMax"] = hintSwitcherMax;
        json["hintSwitcherReset"] = hintSwitcherReset;
        json["hintDoubleTapMax"] = hintDoubleTapMax;
        json["hintDoubleTapReset"] = hintDoubleTapReset;
        json["hintExtraTime"] = hintExtraTime;
        
        //Try character
        json["tryCharacterMax"] = tryCharacterMax;
        json["tryCharacterGames"] = tryCharacterGames;
        json["tryCharacterBonusCurrency"] = tryCharacterBonusCurrency;
        json["tryCharacterPanelStart"] = tryCharacterPanelStart;
        json["tryCharacterPanelGamesGap"] = tryCharacterPanelGamesGap;
        json["tryCharacterPanelTimeGap"] = tryCharacterPanelTimeGap;
        json["tryCharacterList"] = tryCharacterList;
        json["tryCharacterPanelSessionStart"] = tryCharacterPanelSessionStart;

        json["giftHintMax"] = giftHintMax;

        // Keys and values of this table are strings, whereas the other nested tables use int keys.
        json["firstGiftRewardTiers"] = GetGiftRewardTiersToJson();
        json["timedForcedAttackDelay"] = timedForcedAttackDelay;
        json["topAttackerTimedDelayMultiplier"] = topAttackerTimedDelayMultiplier;
    }

    /// <summary>
    /// Accepts either an object keyed by breakpoint score or an array, whose indices 0, 1, 2 and so
    /// on become the breakpoints. Any other value leaves the table empty, and the shared list ends
    /// up cleared. Breakpoints are sorted first because LevelObjectivesFromJson inherits missing
    /// values from the last entry already added. For keys {"0","50","20"} the order is 0, 20, 50,
    /// and level 20 takes its defaults from level 0.
    /// </summary>
    private void LevelSettingsFromJson(object json)
    {
        Hashtable jsonT = new Hashtable();

        if (json is Hashtable)
        {
            jsonT = json as Hashtable;
        }
        else if (json is ArrayList)
        {
            for (int i = 0; i < (json as ArrayList).Count; i++)
            {
                // String keys match the form the Hashtable branch produces, so the lookup by
                // item.ToString() below works for both kinds of input.
                jsonT[i.ToString()] = (json as ArrayList)[i];
            }
        }

        // Clearing before the loop makes the first breakpoint see an empty list and fall back to
        // SettingsManager defaults, instead of to the last level of an earlier load.
        levelSettings.Clear();

        List<int> sortedBreakpoints = new List<int>();
        foreach (var item in jsonT.Keys)
        {
            // Convert.ToInt32 accepts both the string keys of parsed JSON and the int keys that
            // LevelSettingsToJson writes.
            sortedBreakpoints.Add(Convert.ToInt32(item));
        }
        sortedBreakpoints.Sort((x, y) => x.CompareTo(y));

        foreach (var item in sortedBreakpoints)
        {
            // The entry is found again through item.ToString(), so a key such as "100" parses to
            // 100 and is looked up again as "100".
            levelSettings.Add(new LevelSettings(item, LevelObjectivesFromJson((Hashtable)jsonT[item.ToString()])));
        }

        // Keeps the list ordered by breakPointScore, the same order in which the loop added the
        // entries.
        levelSettings.Sort((x, y) => x.breakPointScore.CompareTo(y.breakPointScore));
    }

    /// <summary>
    /// Builds the scenario list for one breakpoint. The wake-up probability and the delay come from
    /// this entry's keys, else from the first scenario of the previously added level, else from
    /// SettingsManager.Instance. Both values are then stamped onto every scenario of the level.
    /// </summary>
    private List<ScenarioId> LevelObjectivesFromJson(Hashtable json)
    {
        List<ScenarioId> scenario = new List<ScenarioId>();

        // obtain timedDelayBeforeAttack
        float timeDelayBeforeOpen = SettingsManager.Instance.TimedPlatformDelay;
        int wakeupProbability = SettingsManager.Instance.WakeUpProbability;

        if (json.Contains("wakeUpProbability"))
        {
            wakeupProbability = json.GetInt32("wakeUpProbability");
        }
        else if (levelSettings.Count > 0)
        {
            // Checking only the first scenario is enough because this method gives all scenarios
            // of a level the same pair of values.
            if (levelSettings[levelSettings.Count - 1].scenarioId.Count >= 1)
            {
                wakeupProbability = levelSettings[levelSettings.Count - 1].scenarioId[0].wakeUpProbability;
            }
        }

        if (json.Contains("timedDelayBeforeAttack"))
        {
            timeDelayBeforeOpen = json.GetFloat("timedDelayBeforeAttack");
        }
        else if (levelSettings.Count > 0)
        {
            if (levelSettings[levelSettings.Count - 1].scenarioId.Count >= 1)
            {
                timeDelayBeforeOpen = levelSettings[levelSettings.Count - 1].scenarioId[0].timeDelayBeforeOpen;
            }
        }

        // The scenario key maps a scenario id to a probability, and only values above 1 are kept.
        // So {"3":40,"5":1} yields scenario 3 with probability 40 and drops scenario 5. The order
        // follows Hashtable enumeration, not the id.
        if (json.Contains("scenario"))
        {
            Hashtable jsonT = (Hashtable)json["scenario"];

            foreach (var item in jsonT.Keys)
            {
                if (jsonT.GetInt32(item.ToString()) > 1)
                {
                    scenario.Add(new ScenarioId(Convert.ToInt32(item), jsonT.GetInt32(item.ToString()), wakeupProbability, timeDelayBeforeOpen));
                }
            }
            return scenario;
        }
        else
        {
            // Without a scenario key, the previous level's scenarios are copied with their ids and
            // probabilities but with this level's wake-up probability and delay. This branch reads
            // the last level, so it needs an earlier breakpoint to exist.
            List<ScenarioId> data = new List<ScenarioId>(levelSettings[levelSettings.Count - 1].scenarioId);

            for (int i = 0; i < data.Count; i++)
            {
                scenario.Add(new ScenarioId(data[i].scenarioId, data[i].probability, wakeupProbability, timeDelayBeforeOpen));
            }
            return scenario;
        }


    }

    /// <summary>
    /// Inverse of LevelSettingsFromJson, keyed by the int breakPointScore. The delay and the
    /// wake-up probability are taken from each level's first scenario, which matches the single
    /// pair that LevelObjectivesFromJson assigns to a whole level. Each level must hold at least
    /// one scenario for these [0] reads.
    /// </summary>
    private Hashtable LevelSettingsToJson()
    {
        Hashtable jsonT = new Hashtable();
        foreach (var item in levelSettings)
        {
            Hashtable levelJson = new Hashtable();
            levelJson["scenario"] = item.ToJson();
            levelJson["timedDelayBeforeAttack"] = item.scenarioId[0].timeDelayBeforeOpen;
            levelJson["wakeUpProbability"] = item.scenarioId[0].wakeUpProbability;

            jsonT[item.breakPointScore] = levelJson;
        }
        return jsonT;
    }
    /// <summary>
    /// Rebuilds newCharacterDropChance in place from an id-to-chance table, or from an array whose
    /// indices become the ids. Unlike the scenario and art parsers, no value filter applies, so a
    /// chance of 0 is kept. The result is sorted by characterId, so {"2":80,"1":50} becomes (1,50),
    /// (2,80).
    /// </summary>
    private void CharacterDropFromJson(object json)
    {
        Hashtable jsonT = new Hashtable();

        if (json is Hashtable)
        {
            jsonT = json as Hashtable;
        }
        else if (json is ArrayList)
        {
            for (int i = 0; i < (json as ArrayList).Count; i++)
            {
                jsonT[i.ToString()] = (json as ArrayList)[i];
            }
        }

        newCharacterDropChance.Clear();

        foreach (var item in jsonT.Keys)
        {
            newCharacterDropChance.Add(new CharacterDrop(Convert.ToInt32(item), jsonT.GetInt32(item.ToString())));
        }
        newCharacterDropChance.Sort((x, y) => x.characterId.CompareTo(y.characterId));
    }

    /// <summary>
    /// Writes each drop under its int characterId, the inverse of CharacterDropFromJson. If two
    /// entries share an id, only the last chance survives.
    /// </summary>
    private Hashtable CharacterDropToJson()
    {
        Hashtable jsonT = new Hashtable();
        foreach (var item in newCharacterDropChance)
        {
            jsonT[item.characterId] = item.characterChanse;
        }
        return jsonT;
    }

    /// <summary>
    /// Same shape as LevelSettingsFromJson: keys are breakpoints, parsed in ascending order so that
    /// GetScenePropsGapMin and GetScenePropsGapMax can inherit from the entry added just before.
    /// For {"0":{"ScenePropsGapMin":2},"10":{}}, breakpoint 10 reuses the min of 2, and both
    /// breakpoints take the max from SettingsManager.Instance.settings.
    /// </summary>
    private void ArtObjectsFromJson(object json)
    {
        Hashtable jsonT = new Hashtable();

        if (json is Hashtable)
        {
            jsonT = json as Hashtable;
        }
        else if (json is ArrayList)
        {
            for (int i = 0; i < (json as ArrayList).Count; i++)
            {
                jsonT[i.ToString()] = (json as ArrayList)[i];
            }
        }

        // Emptied first so that the first breakpoint falls back to
        // SettingsManager.Instance.settings rather than to data from an earlier load.
        artObjectsData.Clear();

        List<int> sortedBreakpoints = new List<int>();
        foreach (var item in jsonT.Keys)
        {
            sortedBreakpoints.Add(Convert.ToInt32(item));
        }
        sortedBreakpoints.Sort((x, y) => x.CompareTo(y));

        foreach (var item in sortedBreakpoints)
        {
            Hashtable temp = (Hashtable)jsonT[item.ToString()];
            artObjectsData.Add(new ArtObjectData(item, GetScenePropsGapMin(temp), GetScenePropsGapMax(temp), GetArtObjectElements(temp)));
        }
        artObjectsData.Sort((x, y) => x.brekopint.CompareTo(y.brekopint));
    }

    /// <summary>
    /// Falls back in order to this entry's key, then to the last entry added (the next lower
    /// breakpoint during parsing), then to the shared setting.
    /// </summary>
    private int GetScenePropsGapMin(Hashtable json)
    {
        if (json.Contains("ScenePropsGapMin"))
        {
            return json.GetInt32("ScenePropsGapMin");
        }
        else if(artObjectsData.Count > 0)
        {
            return artObjectsData[artObjectsData.Count - 1].scenePropsGapMin;
        }
        else
        {
            return SettingsManager.Instance.settings.scenePropsGapMin;
        }
    }

    /// <summary>
    /// Same fallback chain as GetScenePropsGapMin, applied to the maximum.
    /// </summary>
    private int GetScenePropsGapMax(Hashtable json)
    {
        if (json.Contains("ScenePropsGapMax"))
        {
            return json.GetInt32("ScenePropsGapMax");
        }
        else if(artObjectsData.Count > 0)
        {
            return artObjectsData[artObjectsData.Count - 1].scenePropsGapMax;
        }
        else
        {
            return SettingsManager.Instance.settings.scenePropsGapMax;
        }
    }

    /// <summary>
    /// The objects key maps an art element id to a probability. Values of 1 or less are dropped and
    /// the rest are sorted by artElement. Without an objects key the result is null, with no
    /// inheritance from the previous breakpoint, unlike the gap values.
    /// </summary>
    private List<ArtObjectElementData> GetArtObjectElements(Hashtable json)
    {
        if (json.Contains("objects"))
        {
            Hashtable jsonT = (Hashtable)json["objects"];
            List<ArtObjectElementData> data = new List<ArtObjectElementData>();

            foreach (var item in jsonT.Keys)
            {
                if (jsonT.GetInt32(item.ToString()) > 1)
                {
                    data.Add(new ArtObjectElementData(Convert.ToInt32(item), jsonT.GetInt32(item.ToString())));
                }
            }
            data.Sort((x, y) => x.artElement.CompareTo(y.artElement));

            return data;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Writes each art entry under its int brekopint, with the gap keys spelled exactly as
    /// ArtObjectsFromJson reads them.
    /// </summary>
    private Hashtable ArtObjectsToJson()
    {
        Hashtable jsonT = new Hashtable();
        for (int i = 0; i < artObjectsData.Count; i++)
        {
            Hashtable artObjectJson = new Hashtable();
            artObjectJson["ScenePropsGapMin"] = artObjectsData[i].scenePropsGapMin;
            artObjectJson["ScenePropsGapMax"] = artObjectsData[i].scenePropsGapMax;
            // The int overload is passed the list index, not the breakpoint.
            artObjectJson["objects"] = GetArtObjectElements(i);
            jsonT[artObjectsData[i].brekopint] = artObjectJson;
        }
        return jsonT;
    }

    /// <summary>
    /// Here key is an index into artObjectsData. The method returns a table mapping artElement to
    /// artProbability for that entry's scenePropsList.
    /// </summary>
    private Hashtable GetArtObjectElements(int key)
    {
        Hashtable elements = new Hashtable();
        for (int i = 0; i < artObjectsData[key].scenePropsList.Count; i++)
        {
            elements[artObjectsData[key].scenePropsList[i].artElement] = artObjectsData[key].scenePropsList[i].artProbability;
        }
        return elements;
    }

    /// <summary>
    /// Reads a table of time gap to reward, or an array whose indices become the gaps, and refills
    /// firstGiftRewardTierList in ascending key order. For {"60":5,"30":2}, the tiers are built
    /// from (30,2) and then (60,5).
    /// </summary>
    private void GetGiftRewardTiersFromJson(object json)
    {
        Hashtable jsonT = new Hashtable();

        if (json is Hashtable)
        {
            jsonT = json as Hashtable;
        }
        else if (json is ArrayList)
        {
            for (int i = 0; i < (json as ArrayList).Count; i++)
            {
                jsonT[i.ToString()] = (json as ArrayList)[i];
            }
        }

        firstGiftRewardTierList.Clear();

        List<int> itemsInt = new List<int>();
        foreach (var item in jsonT.Keys)
        {
            itemsInt.Add(Convert.ToInt32(item));
        }
        itemsInt.Sort((x, y) => x.CompareTo(y));

        foreach (var item in itemsInt)
        {
            firstGiftRewardTierList.Add(new FirstGiftRewardTier(Convert.ToInt32(item), jsonT.GetInt32(item.ToString())));
        }
        firstGiftRewardTierList.Sort((x, y) => x.timeGap.CompareTo(y.timeGap));
    }

    /// <summary>
    /// Both the key and the value are written with ToString, so this table holds strings where the
    /// other nested tables hold ints.
    /// </summary>
    private Hashtable GetGiftRewardTiersToJson()
    {
        Hashtable jsonT = new Hashtable();

        for (int i = 0; i < firstGiftRewardTierList.Count; i++)
        {
            jsonT[firstGiftRewardTierList[i].timeGap.ToString()] = firstGiftRewardTierList[i].giftReward.ToString();
        }
        return jsonT;
    }
}

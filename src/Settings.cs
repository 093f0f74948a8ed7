/*
 * Holds game tuning values with defaults for rate-us prompts, gifts, character offers, save-me,
 * ads, hints, camera, input and platform generation. Only a subset travels through JSON:
 * ToJsonObject writes sixteen values and FromJson reads the same sixteen back. Absent keys leave a
 * field at its current value. Fields marked NonSerialized are left out by serializers that honour
 * that attribute, and ShowField tags a few fields for code that looks for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Settings : JsonInterface
{
    /// <summary>
    /// None of the rate-us values goes through ToJsonObject or FromJson, so the JSON methods never
    /// change them.
    /// </summary>
    public int rateUsAfterGame = 5;

    public int rateUsGap = 10;

    public int rateUsGapTime = 10;

    public int rateUsMax = 3;

    public int rateUsPriority = 10;

    public int notificationPanelMaxCount = 3;

    /// <summary>
    /// Weights for platform kinds and groups, stored as floats. The JSON methods don't carry them
    /// either.
    /// </summary>
    public float NonJumpableGroupWage = 2f;

    public float JumpableGroupWage = 8f;

    public float DefaultPlatformWage = 2f;

    public float MortalPlatformWage = 1f;

    public float EmptyPlatformWage = 9f;

    public float TimedPlatformWage = 5f;

    public float AttackerPlatformWage = 5f;

    /// <summary>
    /// Gift reward defaults. giftRewardTiers holds three ascending values, and the initializer
    /// gives each Settings instance its own array.
    /// </summary>
    public int giftRewardButtonStart = 1;

    public int giftRewardButtonGap = 5;

    public int[] giftRewardTiers = new int[] { 20, 30, 45 };

    public int giftRewardFirstGameTiers = 100;

    public int giftRewardRedirectDelay = 5;

    public int giftRewardButtonPriority = 6;

    public int giftRewardNotificationStart = 1;

    public int giftRewardNotificationGap = 5;

    public int giftRewardNotificationPriority = 6;

    public int giftRewardGap = 3600;

    public int giftRewardTapReward = 1;

    public int giftRewardBreakDuration = 3;

    /// <summary>
    /// Starts empty, and each instance gets its own list from the field initializer.
    /// </summary>
    public List<FirstGiftRewardTier> firstGiftRewardTierList = new List<FirstGiftRewardTier>();

    /// <summary>
    /// NonSerialized excludes these four fields from serializers that honour the attribute, so
    /// loading such data leaves them at their defaults.
    /// </summary>
    [NonSerialized]
    public bool pushTimerEnable = true;

    [NonSerialized]
    public bool enableBlikEffectOnTiles = false;

    [NonSerialized]
    public int pushTimerTime = 68400;

    [NonSerialized]
    public int[] dailyNotificationDays = new int[] { 1, 2, 3, 4 };

    /// <summary>
    /// Starts with two CharacterDrop entries. The meaning of each constructor argument is defined
    /// by CharacterDrop.
    /// </summary>
    public List<CharacterDrop> newCharacterDropChance = new List<CharacterDrop>() { new CharacterDrop(1, 50), new CharacterDrop(2, 80) };

    public int newCharacterNotificationPrice = 80;

    public int newCharacterButtonStart = 1;

    public int newCharacterButtonGap = 3;

    public int newCharacterButtonPriority = 4;

    public int newCharacterNotificationStart = 1;

    public int newCharacterNotificationGap = 3;

    public int newCharacterNotificationPriority = 4;

    public int saveMePrice = 35;

    public int saveMePriceMultiplier = 2;

    public int saveMeScoreMin = 12;

    public int saveMeLimit = 3;

    public int saveMeTimeGap = 30;

    /// <summary>
    /// Order matters in this list: two "currency" entries come before "Ad", and the labels are
    /// plain strings, not enum values.
    /// </summary>
    public List<string> saveMeQueue = new List<string>() { "currency", "currency", "Ad" };

    public float saveMeTimedDelay = 0.5f;

    public int adsRewardableReward = 20;

    /// <summary>
    /// Five entries with repeats. Because it's a list and not a set, both the order and the
    /// duplicates are kept.
    /// </summary>
    public List<string> adsRewardableQueue = new List<string>()
    {
        "UnityAd", "Vungle", "UnityAd", "UnityAd", "Vungle"
    };

    public int adsRewardableStart = 2;

    public int adsRewardableTimeGap = 300;

    public int adsRewardableGamesGap = 5;

    public int adsButtonPriority = 5;

    public List<ArtObjectData> artObjectData = new List<ArtObjectData>();

    public int scenePropsGapMin = 10;

    public int scenePropsGapMax = 80;

    public int hintTopAttackerMax = 3;

    public int hintTopAttackerReset = 3;

    public int hintSwitcherMax = 3;

    public int hintSwitcherReset = 3;

    public int hintDoubleTapMax = 3;

    public int hintDoubleTapReset = 3;

    public float hintExtraTime = 1f;

    public int tryCharacterMax = 3;

    public int tryCharacterGames = 5;

    public List<int> tryCharacterList = new List<int> { 1, 2, 3, 4, 5, 6, 7 };

    public int tryCharacterBonusCurrency = 200;

    public int tryCharacterPanelStart = 4;

    public int tryCharacterPanelGamesGap = 5;

    public int tryCharacterPanelTimeGap = 200;

    public int tryCharacterPanelSessionStart = 1;

    public string shareLink = "http://studio.example";

    public int topAttackerWakeUpRange = 4;

    /// <summary>
    /// ShowField only tags a field and adds no behaviour; code that reads the attribute decides
    /// what to do with tagged fields.
    /// </summary>
    [ShowField]
    public float tapProgress = 0.9f;

    public float TimedPlatformDelay = 0.7f;

    public float CameraAngle = 12f;

    [ShowField]
    public float CameraDistance = 19f;

    public float CameraRotateSpeed = 4f;

    public float CameraMoveSpeed = 4f;

    public float PlayerJumpTime = 0.4f;

    public int WakeUpProbability = 80;

    public float WakeUpStartDelay = 0.2f;

    public float HoldDelay = 0.25f;

    public float SwipeThreshold = 0.25f;

    [ShowField]
    public float CacheCommandLife = 0.2f;

    public int CacheCommandFirst = 1;

    public int CoinCountDefault = 1;

    public int CoinWageDefault = 100;

    public Enums.CoinsType CoinTypeDefault = Enums.CoinsType.typeone;

    public float timeOutForPressAndHold = 0.2f;

    public int probabilityMortalPart = 50;

    public int MortalPartSwitcherGap = 1;

    [ShowField]
    public float delayBeforeClose = 0.2f;

    public int probMortFirstFllower = 50;

    [ShowField]
    public int CloseAllScenario = 500;

    public int coutOfPlatformsBeetweenTwoSwitcher = 9;

    public float TapThershold = 0.3f;

    public float waitBeforePLayStandPlayAnim = 0.001f;

    [ShowField]
    public float waitBeforeActivatePlatform = 0.7f;

    [ShowField]
    public int jumpSound = 1;

    [ShowField]
    public int ForceSkinId = -1;

    public int defaultCharacterId = 17;

    public int giftHintMax = 999;

    public float timedForcedAttackDelay = 0.7f;

    public float topAttackerTimedDelayMultiplier = 1f;

    /// <summary>
    /// Keys are the field names exactly as written, spellings included. Renaming a field means
    /// changing its key string in both JSON methods.
    /// </summary>
    public override void ToJsonObject( Hashtable json )
    {
        // Values are stored boxed as int or float, matching each field's type.
        json[ "SwipeThreshold" ] = SwipeThreshold;
        json[ "probabilityMortalPart" ] = probabilityMortalPart;
        json[ "MortalPartSwitcherGap" ] = MortalPartSwitcherGap;
        json[ "CameraAngle" ] = CameraAngle;
        json[ "CameraDistance" ] = CameraDistance;
        json[ "CameraRotateSpeed" ] = CameraRotateSpeed;
        json[ "CameraMoveSpeed" ] = CameraMoveSpeed;
        json[ "PlayerJumpTime" ] = PlayerJumpTime;
        json[ "WakeUpProbability" ] = WakeUpProbability;
        json[ "WakeUpStartDelay" ] = WakeUpStartDelay;
        json[ "HoldDelay" ] = HoldDelay;
        json[ "TimedPlatformDelay" ] = TimedPlatformDelay;
        json[ "delayBeforeClose" ] = delayBeforeClose;
        json[ "probMortFirstFllower" ] = probMortFirstFllower;
        json[ "TapThershold" ] = TapThershold;
        json[ "coutOfPlatformsBeetweenTwoSwitcher" ] = coutOfPlatformsBeetweenTwoSwitcher;
    }

    /// <summary>
    /// Each value is read only when its key is present, so a partial table updates only those
    /// fields. Ints go through GetInt32 and floats through GetFloat, matching the field types.
    /// </summary>
    public override void FromJson( Hashtable json )
    {
        // No range check is made: a probability of 150 or a negative delay is stored exactly as
        // given.
        if( json.Contains( "probabilityMortalPart" ) )
        {
            probabilityMortalPart = json.GetInt32( "probabilityMortalPart" );
        }

        if( json.Contains( "MortalPartSwitcherGap" ) )
        {
            MortalPartSwitcherGap = json.GetInt32( "MortalPartSwitcherGap" );
        }

        if( json.Contains( "CameraAngle" ) )
        {
            CameraAngle = json.GetFloat( "CameraAngle" );
        }

        if( json.Contains( "CameraDistance" ) )
        {
            CameraDistance = json.GetFloat( "CameraDistance" );
        }

        if( json.Contains( "CameraRotateSpeed" ) )
        {
            CameraRotateSpeed = json.GetFloat( "CameraRotateSpeed" );
        }

        if( json.Contains( "CameraMoveSpeed" ) )
        {
            CameraMoveSpeed = json.GetFloat( "CameraMoveSpeed" );
        }

        if( json.Contains( "PlayerJumpTime" ) )
        {
            PlayerJumpTime = json.GetFloat( "PlayerJumpTime" );
        }

        if( json.Contains( "WakeUpProbability" ) )
        {
            WakeUpProbability = json.GetInt32( "WakeUpProbability" );
        }

        if( json.Contains( "WakeUpStartDelay" ) )
        {
            WakeUpStartDelay = json.GetFloat( "WakeUpStartDelay" );
        }

        if( json.Contains( "HoldDelay" ) )
        {
            HoldDelay = json.GetFloat( "HoldDelay" );
        }

        // SwipeThreshold is read in a different position than it is written. The two methods are
        // linked by keys, not order, so this has no effect.
        if( json.Contains( "SwipeThreshold" ) )
        {
            SwipeThreshold = json.GetFloat( "SwipeThreshold" );
        }

        if( json.Contains( "TimedPlatformDelay" ) )
        {
            TimedPlatformDelay = json.GetFloat( "TimedPlatformDelay" );
        }

        if( json.Contains( "delayBeforeClose" ) )
        {
            delayBeforeClose = json.GetFloat( "delayBeforeClose" );
        }

        if( json.Contains( "TapThershold" ) )
        {
            TapThershold = json.GetFloat( "TapThershold" );
        }

        if( json.Contains( "probMortFirstFllower" ) )
        {
            probMortFirstFllower = json.GetInt32( "probMortFirstFllower" );
        }

        if( json.Contains( "coutOfPlatformsBeetweenTwoSwitcher" ) )
        {
            coutOfPlatformsBeetweenTwoSwitcher = json.GetInt32( "coutOfPlatformsBeetweenTwoSwitcher" );
        }
    }
}

/*
 * Manages the "win a character" tile and its reward draw. GetCurrentTileData shows a full button
 * once real coins reach the fixed price of 100. Below that, down to the notification threshold, it
 * shows a progress notification with the coins still needed, and below the threshold it disables
 * the tile. GetPriority ranks the tile from persisted per-kind game counters: start thresholds
 * apply before the tile's first show this session, gap thresholds after, and ShowInNext adds a
 * forced path. GetWinCharacter rolls, using a chance table keyed on the number of available
 * characters, for either a newly unlocked character or an already available one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class WinCharacterController : Singleton<WinCharacterController>, ITileComponent
{
    private TileData tileData;
    /// <summary>
    /// Result of the last GetWinCharacter call, reused by ShareCharacter and OnClickPlay.
    /// </summary>
    private UnlockCharacter lastReturnedUnlockCharacter;
    private bool forceShow = false;
    [HideInInspector]
    public bool canShow = false;
    private int countGame;
    private int playedGameCountForce = 0;
    [SerializeField]
    private AnaliticsEventTrigger onClickWinCharacterAnaliticsEventTrigger;
    [SerializeField]
    private AnaliticsEventTrigger winCharacterButtonShowAnaliticsEventTrigger;
        
    private string iconSpriteName = "icon_gift";
    private string iconEarned = "icon_crystal";
    private string characterCountKey = "character countKey";
    /// <summary>
    /// Tile kind currently in use; it stays none until the first GetCurrentTileData call.
    /// </summary>
    private Enums.TileType useTyleType;
    private bool disableTile = false;

    /// <summary>
    /// PlayerPrefs keys counting games played since the button counter or the notification counter
    /// was last zeroed.
    /// </summary>
    private const string _gamesPlayedButtonKey = "GamesPlayedWinCharacterButton";
    private const string _gamesPlayedNotificationKey = "GamesPlayedWinCharacterNotification";
    /// <summary>
    /// Set by OnTileShow for this session; once set, GetPriority compares the counter against the
    /// gap setting instead of the start setting.
    /// </summary>
    private bool isButtonSessionUse = false;
    private bool isNotificationSessionUse = false;
    /// <summary>
    /// GetPriority returns these when a threshold is not yet met; as private, unserialized fields
    /// they hold 0.
    /// </summary>
    private int newCharacterButtonPriorityLow;
    private int newCharacterNotificationPriorityLow;

    public event UpdateTileData TileDataRefresh;

    /// <summary>
    /// Each call re-reads real coins: at or above the price the tile is a button, between the
    /// notification price and the price it is a notification showing the difference, and below that
    /// it is disabled and keeps its last content. Example: price 100, notification price 60 and 75
    /// coins give a notification with 25 left.
    /// </summary>
    public TileData GetCurrentTileData()
    {
        if (tileData == null)
        {
            tileData = new TileData(this, Localization.Get("lbl_win_character"), iconSpriteName, Enums.TileType.button, Enums.TileColorShem.Orange, false);
        }
        if (currentCoins >= countCharacterPrice)
        {
            canShow = true;
            disableTile = false;
            tileData.UpdateTileData(Localization.Get("lbl_win_character"), iconSpriteName, Enums.TileType.button, Enums.TileColorShem.Orange, false);
        }
        else if (currentCoins < countCharacterPrice && currentCoins >= newCharacterNotificationPrice)
        {
            canShow = true;
            disableTile = false;
            tileData.UpdateTileData(Localization.Get("lbl_left_crystal"), iconSpriteName, iconEarned, countCharacterPrice - currentCoins, Enums.TileType.notification, Enums.TileColorShem.Orange, false);
        }
        else
        {
            canShow = false;
            disableTile = true;
        }
        // ResetParametrs runs before useTyleType is updated, so it zeroes the counter of the kind
        // being left. On the first call (none) it zeroes nothing, and OnCountChange adds one game
        // to both counters unless the tile is disabled. A new tileData starts as a button, so the
        // kind becomes button even when the first call disables the tile.
        if (tileData.TileType == Enums.TileType.button)
        {
            if (useTyleType == Enums.TileType.none || useTyleType == Enums.TileType.notification)
            {
                ResetParametrs();
                if (useTyleType == Enums.TileType.none)
                {
                    OnCountChange();
                }
                useTyleType = Enums.TileType.button;
            }
        }
        if (tileData.TileType == Enums.TileType.notification)
        {
            if (useTyleType == Enums.TileType.none || useTyleType == Enums.TileType.button)
            {
                ResetParametrs();
                if (useTyleType == Enums.TileType.none)
                {
                    OnCountChange();
                }
                useTyleType = Enums.TileType.notification;
            }
        }
        return tileData;
    }

    public string GetTileText()
    {
        return string.Empty;
    }

    /// <summary>
    /// countGame is never assigned and stays 0, so the forced priority applies from the first
    /// finished game after this call, provided the coins also reach the price.
    /// </summary>
    public void ShowInNext()
    {
        forceShow = true;
        playedGameCountForce = 0;
    }

    /// <summary>
    /// The forced path checks countOfCoins, whereas the tile content uses countOfCoinsReal.
    /// Example: button kind, not shown this session, start setting 3: with 2 games counted this
    /// returns the low priority, and with 3 it returns newCharacterButtonPriority.
    /// </summary>
    public int GetPriority()
    {
        if (forceShow && countGame < playedGameCountForce && CoinsController.Instance.countOfCoins >= countCharacterPrice)
        {
            return newCharacterButtonPriority;
        }
        // A disabled tile gets 0 unless the forced path above has already returned.
        if (disableTile)
        {
            return 0;
        }
        if (useTyleType == Enums.TileType.button)
        {
            if (isButtonSessionUse)
            {
                if (gamesPlayedForButton >= newCharacterButtonGap)
                {
                    return newCharacterButtonPriority;
                }
                else
                {
                    return newCharacterButtonPriorityLow;
                }
            }
            else
            {
                if (gamesPlayedForButton >= newCharacterButtonStart)
                {
                    return newCharacterButtonPriority;
                }
                else
                {
                    return newCharacterButtonPriorityLow;
                }
            }
        }
        else if (useTyleType == Enums.TileType.notification)
        {
            if (isNotificationSessionUse)
            {
                if (gamesPlayedForNotification >= newCharacterNotificationGap)
                {
                    return newCharacterNotificationPriority;
                }
                else
                {
                    return newCharacterNotificationPriorityLow;
                }
            }
            else
            {
                if (gamesPlayedForNotification >= newCharacterNotificationStart)
                {
                    return newCharacterNotificationPriority;
                }
                else
                {
                    return newCharacterNotificationPriorityLow;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Marks the current kind as used this session so that later priorities use the gap settings,
    /// and fires the show event only for the button. It then zeroes the current kind's counter.
    /// </summary>
    public void OnTileShow()
    {
        if(useTyleType == Enums.TileType.button)
        {
            isButtonSessionUse = true;
            winCharacterButtonShowAnaliticsEventTrigger.TriggerEvent();
        }
        else if (useTyleType == Enums.TileType.notification)
        {
            isNotificationSessionUse = true;
        }
        // A pending forced show is cleared only while it is still in effect.
        if (forceShow && countGame < playedGameCountForce)
        {
            forceShow = false;
            playedGameCountForce = 0;
        }
        ResetParametrs();
    }

    public void OnClickEvent()
    {
        ViewManager.Instance.ShowUnpackCharacterView();
        onClickWinCharacterAnaliticsEventTrigger.TriggerEvent();
    }

    private int winCharacterCount
    {
        get { return PlayerPrefs.GetInt("winCharacterCount", 0); }
        set
        {
            PlayerPrefs.SetInt("winCharacterCount", value);
            PlayerPrefs.Save();
        }
    }

    private List<CharacterDrop> newCharacterDropChance
    {
        get { return SettingsManager.Instance.settings.newCharacterDropChance; }
    }

    private int newCharacterNotificationPrice
    {
        get { return SettingsManager.Instance.settings.newCharacterNotificationPrice; }
    }
    private int newCharacterButtonStart
    {
        get { return SettingsManager.Instance.settings.newCharacterButtonStart; }
    }
    private int newCharacterButtonGap
    {
        get { return SettingsManager.Instance.settings.newCharacterButtonGap; }
    }
    private int newCharacterButtonPriority
    {
        get { return SettingsManager.Instance.settings.newCharacterButtonPriority; }
    }
    private int newCharacterNotificationStart
    {
        get { return SettingsManager.Instance.settings.newCharacterNotificationStart; }
    }
    private int newCharacterNotificationGap
    {
        get { return SettingsManager.Instance.settings.newCharacterNotificationGap; }
    }
    private int newCharacterNotificationPriority
    {
        get { return SettingsManager.Instance.settings.newCharacterNotificationPriority; }
    }
    private int currentCoins
    {
        get { return CoinsController.Instance.countOfCoinsReal; }
    }
    /// <summary>
    /// A fixed price, compared against both countOfCoinsReal and countOfCoins in this class.
    /// </summary>
    public int countCharacterPrice
    {
        get { return 100; }
    }
    private int gamesPlayedForButton
    {
        get { return PlayerPrefs.GetInt(_gamesPlayedButtonKey, 0); }
    }
    private int gamesPlayedForNotification
    {
        get { return PlayerPrefs.GetInt(_gamesPlayedNotificationKey, 0); }
    }

    [SerializeField] private AnaliticsEventTrigger characterUnlockedAnaliticsEventTrigger;

    private void Start()
    {
        ResetParametrs();
        PlayerController.onCountChange += OnCountChange;
    }

    /// <summary>
    /// When the coins reach the price and nothing listens to TileDataRefresh, the next show is
    /// forced through ShowInNext; when a listener exists, it is asked to refresh instead.
    /// </summary>
    public void OnCheckUpdateTile(int coins)
    {
        if (coins >= countCharacterPrice && TileDataRefresh == null)
        {
            ShowInNext();
        }

        if (TileDataRefresh != null)
        {
            TileDataRefresh(true);
        }
    }

    /// <summary>
    /// A finished game always counts toward the forced path, but it advances the per-kind counters
    /// only while the tile is enabled; both counters rise together, and GetPriority reads the one
    /// matching the kind in use.
    /// </summary>
    private void OnCountChange()
    {
        playedGameCountForce++;
        if (disableTile)
        {
            return;
        }
        PlayerPrefs.SetInt(_gamesPlayedButtonKey, PlayerPrefs.GetInt(_gamesPlayedButtonKey, 0) + 1);
        PlayerPrefs.SetInt(_gamesPlayedNotificationKey, PlayerPrefs.GetInt(_gamesPlayedNotificationKey, 0) + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Zeroes only the counter of the kind currently in useTyleType; with none, it only saves.
    /// </summary>
    private void ResetParametrs()
    {
        if (useTyleType == Enums.TileType.notification)
        {
            PlayerPrefs.SetInt(_gamesPlayedNotificationKey, 0);
        }
        if (useTyleType == Enums.TileType.button)
        {
            PlayerPrefs.SetInt(_gamesPlayedButtonKey, 0);
        }
        PlayerPrefs.Save();
    }

    private string GetLeftCoins()
    {
        return (countCharacterPrice - currentCoins) + " " + Localization.Get("lbl_left_crystal");
    }

    /// <summary>
    /// True when countOfCoins covers the price, that is, 100 or more.
    /// </summary>
    public bool CanUseNewCharacterAgain()
    {
        if (CoinsController.Instance.countOfCoins - countCharacterPrice >= 0)
        {
            return true;
        }
        return false;
    }

    public void ShareCharacter()
    {
        if (lastReturnedUnlockCharacter != null)
        {
            ShareController.Instance.ShareBestScore(Localization.Get("const_share_title"), string.Format(Localization.Get("const_share_win_character"), lastReturnedUnlockCharacter.characterConfig.name), lastReturnedUnlockCharacter.characterConfig.id);
        }
    }

    /// <summary>
    /// Rolls for a new character first. If none is still locked, GetNewCharacter returns null and
    /// an already available character is given instead, reported as not new. Each new unlock fires
    /// an analytics event numbered from a persisted counter that starts at 1 and is printed with
    /// two digits, as in Character:Unlocked:01 and then 02.
    /// </summary>
    public UnlockCharacter GetWinCharacter()
    {
        CharacterConfig charConfig = null;
        bool isNewCharacter = IsNewCharacterReturn();
        if (isNewCharacter)
        {
            charConfig = GetNewCharacter();
        }
        else
        {
            charConfig = GetOldCharacter();
        }
        if (charConfig == null)
        {
            charConfig = GetOldCharacter();
            isNewCharacter = false;
        }
        if (isNewCharacter)
        {
            int count = PlayerPrefs.GetInt(characterCountKey, 1);
            characterUnlockedAnaliticsEventTrigger.eventName = string.Format("Character:Unlocked:{0:00}", count);
            characterUnlockedAnaliticsEventTrigger.TriggerEvent();
            PlayerPrefs.SetInt(characterCountKey, ++count);
            PlayerPrefs.Save();
        }

        lastReturnedUnlockCharacter = new UnlockCharacter(charConfig, isNewCharacter);
        return lastReturnedUnlockCharacter;
    }

    /// <summary>
    /// Picks a random locked character, marks it Available and saves the character list; returns
    /// null when no character is locked.
    /// </summary>
    private CharacterConfig GetNewCharacter()
    {
        CharacterConfig charConfig = null;
        List<CharacterConfig> characterConfigs = new List<CharacterConfig>();
        for (int i = 0; i < CharactersConfig.Instance.characters.Count; i++)
        {
            if (CharactersConfig.Instance.characters[i].state == CharacterAvailability.Locked)
            {
                characterConfigs.Add(CharactersConfig.Instance.characters[i]);
            }
        }
        if (characterConfigs.Count > 0)
        {
            int index = Random.Range(0, characterConfigs.Count);
            charConfig = characterConfigs[index];
            CharactersConfig.Instance.characters.Find(p => p == charConfig).state = CharacterAvailability.Available;
            CharactersConfig.Instance.SaveCharactersInList();
        }
        return charConfig;
    }

    /// <summary>
    /// Each drop entry pairs an available-count threshold, stored in characterId, with a percent
    /// chance. The entry i-1 whose threshold range holds the count is used, and a count outside
    /// every range uses the last entry. Example: thresholds 0, 5, 10 with chances 80, 50, 20 and 7
    /// available select index 1; the roll, an integer from 1 to 100, succeeds when it is at most
    /// 50.
    /// </summary>
    private bool IsNewCharacterReturn()
    {
        int characterCount = CharactersConfig.Instance.GetAvailableCharactersCount();
        int targetDrop = (newCharacterDropChance.Count - 1);
        for (int i = 1; i < newCharacterDropChance.Count; i++)
        {
            if (characterCount >= (newCharacterDropChance[i - 1].characterId) && characterCount < (newCharacterDropChance[i].characterId))
            {
                targetDrop = (i - 1);
            }
        }
        return (Random.Range(1, 101) <= newCharacterDropChance[targetDrop].characterChanse);
    }

    /// <summary>
    /// Picks a random Available character; the integer Random.Range excludes its upper bound, so
    /// the index always falls inside a non-empty list.
    /// </summary>
    private CharacterConfig GetOldCharacter()
    {
        List<CharacterConfig> characterConfigs = new List<CharacterConfig>();
        for (int i = 0; i < CharactersConfig.Instance.characters.Count; i++)
        {
            if (CharactersConfig.Instance.characters[i].state == CharacterAvailability.Available)
            {
                characterConfigs.Add(CharactersConfig.Instance.characters[i]);
            }
        }
        return characterConfigs[Random.Range(0, characterConfigs.Count)];
    }

    /// <summary>
    /// Makes the last won character current; before any GetWinCharacter call, this does nothing.
    /// </summary>
    public void OnClickPlay()
    {
        if (lastReturnedUnlockCharacter != null)
        {
            CharacterController.Instance.CurrentCharacter = lastReturnedUnlockCharacter.characterConfig.id;
        }
    }
}

/// <summary>
/// Result pairing the drawn character with whether it was newly unlocked; the setters are private,
/// so only the constructor assigns them.
/// </summary>
public class UnlockCharacter
{
    public UnlockCharacter(CharacterConfig _characterConfig, bool _isNewCharacter)
    {
        characterConfig = _characterConfig;
        isNewCharacter = _isNewCharacter;
    }

    public CharacterConfig characterConfig { get; private set; }
    public bool isNewCharacter { get; private set; }
}

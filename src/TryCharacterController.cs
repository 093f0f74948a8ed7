/*
 * Runs the "try a character" offer. It decides when the offer tile may appear, picks a limited
 * random set of locked characters, lends one to the player for a number of games, and then
 * restores the previous character. Tile timing uses countGame and nextTimeForShow in memory plus
 * the persisted isStartExecuted flag. The previous character id is kept under the
 * PreviousCurrentCharacter key, where -1 means no trial is running. PlayerController.onCountChange
 * drives the game counters, and all limits and gaps come from SettingsManager settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TryCharacterController : Singleton<TryCharacterController>, ITileComponent
{
    private TileData tileData;
    public AnaliticsEventTrigger showTryCharacterAnaliticsEvent;
    public event UpdateTileData TileDataRefresh;
    private int countGame;
    private int nextTimeForShow;
    private bool isTempCharacterActivate = false;
    private CharacterConfig tempCharacterConfig;
    private int tryCountGame = 0;

    /// <summary>
    /// PreviousCurrentCharacter is persisted, so a trial left running by an earlier run is undone
    /// here; tempCharacterConfig is still null at this point, so no character state is relocked.
    /// </summary>
    public void Awake()
    {
        base.Awake();
        ResetCurrentCharacter();
    }
        
    private int tryCharacterMax
    {
        get { return SettingsManager.Instance.settings.tryCharacterMax; }
    }
    
    private int tryCharacterGames
    {
        get { return SettingsManager.Instance.settings.tryCharacterGames; }
    }
    
    private List<int> tryCharacterList
    {
        get { return SettingsManager.Instance.settings.tryCharacterList; }
    }
    
    public int tryCharacterBonusCurrency
    {
        get { return SettingsManager.Instance.settings.tryCharacterBonusCurrency; }
    }
    
    private int tryCharacterPanelStart
    {
        get { return SettingsManager.Instance.settings.tryCharacterPanelStart; }
    }
    
    private int tryCharacterPanelGamesGap
    {
        get { return SettingsManager.Instance.settings.tryCharacterPanelGamesGap; }
    }

    private int tryCharacterPanelTimeGap
    {
        get { return SettingsManager.Instance.settings.tryCharacterPanelTimeGap; }
    }

    private int tryCharacterPanelSessionStart
    {
        get { return SettingsManager.Instance.settings.tryCharacterPanelSessionStart; }
    }

    private int sessionCountAnalytic
    {
        get { return PlayerPrefs.GetInt("sessionCountAnalitics"); }
    }

    /// <summary>
    /// Built once, lazily, as a blue notification tile with empty text and icon; later calls return
    /// the same object.
    /// </summary>
    public TileData GetCurrentTileData()
    {
        if (tileData == null)
        {
            tileData = new TileData(this, string.Empty, string.Empty, Enums.TileType.notification, Enums.TileColorShem.Blue, false);
        }
        return tileData;
    }

    /// <summary>
    /// Returns 5 while a trial is running, 6 when IsAllowShow passes, and 0 otherwise; a passing
    /// IsAllowShow also restarts the gap counters, so this call changes state.
    /// </summary>
    public int GetPriority()
    {
        if (isTempCharacterActivate)
        {
            return 5;
        }
        if (IsAllowShow())
        {
            return 6;
        }
        return 0;
    }

    /// <summary>
    /// Persists that the first show happened and restarts both gaps. The next show then needs
    /// tryCharacterPanelGamesGap more games or tryCharacterPanelTimeGap more units of
    /// TimeUtils.GetTimeStamp.
    /// </summary>
    public void OnTileShow()
    {
        isStartExecuted = true;
        nextTimeForShow = TimeUtils.GetTimeStamp() + tryCharacterPanelTimeGap;
        countGame = 0;
        showTryCharacterAnaliticsEvent.TriggerEvent();
    }

    public void OnClickEvent()
    {
    }

    public string GetTileText()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns true only when no trial is active and no lent config is held, for example after
    /// buying the lent character clears both.
    /// </summary>
    public bool IsCurrentCharacterAllreadyBy()
    {
        if (!isTempCharacterActivate && tempCharacterConfig == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Candidates are locked characters, limited to ids in tryCharacterList when that list is
    /// non-empty. With more than tryCharacterMax candidates, distinct random indexes are drawn in
    /// draw order; otherwise all candidates are returned in config order. Example: 5 candidates
    /// with a max of 3 might give indexes 4, 0, 2.
    /// </summary>
    public List<CharacterConfig> GetAvailableCharacters()
    {
        List<CharacterConfig> characters = new List<CharacterConfig>();
        if (tryCharacterList.Count == 0)
        {
            characters = CharactersConfig.Instance.characters.FindAll(p => p.state == CharacterAvailability.Locked);
        }
        else
        {
            for (int i = 0; i < CharactersConfig.Instance.characters.Count; i++)
            {
                if (tryCharacterList.Contains(CharactersConfig.Instance.characters[i].id) && CharactersConfig.Instance.characters[i].state == CharacterAvailability.Locked)
                {
                    characters.Add(CharactersConfig.Instance.characters[i]);
                }
            }
        }
        List<int> indexes = new List<int>();
        if (characters.Count > tryCharacterMax)
        {
            // Duplicate draws are retried; the loop can finish because the candidates outnumber
            // tryCharacterMax in this branch.
            while (indexes.Count < tryCharacterMax)
            {
                int rand = Random.Range(0, characters.Count);
                if (!indexes.Contains(rand))
                {
                    indexes.Add(rand);
                }
            }
        }
        else
        {
            for (int i = 0; i < characters.Count; i++)
            {
                indexes.Add(i);
            }
        }
        List<CharacterConfig> res = new List<CharacterConfig>();
        for (int i = 0; i < indexes.Count; i++)
        {
            res.Add(characters[indexes[i]]);
        }
        return res;
    }

    public void OnSelectCharacter(CharacterConfig charactertConfig)
    {
        OnStartUseCharacter(charactertConfig);
    }

    /// <summary>
    /// Stored as 1 or 0 and saved at once, so once the tile has been shown, IsAllowShow applies the
    /// gap rules on later runs too.
    /// </summary>
    public bool isStartExecuted
    {
        get { return PlayerPrefs.GetInt("isStartTryCatchExecuted", 0) > 0; }
        set { PlayerPrefs.SetInt("isStartTryCatchExecuted", System.Convert.ToInt32(value)); PlayerPrefs.Save(); }
    }
    
    /// <summary>
    /// Nothing is offered without at least one candidate. Before the first show, the only condition
    /// is gameCountTotal reaching tryCharacterPanelStart. After it, gameCount must reach
    /// tryCharacterPanelSessionStart and either the games gap or the time gap must have passed.
    /// Example: with a games gap of 3, three counted games since the last show are enough even if
    /// the time gap has not passed.
    /// </summary>
    private bool IsAllowShow()
    {
        if (GetAvailableCharacters().Count >= 1)
        {
            if (isStartExecuted)
            {
                if (PlayerController.Instance.gameCount >= tryCharacterPanelSessionStart) 
                {
                    if (countGame >= tryCharacterPanelGamesGap || TimeUtils.GetTimeStamp() >= nextTimeForShow)
                    {
                        // Passing the check restarts both gaps at once, so an immediate second
                        // call fails this branch.
                        nextTimeForShow = TimeUtils.GetTimeStamp() + tryCharacterPanelTimeGap;
                        countGame = 0;
                        return true;
                    }
                }
            }
            else if(PlayerController.Instance.gameCountTotal >= tryCharacterPanelStart)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Schedules the first time gap from startup and subscribes to game-count and purchase events;
    /// DisableEventPurchase and ActivateEventPurchase remove and re-add only the purchase handler.
    /// </summary>
    private void Start()
    {
        nextTimeForShow = TimeUtils.GetTimeStamp() + tryCharacterPanelTimeGap;
        ResetParametrs();
        PlayerController.onCountChange += OnCountChange;
        ShopManager.OnProductPurchased += ShopManagerOnOnProductPurchased;
    }

    /// <summary>
    /// The lent config is cleared before ResetCurrentCharacter runs, so the previous character is
    /// restored while the bought character is not relocked.
    /// </summary>
    private void ShopManagerOnOnProductPurchased(Product product)
    {
        if(isTempCharacterActivate && tempCharacterConfig != null && tempCharacterConfig.sku == product.externalPrice.sku)
        {
            isTempCharacterActivate = false;
            tempCharacterConfig = null;
            ResetCurrentCharacter();
        }
    }
    
    /// <summary>
    /// Each finished game advances both the tile gap and the trial length. Example: with
    /// tryCharacterGames at 3, the third game after OnStartUseCharacter restores the previous
    /// character and relocks the lent one.
    /// </summary>
    private void OnCountChange()
    {
        countGame++;
        tryCountGame++;
        if (isTempCharacterActivate && tryCountGame >= tryCharacterGames)
        {
            ResetParametrs();
            ResetCurrentCharacter();
        }
    }

    private void ResetParametrs()
    {
        countGame = 0;
    }

    /// <summary>
    /// Marks the chosen character Available, saves the current character id for restoring, switches
    /// to the lent character and opens the game view; tryCountGame restarts so the trial is counted
    /// from here.
    /// </summary>
    private void OnStartUseCharacter(CharacterConfig _tempCharacterConfig)
    {
        isTempCharacterActivate = true;
        tempCharacterConfig = _tempCharacterConfig;
        tryCountGame = 0;
        _tempCharacterConfig.state = CharacterAvailability.Available;
        int currentCharacterId = CharacterController.Instance.CurrentCharacter;
        // This must be stored before CurrentCharacter changes; otherwise the lent id would be
        // saved as the one to restore.
        PlayerPrefs.SetInt("PreviousCurrentCharacter", (int)currentCharacterId);
        CharacterController.Instance.CurrentCharacter = _tempCharacterConfig.id;
        PlayerPrefs.Save();
        ViewManager.Instance.ShowGameView(true);
    }

    /// <summary>
    /// Returns early when the key holds -1. Otherwise it restores the saved id, sets the key back
    /// to -1 so the restore happens once, and relocks the lent character if one is still held.
    /// </summary>
    private void ResetCurrentCharacter()
    {
        if (PlayerPrefs.GetInt("PreviousCurrentCharacter", -1) == -1)
        {
            return;
        }
        isTempCharacterActivate = false;
        CharacterController.Instance.CurrentCharacter = PlayerPrefs.GetInt("PreviousCurrentCharacter");
        PlayerPrefs.SetInt("PreviousCurrentCharacter", -1);
        PlayerPrefs.Save();
        if (tempCharacterConfig != null)
        {
            tempCharacterConfig.state = CharacterAvailability.Locked;
            tempCharacterConfig = null;
        }
    }

    /// <summary>
    /// Performs the same restore as ResetCurrentCharacter, and also zeroes both game counters.
    /// </summary>
    public void ResetCurrentCharacterParam()
    {
        if (PlayerPrefs.GetInt("PreviousCurrentCharacter", -1) == -1)
        {
            return;
        }
        isTempCharacterActivate = false;
        CharacterController.Instance.CurrentCharacter = PlayerPrefs.GetInt("PreviousCurrentCharacter",SettingsManager.Instance.DefaultCharacterId);
        PlayerPrefs.SetInt("PreviousCurrentCharacter", -1);
        PlayerPrefs.Save();
        if (tempCharacterConfig != null)
        {
            tempCharacterConfig.state = CharacterAvailability.Locked;
            tempCharacterConfig = null;
        }
        countGame = 0;
        tryCountGame = 0;
    }

    public void DisableEventPurchase()
    {
        ShopManager.OnProductPurchased -= ShopManagerOnOnProductPurchased;
    }
    
    public void ActivateEventPurchase()
    {
        ShopManager.OnProductPurchased += ShopManagerOnOnProductPurchased;
    }

    /// <summary>
    /// Ends the trial without restoring: setting the key to -1 keeps the lent character current and
    /// makes later restore calls return early.
    /// </summary>
    public void BuyCharacter()
    {
        isTempCharacterActivate = false;
        countGame = 0;
        tryCountGame = 0;
        PlayerPrefs.SetInt("PreviousCurrentCharacter", -1);
        PlayerPrefs.Save();
    }

    public CharacterConfig GetCurrentTryCharacter()
    {
        if (tempCharacterConfig != null)
        {
            return tempCharacterConfig;
        }
        return null;
    }

    /// <summary>
    /// A trial counts as running whenever a non-negative previous id is stored; unlike
    /// isTempCharacterActivate, that value survives restarts.
    /// </summary>
    public bool isTryingCharacter()
    {
        return PlayerPrefs.GetInt("PreviousCurrentCharacter", -1) >= 0;
    }
}

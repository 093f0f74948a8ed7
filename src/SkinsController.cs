/*
 * Tracks which skin indices are unlocked and picks the skin for a run, creating an instance of its
 * prefab. Awake seeds the unlocked list from the skinsToUnlock config of every available
 * character, and the unlock and lock methods add or remove one character's skins.
 * GeneratePlatformPool chooses a skin id: a forced id from settings first, otherwise a random one
 * from the current character's list. It assigns that skin to CurrentSkin, which replaces the live
 * instance only when the prefab changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last instance that has run Awake.
    /// </summary>
    public static SkinsController Instance;
    public List<GameObject> skins = new List<GameObject>();


    /// <summary>
    /// Indices into skins that may be used; unlock and lock change it per character.
    /// </summary>
    private List<int> unlockedSkins = new List<int>();

    private GameObject currentSkin;
    private GameObject currentSkinPrefab;

    private int skinId;

    public GameObject CurrentSkin
    {
        get { return currentSkin; }
        // Assigning the current prefab again keeps the existing instance. A different prefab
        // destroys the old instance and creates a new one. In both cases CreateWeather is called
        // when the instance has a Skin component.
        set
        {
            if (currentSkinPrefab != value)
            {
                if (currentSkin != null)
                {
                    Destroy(currentSkin);
                }

                currentSkinPrefab = value;
                currentSkin = Instantiate(value);
            }
            if (currentSkin != null && currentSkin.GetComponent<Skin>() != null)
            {
                currentSkin.GetComponent<Skin>().CreateWeather();
            }
        }
    }

    public void Awake()
    {
        Instance = this;

        foreach (CharacterConfig config in CharactersConfig.Instance.characters)
        {
            CharacterSkinConfig skinConfig = CharacterSkinsConfig.Instance.GetCharacterSkinConfig(config.id);
            if (config.state == CharacterAvailability.Available && skinConfig != null)
            {
                foreach (int skin in skinConfig.skinsToUnlock)
                {
                    Instance.unlockedSkins.Add(skin);
                }
            }
        }
    }

    public void UnlockSkinForCharacter(int characterId)
    {
        CharacterSkinConfig config = CharacterSkinsConfig.Instance.GetCharacterSkinConfig(characterId);
        if (config != null)
        {
            foreach (int skin in config.skinsToUnlock)
            {
                if (!unlockedSkins.Contains(skin))
                    unlockedSkins.Add(skin);
            }
        }
    }

    public void LockSkinForCharacter(int characterId)
    {
        CharacterSkinConfig config = CharacterSkinsConfig.Instance.GetCharacterSkinConfig(characterId);
        if (config != null)
        {
            foreach (int skin in config.skinsToUnlock)
            {
                if (unlockedSkins.Contains(skin))
                    unlockedSkins.Remove(skin);
            }
        }
    }

    /// <summary>
    /// Returns the skinsToUse entries that are unlocked, in skinsToUse order. With no config or no
    /// skinsToUse it returns the unlockedSkins field itself rather than a copy, so changes made by
    /// a caller affect this controller.
    /// </summary>
    public List<int> GetAvaliableSkinsForCharacter(int characterId)
    {
        CharacterSkinConfig skinConfig = CharacterSkinsConfig.Instance.GetCharacterSkinConfig(characterId);
        if (skinConfig != null && skinConfig.skinsToUse != null)
        {
            List<int> currentSkinsToUnlock = new List<int>();
            foreach (int skin in skinConfig.skinsToUse)
            {
                if (unlockedSkins.Contains(skin))
                {
                    currentSkinsToUnlock.Add(skin);
                }
            }

            return currentSkinsToUnlock;
        }

        return unlockedSkins;
    }

    /// <summary>
    /// Returns a new copy of the character's skinsToUnlock without checking unlock state;
    /// GeneratePlatformPool uses it while a character is being tried.
    /// </summary>
    public List<int> GetUnlockedSkinsForCharacter(int characterId)
    {
        CharacterSkinConfig skinConfig = CharacterSkinsConfig.Instance.GetCharacterSkinConfig(characterId);
        if (skinConfig != null && skinConfig.skinsToUnlock != null)
        {
            return new List<int>(skinConfig.skinsToUnlock);
        }

        return unlockedSkins;
    }

    public void GeneratePlatformPool()
    {
        skinId = 0;
        // A forced id of 0 or more overrides every character rule.
        if(SettingsManager.Instance.ForceSkinId >= 0)
        {
            CurrentSkin = skins[SettingsManager.Instance.ForceSkinId];
            skinId = SettingsManager.Instance.ForceSkinId;
            return;
        }
        int characterId = CharacterController.Instance.CurrentCharacter;

        List<int> currentSkinsToUnlock = TryCharacterController.Instance.isTryingCharacter()
            ? GetUnlockedSkinsForCharacter(characterId)
            : GetAvaliableSkinsForCharacter(characterId);

        // An empty list falls back to skin 0.
        if (currentSkinsToUnlock.Count == 0)
        {
            CurrentSkin = skins[0];
            skinId = 0;
            return;
        }
        // Random.Range with int bounds excludes the maximum, so for the list [2,5] it yields 0 or
        // 1, selecting skin 2 or skin 5.
        int index = Random.Range(0, currentSkinsToUnlock.Count);
        CurrentSkin = skins[currentSkinsToUnlock[index]];
        skinId = currentSkinsToUnlock[index];
    }

    /// <summary>
    /// Id last chosen by GeneratePlatformPool; ThemeController uses it to pick themes.
    /// </summary>
    public int GetCurrentSkinId()
    {
        return skinId;
    }
}

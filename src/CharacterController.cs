/*
 * Resolves the stored character id to a config, falling back to the default id when no config
 * matches. It then gives that config's prefab, loaded from Resources, to PlayerController.
 */
using UnityEngine;

// The character the player plays: kept in PlayerPrefs, put on the PlayerController by Init.
public class CharacterController : Singleton<CharacterController>
{
    private const string pp_currentCharacter = "CurrentCharacter";

    private CharacterConfig loadedConfig;

    public int CurrentCharacter
    {
        // An unset key reads as the settings' default character id.
        get { return PlayerPrefs.GetInt(pp_currentCharacter, SettingsManager.Instance.DefaultCharacterId); }
        set
        {
            PlayerPrefs.SetInt(pp_currentCharacter, value);
            PlayerPrefs.Save();
        }
    }

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        int id = CurrentCharacter;
        CharacterConfig config = CharactersConfig.Instance.characters.Find(c => c.id == id);
        if (config == null)
        {
            config = CharactersConfig.Instance.characters.Find(c => c.id == SettingsManager.Instance.DefaultCharacterId);
        }

        // Returns early when that config is already on the player, so repeated Init calls do not
        // reload the prefab.
        if (config == loadedConfig)
        {
            return;
        }
        loadedConfig = config;
        PlayerController.Instance.SetCharacter(Resources.Load(config.path, typeof(GameObject)) as GameObject);
    }
}

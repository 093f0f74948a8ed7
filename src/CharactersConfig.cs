/*
 * Keeps the character list, including each character's availability, as a lazily created singleton
 * that is persisted in PlayerPrefs as JSON. On first access, Instance chooses the bundled
 * Characters resource, the saved copy, or a merge of the two, based on the build number stored
 * with the save. It then writes the result back. Other methods count, pick or unlock characters in
 * memory, and SaveCharactersInList persists them and reports the unlocked count to achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class CharactersConfig : JsonInterface
{
    /// <summary>
    /// PlayerPrefs key holding the JSON of the character list.
    /// </summary>
    private const string pp_characters = "CharactersConfig";
    /// <summary>
    /// PlayerPrefs key holding the build number that last wrote the list.
    /// </summary>
    private const string buildNumber = "buildNumber";

    private static CharactersConfig _instance;

    private List<CharacterConfig> _characters = new List<CharacterConfig>();

    public List<CharacterConfig> characters
    {
        get { return _characters; }
        set { _characters = value; }
    }

    /// <summary>
    /// The list is persisted first, then the achievement parameter is set to the number of
    /// Available characters.
    /// </summary>
    public void SaveCharactersInList()
    {
        PlayerPrefs.SetString(pp_characters, ToJsonString());
        PlayerPrefs.Save();

        AchievementsManager.Instance.SetParameterValue(AchievementParameters.UnlockedCharacters, GetAvailableCharactersCount());
    }

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("Characters"))
        {
            characters = ((ArrayList)json["Characters"]).toList<CharacterConfig>();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["Characters"] = characters;
    }

    public static CharactersConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CharactersConfig();
                // Three sources are possible. With no save, the bundled file is used. A save from
                // an older build is merged with the bundled file; otherwise the save is used as
                // is. PlayerPrefs.GetInt returns 0 for a missing key, so a save without a build
                // number is merged. Example: a saved build of 10 with a current build of 11 gives
                // a merge.
                if (PlayerPrefs.HasKey(pp_characters))
                {
                    if (PlayerPrefs.GetInt(buildNumber) < Version.BuildNumber)
                    {
                        Debug.Log("merge-----------------------------------------------------*");
                        TextAsset configFile = Resources.Load("Characters", typeof(TextAsset)) as TextAsset;
                        _instance = Merge(configFile.text.toObject<CharactersConfig>(), PlayerPrefs.GetString(pp_characters).toObject<CharactersConfig>());
                    }
                    else
                    {
                        Debug.Log("prefs-----------------------------------------------------*");
                        _instance = PlayerPrefs.GetString(pp_characters).toObject<CharactersConfig>();
                    }
                }
                else
                {
                    Debug.Log("file-----------------------------------------------------*");
                    TextAsset configFile = Resources.Load("Characters", typeof(TextAsset)) as TextAsset;
                    _instance = configFile.text.toObject<CharactersConfig>();
                }

                // The chosen result and the current build number are always written back, so the
                // next launch on the same build reads the save directly.
                PlayerPrefs.SetInt(buildNumber, Version.BuildNumber);
                PlayerPrefs.SetString(pp_characters, _instance.ToJsonString());
                PlayerPrefs.Save();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Order and membership come from the bundled list. A saved entry with the same id replaces the
    /// bundled one, which keeps player progress. Ids present only in the save are dropped.
    /// </summary>
    private static CharactersConfig Merge(CharactersConfig newConfig, CharactersConfig oldConfig)
    {
        CharactersConfig charactersConfig = new CharactersConfig();
        foreach (CharacterConfig cc in newConfig.characters)
        {
            var oldCc = oldConfig.characters.Find(x => x.id == cc.id);
            if (oldCc != null)
            {
                charactersConfig.characters.Add(oldCc);
            }
            else
            {
                charactersConfig.characters.Add(cc);
            }
        }

        return charactersConfig;
    }

    public int GetAvailableCharactersCount()
    {
        return characters.FindAll(cc => cc.state == CharacterAvailability.Available).Count;
    }

    public int GetRandomAvailableCharacterId()
    {
        List<CharacterConfig> availableCharacters = characters.FindAll(cc => cc.state == CharacterAvailability.Available);
        // The int overload of Random.Range excludes its upper bound. With no Available characters
        // it returns 0, and the indexing then throws.
        int randomIndex = UnityEngine.Random.Range(0, availableCharacters.Count);
        return availableCharacters[randomIndex].id;
    }

    public int GetCharactersCount()
    {
        return characters.Count;
    }

    public string GetPathById(int id)
    {
        // An unknown id makes Find return null, and reading .path then throws.
        return characters.Find(l => l.id == id).path;
    }

    /// <summary>
    /// This changes memory only; nothing is persisted until SaveCharactersInList runs.
    /// </summary>
    public void UnlockAllCharacter()
    {
        for (int i = 0; i < _characters.Count; i++)
        {
            _characters[i].state = CharacterAvailability.Available;
        }
    }
}

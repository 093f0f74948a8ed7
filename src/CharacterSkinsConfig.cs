/*
 * Holds per-character skin lists read once from the CharacterSkins text resource.
 * CharacterSkinsConfig.Instance parses that resource on first access into a list of
 * CharacterSkinConfig entries. Callers then look up one entry by character id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterSkinConfig : JsonInterface
{
    public int characterId;
    public int[] skinsToUnlock;
	public int[] skinsToUse;

    /// <summary>
    /// Each key is optional, and an absent key leaves the default: id 0 or a null array.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("CharacterId"))
        {
            characterId = (int)json["CharacterId"];
        }

        if (json.Contains("SkinsToUnlock"))
        {
            // ArrayList.ToArray(typeof(int)) throws InvalidCastException if any element is not a
            // boxed int.
            skinsToUnlock = ((ArrayList)json["SkinsToUnlock"]).ToArray(typeof(int)) as int[];
        }
		
		if (json.Contains("SkinsToUse"))
        {
            skinsToUse = ((ArrayList)json["SkinsToUse"]).ToArray(typeof(int)) as int[];
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
    }
}

public class CharacterSkinsConfig : JsonInterface
{
    private static CharacterSkinsConfig _instance;

    List<CharacterSkinConfig> characterSkins = new List<CharacterSkinConfig>();

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("CharacterSkins"))
        {
            characterSkins = ((ArrayList)json["CharacterSkins"]).toList<CharacterSkinConfig>();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
    }

    /// <summary>
    /// Loaded lazily on first access. The empty instance created first is replaced by the parsed
    /// one.
    /// </summary>
    public static CharacterSkinsConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CharacterSkinsConfig();
                TextAsset configFile = Resources.Load("CharacterSkins", typeof(TextAsset)) as TextAsset;
                _instance = configFile.text.toObject<CharacterSkinsConfig>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns null for an unknown id. If ids repeat, the first entry wins.
    /// </summary>
    public CharacterSkinConfig GetCharacterSkinConfig(int characterId)
    {
        return characterSkins.Find(x => x.characterId == characterId);
    }
}

/*
 * Loads and saves the level scenario list held on SettingsManager.Instance, under the
 * "LevelScenario" key of a JSON hashtable. On load, the stored value is turned into a key-to-entry
 * table whether it arrives as a keyed table or as a list. The shared list is then cleared, and
 * each entry becomes a LevelScenario whose object class is chosen by the entry's "type" string. On
 * save, each scenario's JSON is written under its integer ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelData : JsonInterface
{
    /// <summary>
    /// Reads and writes go straight to the shared SettingsManager list, so loading here replaces
    /// what every other user of that list sees.
    /// </summary>
    private List<LevelScenario> levelScenario
    {
        get
        {
            return SettingsManager.Instance.levelScenario;
        }
        set
        {
            SettingsManager.Instance.levelScenario = value;
        }
    }

    public override void FromJson( Hashtable json )
    {
        if( json.Contains( "LevelScenario" ) )
        {
            LevelScenarioFromJson( json[ "LevelScenario" ] );
        }
    }

    public override void ToJsonObject( Hashtable json )
    {
        json[ "LevelScenario" ] = LevelScenarioToJson();
    }

    private void LevelScenarioFromJson( object json )
    {
        Hashtable tempHashtable = new Hashtable();
        // An ArrayList is keyed by position as 0, 1, 2 and so on. Any other type leaves the table
        // empty, and the list is then only cleared.
        if (json is Hashtable)
            tempHashtable = json as Hashtable;
        else if (json is ArrayList)
            for (int i = 0; i < (json as ArrayList).Count; i++)
                tempHashtable[i] = (json as ArrayList)[i];

        levelScenario.Clear();
        foreach (var item in tempHashtable.Keys)
        {
            // Each key goes through Convert.ToInt32, so a string key "3" becomes ID 3. The cast
            // selects the Hashtable overload, and it throws InvalidCastException for an entry that
            // isn't a Hashtable.
            levelScenario.Add(new LevelScenario(Convert.ToInt32(item), LevelScenarioFromJson((Hashtable)tempHashtable[item])));
        }
    }

    /// <summary>
    /// A missing or unrecognised "type" returns null, and the caller still adds a LevelScenario
    /// holding that null.
    /// </summary>
    private Objects LevelScenarioFromJson( Hashtable json )
    {
        if( json.Contains( "type" ) )
        {
            if( json.GetString( "type" ) == TypeOfScenario.MortalScenario.ToString() )
            {
                return new MortalScenario( json );
            }
            else if( json.GetString( "type" ) == TypeOfScenario.LevelBuilder.ToString() )
            {
                return new LevelBuilderScenario( json );
            }
            else if( json.GetString( "type" ) == TypeOfScenario.ConfigurateWithWage.ToString() )
            {
                return new ConfigurateWithWageObjectScenario( json );
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    private Hashtable LevelScenarioToJson()
    {
        Hashtable tempHash = new Hashtable();
        foreach( LevelScenario item in levelScenario )
        {
            // IDs are the keys, so when two scenarios share an ID only the last one is kept. A
            // scenario with no object stores null.
            tempHash[ item.levelScenarioID ] = item.ToJson();
        }

        return tempHash;
    }
}

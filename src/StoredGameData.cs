using System.Collections;

// an interrupted game kept by UserPrefs; its values are kept as read
public class StoredGameData : JsonInterface
{
    public Hashtable data = new Hashtable();

    public override void FromJson(Hashtable json)
    {
        data = json;
    }

    public override void ToJsonObject(Hashtable json)
    {
        foreach (DictionaryEntry entry in data)
        {
            json[entry.Key] = entry.Value;
        }
    }
}

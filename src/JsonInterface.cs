/*
 * Base for objects that read themselves from and write themselves to a MiniJSON Hashtable.
 * Subclasses fill FromJson and ToJsonObject; ToJsonString passes the object through ToJsonValue,
 * which turns it into plain Hashtables and ArrayLists before MiniJSON encodes the result.
 */
using System.Collections;

public abstract class JsonInterface
{
    public abstract void FromJson(Hashtable json);

    public abstract void ToJsonObject(Hashtable json);

    public string ToJsonString()
    {
        return MiniJSON.jsonEncode(ToJsonValue(this));
    }

    private static object ToJsonValue(object value)
    {
        if (value is JsonInterface)
        {
            Hashtable json = new Hashtable();
            ((JsonInterface)value).ToJsonObject(json);
            // Recursing on the filled table also converts any nested JsonInterface, dictionary or
            // list values the subclass put into it.
            return ToJsonValue(json);
        }

        if (value is IDictionary)
        {
            Hashtable result = new Hashtable();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                result[entry.Key] = ToJsonValue(entry.Value);
            }
            return result;
        }

        if (value is IList)
        {
            ArrayList result = new ArrayList();
            foreach (object item in (IList)value)
            {
                result.Add(ToJsonValue(item));
            }
            return result;
        }

        return value;
    }
}

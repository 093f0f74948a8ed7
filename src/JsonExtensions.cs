/*
 * Turns MiniJSON output into typed objects. toObject decodes text and fills a new T through
 * FromJson, toList does the same for each Hashtable in an ArrayList, and asList only casts each
 * item. The Get helpers convert Hashtable values with the invariant culture, so parsing does not
 * depend on the machine's locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public static class JsonExtensions
{
    public static T toObject<T>(this string text) where T : JsonInterface, new()
    {
        Hashtable json = MiniJSON.jsonDecode(text) as Hashtable;
        // Text that does not decode to a JSON object, for example an array, gives null rather than
        // an empty T.
        if (json == null)
        {
            return null;
        }

        T result = new T();
        result.FromJson(json);
        return result;
    }

    public static List<T> toList<T>(this ArrayList list) where T : JsonInterface, new()
    {
        if (list == null)
        {
            // A null list gives null, not an empty list.
            return null;
        }

        List<T> result = new List<T>();
        foreach (object item in list)
        {
            T element = new T();
            // Each item must be a Hashtable; any other item makes this cast throw.
            element.FromJson((Hashtable)item);
            result.Add(element);
        }
        return result;
    }

    public static List<T> asList<T>(this ArrayList list)
    {
        if (list == null)
        {
            return null;
        }

        List<T> result = new List<T>();
        foreach (object item in list)
        {
            // A plain cast with no conversion, so every item must already be a T.
            result.Add((T)item);
        }
        return result;
    }

    public static int GetInt32(this Hashtable json, string key)
    {
        // Convert turns a missing key into 0 and rounds fractions to the nearest even number, so
        // 2.5 becomes 2.
        return Convert.ToInt32(json[key], CultureInfo.InvariantCulture);
    }

    public static float GetFloat(this Hashtable json, string key)
    {
        return Convert.ToSingle(json[key], CultureInfo.InvariantCulture);
    }

    public static bool GetBoolean(this Hashtable json, string key)
    {
        return Convert.ToBoolean(json[key], CultureInfo.InvariantCulture);
    }

    public static string GetString(this Hashtable json, string key)
    {
        object value = json[key];
        // Unlike the other getters, a missing key or null value gives null here, not a default.
        return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

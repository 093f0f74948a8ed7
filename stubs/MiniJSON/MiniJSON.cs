// Stand-in for the MiniJSON script (JSON text <-> Hashtable/ArrayList), written from this game's callers.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
    // JSON text to Hashtable / ArrayList / string / bool / null; integral numbers as int (long when too big), others as double.
    // Text that is not valid JSON gives null.
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        int index = 0;
        object value;
        if (!ParseValue(json, ref index, out value))
        {
            return null;
        }
        SkipWhite(json, ref index);
        return index == json.Length ? value : null;
    }

    // Hashtable/IDictionary, ArrayList/IList, string, bool, numbers, enums (as numbers) and null; anything else as its ToString text.
    public static string jsonEncode(object json)
    {
        StringBuilder builder = new StringBuilder();
        Encode(json, builder);
        return builder.ToString();
    }

    // String keys hash alike on every run (as on Unity's Mono), so a decoded table's order is repeatable.
    private sealed class StableKeys : IEqualityComparer
    {
        public static readonly StableKeys Comparer = new StableKeys();

        public new bool Equals(object x, object y)
        {
            return object.Equals(x, y);
        }

        public int GetHashCode(object key)
        {
            string text = key as string;
            if (text == null)
            {
                return key.GetHashCode();
            }
            int hash = 17;
            foreach (char c in text)
            {
                hash = hash * 31 + c;
            }
            return hash;
        }
    }

    private static void SkipWhite(string json, ref int index)
    {
        while (index < json.Length && char.IsWhiteSpace(json[index]))
        {
            index++;
        }
    }

    private static bool ParseValue(string json, ref int index, out object value)
    {
        value = null;
        SkipWhite(json, ref index);
        if (index >= json.Length)
        {
            return false;
        }
        char c = json[index];
        if (c == '{')
        {
            Hashtable table = new Hashtable(StableKeys.Comparer);
            value = table;
            index++;
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == '}')
            {
                index++;
                return true;
            }
            while (true)
            {
                SkipWhite(json, ref index);
                string key;
                object item;
                if (index >= json.Length || json[index] != '"' || !ParseString(json, ref index, out key))
                {
                    return false;
                }
                SkipWhite(json, ref index);
                if (index >= json.Length || json[index++] != ':' || !ParseValue(json, ref index, out item))
                {
                    return false;
                }
                table[key] = item;
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    return false;
                }
                c = json[index++];
                if (c == '}')
                {
                    return true;
                }
                if (c != ',')
                {
                    return false;
                }
            }
        }
        if (c == '[')
        {
            ArrayList list = new ArrayList();
            value = list;
            index++;
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == ']')
            {
                index++;
                return true;
            }
            while (true)
            {
                object item;
                if (!ParseValue(json, ref index, out item))
                {
                    return false;
                }
                list.Add(item);
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    return false;
                }
                c = json[index++];
                if (c == ']')
                {
                    return true;
                }
                if (c != ',')
                {
                    return false;
                }
            }
        }
        if (c == '"')
        {
            string text;
            bool ok = ParseString(json, ref index, out text);
            value = text;
            return ok;
        }
        if (c == '-' || char.IsDigit(c))
        {
            return ParseNumber(json, ref index, out value);
        }
        if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
        {
            index += 4;
            value = true;
            return true;
        }
        if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
        {
            index += 5;
            value = false;
            return true;
        }
        if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
        {
            index += 4;
            return true;
        }
        return false;
    }

    private static bool ParseString(string json, ref int index, out string value)
    {
        value = null;
        StringBuilder builder = new StringBuilder();
        index++;
        while (index < json.Length)
        {
            char c = json[index++];
            if (c == '"')
            {
                value = builder.ToString();
                return true;
            }
            if (c != '\\')
            {
                builder.Append(c);
                continue;
            }
            if (index >= json.Length)
            {
                return false;
            }
            c = json[index++];
            switch (c)
            {
                case '"': case '\\': case '/': builder.Append(c); break;
                case 'b': builder.Append('\b'); break;
                case 'f': builder.Append('\f'); break;
                case 'n': builder.Append('\n'); break;
                case 'r': builder.Append('\r'); break;
                case 't': builder.Append('\t'); break;
                case 'u':
                    int code;
                    if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    {
                        return false;
                    }
                    builder.Append((char)code);
                    index += 4;
                    break;
                default: return false;
            }
        }
        return false;
    }

    private static bool ParseNumber(string json, ref int index, out object value)
    {
        int start = index;
        bool integral = true;
        while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
        {
            if (json[index] == '.' || json[index] == 'e' || json[index] == 'E')
            {
                integral = false;
            }
            index++;
        }
        string text = json.Substring(start, index - start);
        value = null;
        // Integral text comes back here as an int, or a long when it does not fit. The
        // Hashtable-based MiniJSON script returns every number as a double.
        if (integral)
        {
            int i;
            long l;
            if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
            {
                value = i;
                return true;
            }
            if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
            {
                value = l;
                return true;
            }
        }
        double d;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            value = d;
            return true;
        }
        return false;
    }

    private static void Encode(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string || value is char)
        {
            EncodeString(value.ToString(), builder);
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                EncodeString(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), builder);
                builder.Append(':');
                Encode(entry.Value, builder);
            }
            builder.Append('}');
        }
        else if (value is IList)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                Encode(item, builder);
            }
            builder.Append(']');
        }
        else if (value is Enum)
        {
            builder.Append(Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())), CultureInfo.InvariantCulture));
        }
        else if (value is float || value is double)
        {
            double d = Convert.ToDouble(value);
            builder.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ulong || value is ushort || value is decimal)
        {
            builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            EncodeString(value.ToString(), builder);
        }
    }

    private static void EncodeString(string text, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }
}

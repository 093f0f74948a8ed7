// Stand-in for the MiniJsonExtensions helpers that ship with the MiniJSON script, written from this game's callers.
using System.Collections;

public static class MiniJsonExtensions
{
    // A JSON array as an ArrayList; null when the text is not one.
    public static ArrayList arrayListFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as ArrayList;
    }
}

// Stand-in for NGUI's Localization (headless, for this game's scripts).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	private static Dictionary<string, string> mTexts;

	public static string Get(string key)
	{
		if (mTexts == null) Load();
		string text;
		return key != null && mTexts.TryGetValue(key, out text) ? text : key;
	}

	private static void Load()
	{
		mTexts = new Dictionary<string, string>();
		// One key = value table; NGUI's Localization holds texts per selectable language.
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			mTexts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
}

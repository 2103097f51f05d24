// Stand-in for NGUI (outside UI library, not rebuilt): Localization, texts by key from Resources/Localization.csv.
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
	// Only English is shipped: the file's columns are KEY,English.
	public static string language = "English";

	static Dictionary<string, string> mTexts;

	// The text for key, or the key itself.
	public static string Get(string key)
	{
		if (mTexts == null)
		{
			Load();
		}
		string text;
		return mTexts.TryGetValue(key, out text) ? text : key;
	}

	// One "KEY,text" per line; a text holding commas is quoted, with "" for a quote.
	static void Load()
	{
		mTexts = new Dictionary<string, string>();
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"));
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] keyText = lines[i].Split(',', 2);
			string text = keyText[1];
			if (text.StartsWith("\""))
			{
				text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
			}
			mTexts[keyText[0]] = text;
		}
	}
}

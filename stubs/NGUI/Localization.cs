// Stand-in for NGUI (outside UI library, not rebuilt): Localization, texts by key from Resources/Localization.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
	static string mLanguage = "English";
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;

	// Column of the header "KEY,English,..." to read; an unknown language reads English.
	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	// The text for key in the current language (English where that cell is empty), or the key itself.
	public static string Get(string key)
	{
		Load();
		string[] vals;
		if (key == null || !mDictionary.TryGetValue(key, out vals))
		{
			return key;
		}
		int index = Array.IndexOf(mLanguages, mLanguage);
		if (index < 0 || index >= vals.Length || vals[index] == "")
		{
			index = 0;
		}
		return index < vals.Length ? vals[index] : key;
	}

	static void Load()
	{
		if (mDictionary != null)
		{
			return;
		}
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
		if (!File.Exists(path))
		{
			return;
		}
		List<List<string>> rows = ReadCsv(File.ReadAllText(path));
		if (rows.Count == 0)
		{
			return;
		}
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; ++i)
		{
			List<string> row = rows[i];
			if (row.Count > 1 && row[0] != "")
			{
				mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
			}
		}
	}

	// RFC 4180 style: fields separated by commas, quoted fields may hold commas, quotes ("") and line breaks.
	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					++i;
				}
				else if (c == '"')
				{
					quoted = false;
				}
				else
				{
					field.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\r')
			{
				field.Append(c);
			}
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}

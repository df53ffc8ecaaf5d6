using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized strings read from the TextAsset Resources/Language/English: "[Sheet]" lines start a
/// sheet, "KEY=text" lines add a string ("\n" in text is a line break). A key that is not found
/// comes back as the key.
/// </summary>
public static class Language
{
	public static Action LanguageUpdated;

	static Dictionary<string, string> strings;

	static void Load()
	{
		strings = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Language/English") as TextAsset;
		string sheet = "Default";
		foreach (string rawLine in (asset != null ? asset.text : "").Split('\n'))
		{
			string line = rawLine.Trim();
			int equals = line.IndexOf('=');
			if (line.StartsWith("[") && line.EndsWith("]"))
				sheet = line.Substring(1, line.Length - 2);
			else if (equals > 0)
			{
				string key = line.Substring(0, equals).Trim();
				string text = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
				strings[key + ":" + sheet] = text;
				if (!strings.ContainsKey(key))
					strings[key] = text;
			}
		}
		if (LanguageUpdated != null)
			LanguageUpdated();
	}

	/// <summary>The string of key in the Default sheet, or else of the first sheet that has it.</summary>
	public static string Get(string key)
	{
		return Get(key, "Default");
	}

	/// <summary>The string of key in sheet, or else as in Get(key).</summary>
	public static string Get(string key, string sheet)
	{
		if (strings == null)
			Load();
		string text;
		if (strings.TryGetValue(key + ":" + sheet, out text) || strings.TryGetValue(key, out text))
			return text;
		return key;
	}

	public static UnityEngine.Object GetAsset(string name, Type type)
	{
		return Resources.Load(name, type);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts and skins of the current language. Each language is one data file in Resources: a line
/// "[table]" starts a table, and each "key = text" line below it is one text ("\n" for a line break).
/// </summary>
public static class Localizer {
	public enum Language { English, Japanese }

	public static Language appLanguage = Language.English;

	public static Dictionary<string, GUISkin> Skins = new Dictionary<string, GUISkin> {
		{ "nsskin", new GUISkin { name = "nsskin" } },
		{ "menu", new GUISkin { name = "menu" } },
		{ "thinkgear", new GUISkin { name = "thinkgear" } },
	};

	public static Dictionary<string, Dictionary<string, string>> Content = Load(Language.English);

	public static void SetLanguage (Language language) {
		Content = Load(language);
		appLanguage = language;
		GameHelper.SendMessageToAll("OnLanguageChanged");
	}

	static Dictionary<string, Dictionary<string, string>> Load (Language language) {
		var tables = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> table = null;
		foreach (string line in ((TextAsset) Resources.Load(language.ToString())).text.Split('\n')) {
			string text = line.Trim();
			if (text.StartsWith("[")) tables[text.Trim('[', ']')] = table = new Dictionary<string, string>();
			else if (text.Contains("=")) {
				int split = text.IndexOf('=');
				table[text.Substring(0, split).Trim()] = text.Substring(split + 1).Trim().Replace("\\n", "\n");
			}
		}
		return tables;
	}
}

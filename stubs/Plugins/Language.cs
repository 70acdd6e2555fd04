// Stand-in for the localization package: strings from Resources/Languages/<CODE>.json, the choice kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public enum LanguageCode { EN, FR, IT, DE, ES, ZH, JA }

public static class Language
{
	static LanguageCode current;
	static Dictionary<string, string> strings;

	static void Load(string code)
	{
		if (!Enum.TryParse(code, true, out current)) current = LanguageCode.EN;
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + current);
		strings = asset == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
	}

	public static string Get(string key)
	{
		if (strings == null) Load(PlayerPrefs.GetString("language", "EN"));
		string s;
		return key != null && strings.TryGetValue(key, out s) ? s : key;
	}

	public static LanguageCode CurrentLanguage()
	{
		if (strings == null) Load(PlayerPrefs.GetString("language", "EN"));
		return current;
	}

	public static void SwitchLanguage(string code)
	{
		Load(code);
		PlayerPrefs.SetString("language", current.ToString());
		PlayerPrefs.Save();
		Debug.Log("[language] " + current);
	}
}

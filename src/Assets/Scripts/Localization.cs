using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

// The game's strings, one file per language: Resources/Localization/<Language>.json, a flat
// key -> text object. English is loaded first and stays the fallback; a missing key reads as itself.
public class Localization : GartaNix.Singleton<Localization>
{
	private const string FOLDER = "Localization/";

	private readonly Dictionary<string, string> m_fallback = new Dictionary<string, string>();
	private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

	public Localization()
	{
		Load(Language.English, m_fallback);
	}

	public void SetLanguage(Language language)
	{
		m_strings.Clear();
		if (language != Language.English)
			Load(language, m_strings);
	}

	public string GetString(string key)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;
		string text;
		if (m_strings.TryGetValue(key, out text) || m_fallback.TryGetValue(key, out text))
			return text;
		return key;
	}

	private static bool Load(Language language, Dictionary<string, string> into)
	{
		TextAsset asset = Resources.Load<TextAsset>(FOLDER + language);
		if (asset == null)
		{
			Debug.LogWarning("[Localization] no strings for " + language);
			return false;
		}
		JSONNode node = JSON.Parse(asset.text);
		foreach (string key in node.Keys)
			into[key] = node[key].Value;
		return true;
	}
}

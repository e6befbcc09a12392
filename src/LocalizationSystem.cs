using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key and language, read from the Resources table Data/Localization: tab-separated, a
/// header row, then one row per key with one column per language in LocalizationOption's order.
/// An empty cell falls back to English, and a key missing from the table answers as itself. The
/// chosen language is the "Localization" preference LocalizationOption stores.
/// </summary>
public class LocalizationSystem : Singleton<LocalizationSystem>
{
	public const int LANGUAGES_COUNT = 11;

	public int langI { get; private set; }

	public event Action LanguageChangedEvent = () => { };

	private readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	public LocalizationSystem()
	{
		langI = Mathf.Clamp(PlayerPrefs.GetInt("Localization", 0), 0, LANGUAGES_COUNT - 1);
		LoadTable();
	}

	private void LoadTable()
	{
		TextAsset table = Resources.Load<TextAsset>("Data/Localization");
		if (table == null)
		{
			Debug.LogError("Localization table Data/Localization not found");
			return;
		}

		string[] lines = table.text.Split('\n');
		// The first row names the languages.
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0)
				continue;
			string[] cells = line.Split('\t');
			var row = new string[LANGUAGES_COUNT];
			for (int l = 0; l < LANGUAGES_COUNT && l + 1 < cells.Length; l++)
				row[l] = cells[l + 1].Replace("\\n", "\n");
			texts[cells[0]] = row;
		}
	}

	public string GetText(string key)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		string[] row;
		if (!texts.TryGetValue(key, out row))
			return key;
		if (!string.IsNullOrEmpty(row[langI]))
			return row[langI];
		return string.IsNullOrEmpty(row[0]) ? key : row[0];
	}

	public void ChangeLanguage(int index)
	{
		langI = Mathf.Clamp(index, 0, LANGUAGES_COUNT - 1);
		LanguageChangedEvent();
	}
}

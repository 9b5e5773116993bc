// Stand-in for NGUI's NGUITools and Localization: activation helpers, AddChild, and the game's text table.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume { get; set; } = 1f;

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	// Turning on: the object, and its children too when none of them is on (all the way down, by the same rule).
	public static void SetActive(GameObject go, bool state)
	{
		if (!go) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
	}

	// A copy of prefab (or a new empty object) under parent, at its origin, on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}

// The table is Application.dataPath/Resources/Localization.txt, a CSV: "KEY,<language>,<language>..." then a key and its
// text in each language a line; fields may be quoted ("" for a quote; commas and line breaks inside), \n is a line break.
// A missing key gives the key.
public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTable;
	static string mLanguage;

	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value); // as NGUI's: the choice is kept for the next start
		}
	}

	public static string Get(string key)
	{
		return Get(key, language);
	}

	// The game's LocalizationTag values are keys by their names.
	public static string Get(System.Enum key)
	{
		return Get(key.ToString(), language);
	}

	public static string Get(string key, string language)
	{
		Load();
		string[] texts;
		int col = System.Array.IndexOf(mLanguages, language);
		if (key == null || col < 0 || !mTable.TryGetValue(key, out texts) || col >= texts.Length) return key;
		return texts[col];
	}

	static void Load()
	{
		if (mTable != null) return;
		mTable = new Dictionary<string, string[]>();
		List<List<string>> rows = ReadCsv(File.ReadAllText(Application.dataPath + "/Resources/Localization.txt"));
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		if (mLanguage == null) mLanguage = mLanguages[0];
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) mTable[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ConvertAll(t => t.Replace("\\n", "\n")).ToArray();
	}

	static List<List<string>> ReadCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\r') field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}

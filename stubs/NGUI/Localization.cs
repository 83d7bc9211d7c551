// Stand-in for NGUI's Localization and UILocalize (no NGUI here): the table is the CSV text resource "Localization" (header "KEY,English,..." then one key a line).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string[] mLanguages = new string[0];
	static bool mLoaded;
	static string mLanguage;
	static int mIndex;

	static Localization() { FrameLoop.resetting += () => { mLoaded = false; mLanguage = null; mDictionary = new Dictionary<string, string[]>(); }; }

	// Key -> one value a language, in the header's order.
	public static Dictionary<string, string[]> dictionary { get { Load(); return mDictionary; } }

	// Remembered in PlayerPrefs "Language"; selecting a language the table lacks keeps the current one.
	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			int i = System.Array.IndexOf(mLanguages, value);
			if (i < 0) { Debug.LogWarning("Localization: no language " + value); return; }
			mIndex = i;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize");
		}
	}

	// The text for key in the current language; the key itself when missing.
	public static string Get(string key)
	{
		if (key == null) return null;
		Load();
		string[] vals;
		if (mDictionary.TryGetValue(key, out vals) && mIndex < vals.Length) return vals[mIndex];
		return key;
	}

	public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }

	public static bool Exists(string key) { Load(); return key != null && mDictionary.ContainsKey(key); }

	static void Load()
	{
		if (mLoaded) return;
		mLoaded = true;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		string text = asset != null ? asset.text : null;
		if (!string.IsNullOrEmpty(text))
		{
			List<List<string>> rows = ParseCsv(text);
			if (rows.Count > 0)
			{
				mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
				for (int r = 1; r < rows.Count; r++)
				{
					List<string> row = rows[r];
					if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
					string[] vals = new string[mLanguages.Length];
					for (int c = 0; c < vals.Length; c++) vals[c] = c + 1 < row.Count ? row[c + 1] : "";
					mDictionary[row[0]] = vals;
				}
			}
		}
		string saved = PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : "English");
		mIndex = System.Array.IndexOf(mLanguages, saved);
		if (mIndex < 0) mIndex = 0;
		mLanguage = mLanguages.Length > 0 ? mLanguages[mIndex] : saved;
	}

	// Comma separated; a quoted field may hold commas, line breaks and doubled quotes.
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') field.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (ch == '"') { quoted = true; any = true; }
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (ch == '\r') { }
			else if (ch == '\n')
			{
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Length = 0; any = false;
			}
			else { field.Append(ch); any = true; }
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}

// Sets its label's text (or its sprite's name) from Localization, on start, on re-enable and on OnLocalize.
public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	public string value
	{
		set
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) { lbl.text = value; return; }
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) { sp.spriteName = value; sp.MakePixelPerfect(); }
		}
	}

	void OnEnable() { if (mStarted) OnLocalize(); }
	void Start() { mStarted = true; OnLocalize(); }

	void OnLocalize()
	{
		if (string.IsNullOrEmpty(key)) { UILabel lbl = GetComponent<UILabel>(); if (lbl != null) key = lbl.text; }
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}

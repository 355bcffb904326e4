// Stands in for NGUI's Localization: the key table from Resources "Localization" (CSV: KEY, then one column per language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> mDictionary;
    static string[] mLanguages = new string[0];
    static int mLanguageIndex = -1;
    static string mLanguage = "";

    public static string[] knownLanguages
    {
        get
        {
            EnsureLoaded();
            return mLanguages;
        }
    }

    // Choosing a language the table lacks keeps the last column in use, as NGUI does.
    public static string language
    {
        get
        {
            EnsureLoaded();
            return mLanguage;
        }
        set
        {
            EnsureLoaded();
            if (value == null || value == mLanguage) return;
            // The choice is not saved here, whereas NGUI's setter also stores it in PlayerPrefs,
            // so the language comes back on the next run.
            mLanguage = value;
            int index = System.Array.IndexOf(mLanguages, value);
            if (index >= 0) mLanguageIndex = index;
            foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.OnLocalize();
        }
    }

    // A key the table lacks gives the key back.
    public static string Get(string key)
    {
        if (key == null) return null;
        EnsureLoaded();
        string[] values;
        if (mDictionary.TryGetValue(key, out values) && mLanguageIndex >= 0 && mLanguageIndex < values.Length)
            return values[mLanguageIndex];
        return key;
    }

    public static bool Exists(string key)
    {
        EnsureLoaded();
        return key != null && mDictionary.ContainsKey(key);
    }

    static void EnsureLoaded()
    {
        if (mDictionary != null) return;
        mDictionary = new Dictionary<string, string[]>();
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;

        List<List<string>> rows = ReadCsv(asset.text);
        if (rows.Count == 0) return;
        List<string> header = rows[0];
        mLanguages = header.GetRange(1, header.Count - 1).ToArray();
        for (int r = 1; r < rows.Count; ++r)
        {
            List<string> row = rows[r];
            if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
            mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
        if (mLanguages.Length > 0)
        {
            mLanguageIndex = 0;
            mLanguage = mLanguages[0];
        }
    }

    // Fields are separated by commas; a quoted field may hold commas, line breaks and doubled quotes.
    // A written "\n" inside a field becomes a line break.
    static List<List<string>> ReadCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        bool rowHasData = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        ++i;
                    }
                    else quoted = false;
                }
                else field.Append(c);
            }
            else if (c == '"')
            {
                quoted = true;
                rowHasData = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString().Replace("\\n", "\n"));
                field.Clear();
                rowHasData = true;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                if (rowHasData || field.Length > 0)
                {
                    row.Add(field.ToString().Replace("\\n", "\n"));
                    rows.Add(row);
                }
                row = new List<string>();
                field.Clear();
                rowHasData = false;
            }
            else
            {
                field.Append(c);
                rowHasData = true;
            }
        }
        if (rowHasData || field.Length > 0)
        {
            row.Add(field.ToString().Replace("\\n", "\n"));
            rows.Add(row);
        }
        return rows;
    }
}

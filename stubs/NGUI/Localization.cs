// Stands in for NGUI's Localization: the CSV table Resources/Localization, one column per language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] languages;
    static Dictionary<string, string[]> table;
    static int column;

    public static string[] knownLanguages
    {
        get { Load(); return languages; }
    }

    public static Dictionary<string, string[]> dictionary
    {
        get { Load(); return table; }
    }

    // An unknown language leaves the current one.
    public static string language
    {
        get { Load(); return column < languages.Length ? languages[column] : null; }
        set
        {
            Load();
            int index = System.Array.IndexOf(languages, value);
            if (index >= 0) column = index;
            else Debug.LogWarning("Localization: unknown language " + value);
        }
    }

    // A new run of the engine starts in the first language.
    internal static void Reset()
    {
        column = 0;
    }

    // Null when the key or its value in the current language is missing.
    public static string Get(string key)
    {
        Load();
        string[] values;
        if (key != null && table.TryGetValue(key, out values) && column < values.Length) return values[column];
        // NGUI's Localization.Get returns the key itself when it is missing, where this stub gives
        // null.
        return null;
    }

    static void Load()
    {
        if (table != null) return;
        languages = new string[0];
        table = new Dictionary<string, string[]>();
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Localization: no Resources/Localization");
            return;
        }
        List<List<string>> rows = ParseCsv(asset.text.TrimStart('\uFEFF'));
        if (rows.Count == 0) return;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row[0].Length == 0) continue;
            string[] values = new string[languages.Length];
            for (int i = 0; i < values.Length; i++) values[i] = i + 1 < row.Count ? row[i + 1] : "";
            table[row[0]] = values;
        }
    }

    // Cells split by commas; a quoted cell may hold commas, line breaks and "" for a quote.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',' || c == '\n')
            {
                row.Add(cell.ToString());
                cell.Clear();
                if (c == '\n')
                {
                    rows.Add(row);
                    row = new List<string>();
                }
            }
            else if (c != '\r') cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}

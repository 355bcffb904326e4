/*
 * Read loads the asset and hands its text to Parse, which returns rows of raw cells. The first row
 * is matched to fields once through FindField, giving an array that runs parallel to the columns.
 * Each later row becomes a new T, and each matched cell is converted by TryConvert before SetValue
 * writes it. Conversion is invariant-culture, so the same file reads the same on any device
 * locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV TextAsset from Resources into a list of T, one per row in file order. The header
/// row names T's instance fields, public or private; columns with no such field are ignored and
/// empty cells leave the field as the constructor set it.
/// </summary>
public static class CSVReader
{
    public static List<T> Read<T>(string resourcePath) where T : new()
    {
        List<T> result = new List<T>();

        // The cast gives null both for a missing asset and for an asset that is not text; either
        // way the caller gets an empty list.
        TextAsset textAsset = Resources.Load(resourcePath) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogWarning("CSVReader: no table at " + resourcePath);
            return result;
        }

        List<List<string>> rows = Parse(textAsset.text);
        // An empty file gives no rows, and a header-only file gives an empty list because the row
        // loop never runs.
        if (rows.Count == 0)
        {
            return result;
        }

        List<string> header = rows[0];
        // A null entry marks a column with no matching field, and that column is skipped in every
        // row.
        FieldInfo[] fields = new FieldInfo[header.Count];
        for (int i = 0; i < header.Count; i++)
        {
            // Header names are trimmed, but the lookup is case-sensitive: " hp" matches a field
            // hp, while "HP" does not.
            fields[i] = FindField(typeof(T), header[i].Trim());
        }

        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            // A blank line is not a row.
            if (row.Count == 1 && row[0].Trim().Length == 0)
            {
                continue;
            }

            T item = new T();
            // The item is boxed once so that SetValue on a struct T changes this copy; calling
            // SetValue on item each time would box a fresh copy and lose every write.
            object boxed = item;
            // A short row leaves the trailing fields untouched, and cells beyond the header are
            // ignored.
            for (int i = 0; i < fields.Length && i < row.Count; i++)
            {
                if (fields[i] == null)
                {
                    continue;
                }
                object value;
                if (TryConvert(row[i], fields[i].FieldType, out value))
                {
                    fields[i].SetValue(boxed, value);
                }
            }
            result.Add((T)boxed);
        }
        return result;
    }

    /// <summary>
    /// Walks from T up through its base types, one level at a time, so private fields declared on a
    /// base class are found too; when a name repeats, the most derived declaration wins.
    /// </summary>
    private static FieldInfo FindField(Type type, string name)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, flags);
            if (field != null)
            {
                return field;
            }
        }
        return null;
    }

    private static bool TryConvert(string text, Type type, out object value)
    {
        value = null;
        // String fields take the cell untrimmed, even when it is empty, so an empty cell sets them
        // to an empty string.
        if (type == typeof(string))
        {
            value = text;
            return true;
        }

        string s = text.Trim();
        // A blank cell returns false, which leaves a non-string field at its constructed value.
        if (s.Length == 0)
        {
            return false;
        }

        CultureInfo inv = CultureInfo.InvariantCulture;
        // A number is tried first, so "2" gives the value 2 even if no member has it; otherwise
        // the name is matched ignoring case, so "red" finds Red.
        if (type.IsEnum)
        {
            long number;
            if (long.TryParse(s, NumberStyles.Integer, inv, out number))
            {
                value = Enum.ToObject(type, number);
                return true;
            }
            try
            {
                value = Enum.Parse(type, s, true);
                return true;
            }
            catch (ArgumentException)
            {
                Debug.LogWarning("CSVReader: " + s + " is not a " + type.Name);
                return false;
            }
        }
        if (type == typeof(bool))
        {
            // Only 1, 0, true and false, in any case, are accepted; "yes" leaves the field
            // unchanged.
            if (s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase))
            {
                value = true;
                return true;
            }
            if (s == "0" || string.Equals(s, "false", StringComparison.OrdinalIgnoreCase))
            {
                value = false;
                return true;
            }
            return false;
        }

        double d;
        if (!double.TryParse(s, NumberStyles.Float, inv, out d))
        {
            return false;
        }
        // The cast truncates toward zero: "2.9" gives 2 and "-2.9" gives -2.
        if (type == typeof(int)) { value = (int)d; return true; }
        if (type == typeof(long)) { value = (long)d; return true; }
        if (type == typeof(float)) { value = (float)d; return true; }
        if (type == typeof(double)) { value = d; return true; }
        // Field types other than these are never set.
        return false;
    }

    /// <summary>
    /// Splits CSV text into rows of cells. A quoted cell may hold commas, line breaks and doubled
    /// quotes.
    /// </summary>
    private static List<List<string>> Parse(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        // Skips a leading byte order mark so that the first header name still matches its field.
        int start = (text.Length > 0 && text[0] == '\uFEFF') ? 1 : 0;

        for (int i = start; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    // Inside quotes a doubled quote is one literal quote: "a""b" reads as a"b.
                    if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                // A quote opens quoting even in mid-cell, and text after the closing quote joins
                // the same cell: ab"c,d"e reads as the single cell abc,de.
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                // A CRLF pair ends one row; a lone CR or LF also ends a row, so a blank line gives
                // a one-cell empty row.
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(cell.ToString());
                cell.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }
        // Keeps a last line that has no line break, while a trailing line break adds no extra row.
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}

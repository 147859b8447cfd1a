using System.Collections.Generic;
using System.IO;
using QuavaRix.Blueprint;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;

/// <summary>
/// Design data read from the Resources folders: the Tables struct as a Thrift binary file, and
/// plain text tables (one record a line, fields split by tabs) for what the Tables struct does not
/// hold. Everything is read on first use and read again after Reset.
/// </summary>
public class MetaDataManager
{
    readonly string tablesPath;
    Tables tables;
    readonly Dictionary<string, List<string[]>> textTables = new Dictionary<string, List<string[]>>();

    protected MetaDataManager(string tablesPath)
    {
        this.tablesPath = tablesPath;
    }

    public Tables Tables
    {
        get
        {
            if (tables == null)
                Load();
            return tables;
        }
    }

    public bool IsLoaded()
    {
        return tables != null;
    }

    public void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>(tablesPath);
        Tables loaded = new Tables();
        if (asset != null)
        {
            using (MemoryStream stream = new MemoryStream(asset.bytes))
            {
                loaded.Read(new TBinaryProtocol(new TStreamTransport(stream, null)));
            }
        }
        else
        {
            Debug.LogError("Blueprint data not found: " + tablesPath);
        }
        tables = loaded;
    }

    public void Reset()
    {
        tables = null;
        textTables.Clear();
    }

    /// <summary>
    /// The records of a text table; a missing file is an empty table. Lines starting with # are
    /// comments.
    /// </summary>
    protected List<string[]> GetTextTable(string path)
    {
        List<string[]> rows;
        if (textTables.TryGetValue(path, out rows))
            return rows;

        rows = new List<string[]>();
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset != null)
        {
            foreach (string line in asset.text.Split('\n'))
            {
                string row = line.TrimEnd('\r');
                if (row.Length == 0 || row.StartsWith("#"))
                    continue;
                rows.Add(row.Split('\t'));
            }
        }
        textTables[path] = rows;
        return rows;
    }

    /// <summary>
    /// Looks a key up in a two-column text table; an unknown key answers itself, so a missing
    /// string shows as its key.
    /// </summary>
    protected string GetTextValue(string path, string key)
    {
        foreach (string[] row in GetTextTable(path))
        {
            if (row.Length > 1 && row[0] == key)
                return row[1].Replace("\\n", "\n");
        }
        return key;
    }

    /// <summary>
    /// Like GetTextValue, from the table of the game's language ("<path>_<lang>", e.g.
    /// "Blueprint/UIString_ja") where it has the key, else from the English table at path.
    /// </summary>
    protected string GetLocalizedTextValue(string path, string key)
    {
        if (Locale.Current != null && Locale.Current.GetLanguage() != Locale.FallbackLanguage)
        {
            string text = GetTextValue(path + "_" + Locale.Current.Lang, key);
            if (text != key)
                return text;
        }
        return GetTextValue(path, key);
    }
}

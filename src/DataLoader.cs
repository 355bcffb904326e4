using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads stage files and the shared block tables from Resources. Stage files are JSON objects
/// keyed by RawMapData's fields; the block tables are JSON objects keyed by set name.
/// </summary>
public class DataLoader : SceneSingleton<DataLoader>
{
    const string MapDataPath = "Map/";
    const string BlockSetPath = "Json/BlockSet";
    const string RatioBlockSetPath = "Json/RatioBlockSet";

    /// <summary>
    /// Parses the file on every call, so callers may change the result freely. A missing file
    /// gives null.
    /// </summary>
    public RawMapData LoadRawMapData(string fileName)
    {
        string json = LoadText(MapDataPath + fileName);
        if (json == null)
        {
            return null;
        }
        return RenlavioJSON.Json.Deserialize<RawMapData>(json);
    }

    /// <summary>
    /// Replaces BlockSet.dict, which also drops the extra sets the last stage added.
    /// </summary>
    public void LoadBlockSet()
    {
        Dictionary<string, RawBlockData> dict = null;
        string json = LoadText(BlockSetPath);
        if (json != null)
        {
            dict = RenlavioJSON.Json.Deserialize<Dictionary<string, RawBlockData>>(json);
        }
        BlockSet.dict = dict ?? new Dictionary<string, RawBlockData>();
    }

    /// <summary>
    /// Adds the file's sets to RatioBlockSet.dict; a set of the same name is replaced, the
    /// built-in ones are kept.
    /// </summary>
    public void LoadRandomBlockSet()
    {
        string json = LoadText(RatioBlockSetPath);
        if (json == null)
        {
            return;
        }
        Dictionary<string, List<TicketRatioData<string>>> dict = RenlavioJSON.Json.Deserialize<Dictionary<string, List<TicketRatioData<string>>>>(json);
        if (dict == null)
        {
            return;
        }
        foreach (KeyValuePair<string, List<TicketRatioData<string>>> kv in dict)
        {
            RatioBlockSet.dict[kv.Key] = kv.Value;
        }
    }

    private string LoadText(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
        {
            Debug.LogError("DataLoader: no data at Resources/" + path);
            return null;
        }
        return textAsset.text;
    }
}

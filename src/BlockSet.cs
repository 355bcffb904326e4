/*
 * Static table of raw block data by string key. dict must be assigned before use, and Get logs an
 * error and returns null when the key is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockSet
{
    public static Dictionary<string, RawBlockData> dict;

    public static RawBlockData Get(string key)
    {
        if (dict.ContainsKey(key))
        {
            return dict[key];
        }
        else
        {
            Debug.LogError("BlockSet 에 해당 블럭의 key 가 없음 - " + key);
            return null;
        }
    }

    public static bool ContainsKey(string key)
    {
        return dict.ContainsKey(key);
    }
}

/*
 * Describes a block slot as a list of BlockData entries plus a sprite name and a spawn weight.
 * Block, Option, HP and Color read and write only the first entry. Their getters fall back to a
 * default when the list is empty, and their setters create that first entry on demand, so
 * single-block callers never deal with the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RawBlockData
{
    public System.Collections.Generic.List<BlockData> blockList = new System.Collections.Generic.List<BlockData>();
    /// <summary>块表现名</summary>
    public string spriteName = string.Empty;
    /// <summary>生成权重</summary>
    public float ratio = 1;

    /// <summary>块名</summary>
    public string Block
    {
        get
        {
            if (blockList.Count > 0)
                return blockList[0].block;
            return string.Empty;
        }
        set
        {
            // The first write to an empty list adds one default BlockData. Setting HP to 3 on an
            // empty list gives one entry with hp 3, block "" and color -1.
            if (blockList.Count == 0)
            {
                blockList.Add(new BlockData());
            }
            blockList[0].block = value;
        }
    }

    /// <summary>块选项参数(根据块的不同类型，表示连接方向或者方块数量等)</summary>
    public object Option
    {
        get
        {
            if (blockList.Count > 0)
                return blockList[0].option;
            return null;
        }
        set
        {
            if (blockList.Count == 0)
            {
                blockList.Add(new BlockData());
            }
            blockList[0].option = value;
        }
    }

    public int HP
    {
        get
        {
            if (blockList.Count > 0)
                return blockList[0].hp;
            // An empty list reads as hp 0 here, although a fresh BlockData starts at hp 1.
            return 0;
        }
        set
        {
            if (blockList.Count == 0)
            {
                blockList.Add(new BlockData());
            }
            blockList[0].hp = value;
        }
    }

    public int Color
    {
        get
        {
            if (blockList.Count > 0)
                return blockList[0].color;
            return -1;
        }
        set
        {
            if (blockList.Count == 0)
            {
                blockList.Add(new BlockData());
            }
            blockList[0].color = value;
        }
    }

    public int Count
    {
        get { return blockList.Count; }
    }

    public BlockData this[int value]
    {
        get
        {
            // An empty list returns null for any index. A non-empty list with an out-of-range
            // index throws, as List indexing does.
            if (blockList.Count > 0)
                return blockList[value];
            return null;
        }
    }
}

[System.Serializable]
public class BlockData
{
    /// <summary>块名</summary>
    public string block = string.Empty;
    /// <summary>块选项参数(根据块的不同类型，表示连接方向或者方块数量等)</summary>
    public object option = new object();

    public int hp = 1;
    public int color = -1;
}

/*
 * Tracks how many blocks of one name and color may be created, with separate caps for the total,
 * per turn and per wave, and keeps the blocks it has created. IsLimited first drops created blocks
 * whose color no longer matches, then reports true once any counter reaches its cap. Key and every
 * GetKey overload build the same "name_color" string, so a limit entry can be found from a block,
 * from block data or from raw block data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockLimitData {
    public string name;
    public int color;
    public int maxCreateCount;
    public int maxCreateCountInTurn;
    public int maxCreateCountInWave;
    public int maxPopulationCount;

    public int currentCreateCount;
    public int currentCreateCountInTurn;
    public int currentCreateCountInWave;
    public List<Block> createdBlockList;

    public BlockLimitData()
    {
        this.name = string.Empty;
        this.color = -1;
        this.maxCreateCountInTurn = 3;
        this.maxCreateCountInWave = 1;
        // With maxCreateCount and maxPopulationCount at 0, IsLimited is true from the start until
        // both are raised.
        this.maxCreateCount = 0;
        this.maxPopulationCount = 0;
        this.currentCreateCount = 0;
        this.currentCreateCountInTurn = 0;
        this.currentCreateCountInWave = 0;
        this.createdBlockList = new List<Block>();
    }

    public bool IsLimited
    {
        get
        {
            for (int i = 0; i < this.createdBlockList.Count; ++i)
            {
                if(this.createdBlockList[i].Color != this.color)
                {
                    // Removing at i shifts the next block into slot i, so i steps back to check it
                    // too; e.g. colors [2,5,2] with color 2 end as [2,2].
                    this.createdBlockList.RemoveAt(i);
                    --i;
                }
            }

            if (this.currentCreateCount >= this.maxCreateCount
                || this.createdBlockList.Count >= this.maxPopulationCount
                || this.currentCreateCountInTurn >= this.maxCreateCountInTurn
                || this.currentCreateCountInWave >= this.maxCreateCountInWave)
                return true;
            return false;
        }
    }

    public string Key
    {
        get
        {
            return string.Format("{0}_{1}", this.name, this.color);
        }
    }
    public static string GetKey(Block block)
    {
        return string.Format("{0}_{1}", block.name, block.Color);
    }

    public static string GetKey(BlockData blockData)
    {
        return string.Format("{0}_{1}", blockData.block, blockData.color);
    }

    public static string GetKey(Block block, int color)
    {
        return string.Format("{0}_{1}", block.name, color);
    }

    public static string GetKey(RawBlockData rawBlockData)
    {
        // Only the first entry of blockList is used, and an empty list throws.
        return string.Format("{0}_{1}", rawBlockData.blockList[0].block, rawBlockData.blockList[0].color);
    }
}

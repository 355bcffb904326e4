/*
 * An immovable obstacle that absorbs neighbouring bomb blocks, up to two, and switches its
 * cauldron sprite to match the first one absorbed. ConsumeBombBlock records the bomb names in
 * consumeBlockNameList and returns their tiles. CheckConsumeTile runs the same scan without
 * recording anything, so it previews which tiles would be taken. Reset empties the list and
 * restores the plain sprite. The list persists between calls, so the two-bomb cap applies across
 * calls until Reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicPotBlock : Block
{
    #region 初始化方法
    public MagicPotBlock()
    {
    }
    #endregion

    #region get/set property
    /// <summary>
    /// Names of absorbed bombs in scan order; its length enforces the cap of two, and its first
    /// entry picks the sprite.
    /// </summary>
    public List<string> consumeBlockNameList = new List<string>();

    /// <summary>
    /// Always reports -1 whatever is stored, so the pot never counts as any colour; HP is pinned to
    /// 1 the same way.
    /// </summary>
    public override int Color { get { return -1; } set { base.Color = value; } }

    public override int HP { get { return 1; } set { base.HP = value; } }
    public override bool IsFixed { get { return true; } }
    public override bool IsObstacle { get { return true; } }
    #endregion

    #region override method
    public List<Tile> ConsumeBombBlock()
    {
        List<Tile> ConsumeTileList = new List<Tile>();
        if (blockContainer != null && blockContainer.originTile != null)
        {
            Tile thisTile = blockContainer.originTile;

            foreach (Tile tile in thisTile.staticAroundTiles)
            {
                if (tile != null)
                {
                    Block block = tile.Block;

                    if (block != null)
                    {
                        if (block is VerticalBombBlock || block is HorizontalBombBlock || block is DiagonalBombBlock || block is M5BombBlock)
                        {
                            // With one name already recorded by an earlier call, only one more
                            // bomb is taken; with two recorded, every further bomb is skipped.
                            if (consumeBlockNameList.Count < 2)
                            {
                                consumeBlockNameList.Add(block.name);
                                ConsumeTileList.Add(tile);
                                Debug.Log(thisTile);
                            }
                        }
                    }

                }
            }
        }

        if (consumeBlockNameList.Count > 0)
        {
            // Only the first name matters, so a vertical bomb followed by a diagonal one gives the
            // m4 sprite; a name matching none of these strings leaves the sprite unchanged.
            if (consumeBlockNameList[0] == "VerticalBombBlock" || consumeBlockNameList[0] == "HorizontalBombBlock")
            {
                sprite.spriteName = "cauldron-m4";
            }
            else if (consumeBlockNameList[0] == "M5BombBlock")
            {
                sprite.spriteName = "cauldron-m5";
            }
            else if (consumeBlockNameList[0] == "DiagonalBombBlock")
            {
                sprite.spriteName = "cauldron-m6";
            }
        }

        return ConsumeTileList;
    }

    public List<Tile> CheckConsumeTile()
    {
        List<Tile> ConsumeTileList = new List<Tile>();
        if (blockContainer != null && blockContainer.originTile != null)
        {
            Tile thisTile = blockContainer.originTile;

            foreach (Tile tile in thisTile.staticAroundTiles)
            {
                if (tile != null)
                {
                    Block block = tile.Block;

                    if (block != null)
                    {
                        if (block is VerticalBombBlock || block is HorizontalBombBlock || block is DiagonalBombBlock || block is M5BombBlock)
                        {
                            // Reads the shared list without adding to it, so every bomb neighbour
                            // is returned while fewer than two are recorded, and none once two
                            // are.
                            if (consumeBlockNameList.Count < 2)
                            {
                                ConsumeTileList.Add(tile);
                                Debug.Log(thisTile);
                            }
                        }
                    }

                }
            }
        }

        return ConsumeTileList;
    }

    public void Reset()
    {
        // Clearing the list lets the pot absorb two more bombs.
        consumeBlockNameList.Clear();
        sprite.spriteName = "cauldron";
    }
    #endregion

}

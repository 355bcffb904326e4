/*
 * Fixed obstacle with color -1 and HP always 1 that rotates the eight tiles around its origin
 * tile. Option sets the direction from a string, mirroring the sprite's parent horizontally for r
 * and using normal scale for l. GetRotateTileList lists the ring from the top tile, clockwise for
 * r and counterclockwise for l. It returns null unless all eight neighbors qualify.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotaryBlock : Block
{
  public Animator animator;
  public string rotateDirection = null;

  public override int Color
  {
    get { return -1; }
    set
    {
      color = -1;
    }
  }

  public override System.Object Option
  {
    get
    {
      return option;
    }
    set
    {
      option = value;

      // Any option value is stored as rotateDirection, but only l, L, r and R change the scale;
      // other values keep the previous scale.
      rotateDirection = System.Convert.ToString(option);
      if(rotateDirection == "l" || rotateDirection == "L")
      {
	sprite.transform.parent.localScale = new Vector3(1,1,1);
      }
      else if(rotateDirection == "r" || rotateDirection == "R")
      {
	sprite.transform.parent.localScale = new Vector3(-1,1,1);
      }
    }
  }

  public override bool IsPassOtherBlocks { get { return true; } }
  public override bool IsFixed { get { return true; } }
  public override bool IsObstacle { get { return true; } }

  public override int HP
  {
    // HP always reads 1, and any write stores 1.
    get { return 1; }
    set { hp = 1; }
  }

  public List<Tile> GetRotateTileList()
  {
    if(blockContainer != null && blockContainer.originTile != null)
    {
      Tile originTile = blockContainer.originTile;
      List<Tile> rotateTileList = new List<Tile>();

      if(rotateDirection == "r" || rotateDirection == "R")
      {
	AddTile(ref rotateTileList, originTile.staticTopTile);
	AddTile(ref rotateTileList, originTile.staticTopRightTile);
	AddTile(ref rotateTileList, originTile.staticRightTile);
	AddTile(ref rotateTileList, originTile.staticRightBottomTile);
	AddTile(ref rotateTileList, originTile.staticBottomTile);
	AddTile(ref rotateTileList, originTile.staticBottomLeftTile);
	AddTile(ref rotateTileList, originTile.staticLeftTile);
	AddTile(ref rotateTileList, originTile.staticLeftTopTile);
      }
      else if(rotateDirection == "l" || rotateDirection == "L")
      {
	AddTile(ref rotateTileList, originTile.staticTopTile);
	AddTile(ref rotateTileList, originTile.staticLeftTopTile);
	AddTile(ref rotateTileList, originTile.staticLeftTile);
	AddTile(ref rotateTileList, originTile.staticBottomLeftTile);
	AddTile(ref rotateTileList, originTile.staticBottomTile);
	AddTile(ref rotateTileList, originTile.staticRightBottomTile);
	AddTile(ref rotateTileList, originTile.staticRightTile);
	AddTile(ref rotateTileList, originTile.staticTopRightTile);
      }

      // A tile is left out if it is missing, is not a NormalTile or PortalTile, or holds another
      // RotaryBlock. A count under 8 therefore means an incomplete ring and returns null, as does
      // an unknown direction with its empty list.
      if(rotateTileList.Count == 8)
	return rotateTileList;
    }

    return null;
  }
  
  private void AddTile(ref List<Tile> tileList, Tile tile)
  {
    // A null tile fails both type checks and is skipped.
    if(tile is NormalTile == true || tile is PortalTile == true)
    {
      Block block = tile.Block;
      if(block is RotaryBlock == true)
      {
	return;
      }

      tileList.Add(tile);
    }
  }
}

/*
 * Tile that never holds a block and lets blocks fall through: it reports color -1, no aiming and
 * no stay, and forces swamp and collect off. Its link queries skip any run of consecutive
 * PassTiles, following bottomTile or TopTile until a different tile type is reached, and answer
 * from that tile. A block above two stacked PassTiles is therefore routed straight to the tile
 * below both.
 */
using UnityEngine;

public class PassTile : Tile 
{
  public override int Color { get { return -1; } }
  public override bool IsAiming { get { return false; } }
  public override bool IsBlockStay { get { return false; } }
  public override bool IsBlockPassing { get { return true; } }

  public override bool HasKinematicBlockContainer
  {
    get
    {
      Tile tempTile = this;
      while (tempTile is PassTile)
      {
	tempTile = tempTile.bottomTile;
      }

      // Starts from this tile, so the loop always steps at least once before asking the first
      // non-pass tile below.
      return tempTile.HasKinematicBlockContainer;
    }
  }
  
  public override bool HasDropableBlockContainer
  {
    get
    {
      Tile nextTile = LinkedTopTileHasDropableBlockContainer;
      if (nextTile != null)
	return nextTile.HasDropableBlockContainer;
      else
	return false;
    }
  }
  
  public override bool HasNoBlockContainer { get { return true; } }
  public override Tile LinkedBottomTileToDrop
  {
    get
    {
      Tile tempTile = this;
      while (tempTile is PassTile)
      {
        tempTile = tempTile.bottomTile;
      }

      // Returns the first non-pass tile below only when it has no block container, otherwise null.
      if (tempTile.HasNoBlockContainer)
        return tempTile;
      else
        return null;
    }
  }

  public override Tile LinkedBottomTileNotBlank
  {
    get
    {
      Tile tempTile = bottomTile;
      while (tempTile is PassTile)
      {
        tempTile = tempTile.bottomTile;
      }

      // Starts from bottomTile; a BlankTile at the end of the chain yields null.
      if ((tempTile is BlankTile) == false)
        return tempTile;
      else
        return null;
    }
  }

  public override Tile LinkedTopTileHasDropableBlockContainer
  {
    get
    {
      Tile tempTile = TopTile;
      while (tempTile is PassTile)
      {
	tempTile = tempTile.TopTile;
      }

      if (tempTile.HasNoBlockContainer)
	return null;
      else
	return tempTile;
    }
  }  

  public override Tile LinkedTopTileIsBlockStay
  {
    get
    {
      Tile tempTile = TopTile;
      while (tempTile is PassTile)
      {
        tempTile = tempTile.TopTile;
      }

      return tempTile;
    }
  }

  public override bool IsSwamp
  {
    get
    {
      return false;
    }

    set
    {
      // Always writes false to the base, whatever value was assigned.
      base.IsSwamp = false;
    }
  }

  public override bool IsCollect
  {
    get
    {
      return false;
    }
    set
    {
      base.IsCollect = false;
    }
  }
}

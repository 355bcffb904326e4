/*
 * Describes a possible match: two or three tiles plus a key tile, and the target tile the key
 * would be switched with. The constructors take the colour from the first tile and set switchMatch
 * only when the key and target hold unfixed blocks, the listed tiles share the key's colour, and
 * every tile, including the target, is matchable. IsSwitchMatch re-evaluates the flag from the
 * tiles' current state, and ChangeKeyTileBlockTo performs the swap.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MatchCandidateData
{
	public int color;
	/// <summary> 한 번의 스위치로 매칭이 만들어지는 후보군인가? </summary>
	public bool switchMatch;
	public List<Tile> candidateTileList;
	public Tile keyTile;
	public Tile targetTile;


	public MatchCandidateData( Tile a, Tile b, Tile keyTile, Tile targetTile )
	{
		candidateTileList = new List<Tile> ();
		candidateTileList.Add (a);
		candidateTileList.Add (b);
		candidateTileList.Add (keyTile);
		this.color = a.Color;
		this.targetTile = targetTile;
		this.keyTile = keyTile;
		// switchMatch keeps its default false when either tile lacks a block or holds a fixed one;
		// the colour checks come first, so a.Block and b.Block are only read once the colours
		// agree.
		if (keyTile.Block != null && targetTile.Block != null) {
			if (!keyTile.Block.IsFixed && !targetTile.Block.IsFixed) {
				this.switchMatch = a.Color == keyTile.Color && b.Color == keyTile.Color && a.Block.IsMatchable && b.Block.IsMatchable && keyTile.Block.IsMatchable && targetTile.Block.IsMatchable;
			}
		}
	}

	public MatchCandidateData( Tile a, Tile b, Tile c, Tile keyTile, Tile targetTile )
	{
		candidateTileList = new List<Tile> ();
		candidateTileList.Add (a);
		candidateTileList.Add (b);
		candidateTileList.Add (c);
		candidateTileList.Add (keyTile);
		this.color = a.Color;
		this.targetTile = targetTile;
		this.keyTile = keyTile;
		if (keyTile.Block != null && targetTile.Block != null) {
			if (!keyTile.Block.IsFixed && !targetTile.Block.IsFixed) {
				// a, b and c are all compared by color and checked for matchability, as IsSwitchMatch does.
				this.switchMatch = a.Color == keyTile.Color && b.Color == keyTile.Color && c.Color == keyTile.Color && a.Block.IsMatchable && b.Block.IsMatchable && c.Block.IsMatchable && keyTile.Block.IsMatchable && targetTile.Block.IsMatchable;
			}
		}
	}
	
	public bool IsSwitchMatch()
	{
		// Reset first so every early exit returns false; the loop compares each listed tile to the
		// first entry's colour, and targetTile, which is not in the list, is checked only for
		// having a block and for IsFixed.
		this.switchMatch = false;
		if( keyTile.Block != null && targetTile.Block != null )
		{			
			// 드롭블럭은 바꿀 수 없다.
			if( !keyTile.Block.IsFixed && !targetTile.Block.IsFixed )
			{
				int color = candidateTileList[0].Color;
				switchMatch = true;
				for( int i=0; i< candidateTileList.Count; ++i )
				{
					if( candidateTileList[i].Color != color || candidateTileList[i].Block == null || !candidateTileList[i].Block.IsMatchable)
					{
						switchMatch = false;
						break;
					}
				}
			}
		}
		return this.switchMatch;
	}

	/// <summary> 3번 바꾸려는 지점으로 스위치가 된 타일로 블록 변경 </summary>
	public void ChangeKeyTileBlockTo( Tile tile )
	{
		// Swaps the two tiles' kinematicBlockContainer references; switchMatch is then set true
		// without re-checking colours.
		BlockContainer tileBlock = tile.kinematicBlockContainer;
		BlockContainer keyBlock = keyTile.kinematicBlockContainer;
		tile.kinematicBlockContainer = keyBlock;
		keyTile.kinematicBlockContainer = tileBlock;
		this.switchMatch = true;
	}
}

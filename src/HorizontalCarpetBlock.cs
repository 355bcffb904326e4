/*
 * A carpet block that explodes horizontally, always using the single horizontal area rather than a
 * level-indexed one, placed at the given tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalCarpetBlock : CarpetBlock
{
	public HorizontalCarpetBlock() {
	}

	public override bool IsDirectionExplosiove {
		get {
			return true;
		}
	}
	
	public override Vector2 [] ExplosiveDirection {
		get {
			return ExplosiveBlock.horizontalDirection;
		}
	}
	
	public override Vector2 [] ExplosiveArea {
		get {
			return ExplosiveBlock.horizontalExplosiveArea;
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{
		return ExplosiveBlock.GetStaticExplosiveArea(tile, ExplosiveBlock.horizontalExplosiveArea);
	}
}

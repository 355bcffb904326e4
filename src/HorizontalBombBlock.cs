/*
 * A bomb that explodes in one direction horizontally. Its area is picked from the horizontal area
 * table by its level, and GetExplosiveArea places that area at the given tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalBombBlock : BombBlock
{
	public HorizontalBombBlock() {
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
			// level is 1-based: level 1 reads index 0, so level must be at least 1.
			return ExplosiveBlock.horizontalExplosiveAreas[level - 1];
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{		
		return ExplosiveBlock.GetStaticExplosiveArea(tile, 
		                                             ExplosiveBlock.horizontalExplosiveAreas[level - 1]);
		
	}
}

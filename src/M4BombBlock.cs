/*
 * A bomb that uses the m4 area table from BombBlock, both as its area and placed at the given
 * tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class M4BombBlock : BombBlock
{
	public M4BombBlock() {
	}

	public override Vector2 [] ExplosiveArea {
		get {
			return BombBlock.m4ExplosiveArea;
		}
	}
	
	public override List<Vector2> GetExplosiveArea(Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea(tile, BombBlock.m4ExplosiveArea);
	}
}

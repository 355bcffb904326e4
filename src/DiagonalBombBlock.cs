/*
 * A bomb block that explodes in the diagonal directions. Its area is picked by level from
 * diagonalExplosiveAreas and built around the given tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiagonalBombBlock : BombBlock
{
	public override bool IsDirectionExplosiove
	{
		get
		{
			return true;
		}
	}

	public override Vector2[] ExplosiveDirection
	{
		get
		{
			return diagonalDirection;
		}
	}

	public override Vector2[] ExplosiveArea
	{
		get
		{
			// Level is 1-based: level 1 reads entry 0, and level 2 reads entry 1.
			return diagonalExplosiveAreas[level - 1];
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea(tile, diagonalExplosiveAreas[level-1]);
	}
}

/*
 * A bomb block that explodes in the cross directions. Its area is picked by level from
 * crossExplosiveAreas and built around the given tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossBombBlock : BombBlock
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
			return crossDirection;
		}
	}

	public override Vector2[] ExplosiveArea
	{
		get
		{
			// Level is 1-based: level 1 reads entry 0, and level 2 reads entry 1.
			return crossExplosiveAreas[level - 1];
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea(tile, crossExplosiveAreas[level-1]);
	}
}

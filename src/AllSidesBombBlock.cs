using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bomb made by combining bombs whose directions add up to eight: the cross and diagonal lines
/// together, as long as its level.
/// </summary>
public class AllSidesBombBlock : BombBlock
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
			return allSidesDirection;
		}
	}

	public override Vector2[] ExplosiveArea
	{
		get
		{
			return allSidesExplosiveAreas[level - 1];
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea(tile, allSidesExplosiveAreas[level - 1]);
	}
}

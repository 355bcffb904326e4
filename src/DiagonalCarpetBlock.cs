/*
 * A carpet block that explodes in the diagonal directions over one fixed diagonal area.
 * GetExplosiveArea builds that area around tile and ignores originTile.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiagonalCarpetBlock : CarpetBlock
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
			return diagonalExplosiveArea;
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea (tile, diagonalExplosiveArea);
	}
}

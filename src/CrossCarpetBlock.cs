/*
 * A carpet block that explodes in the cross directions over one fixed cross area. GetExplosiveArea
 * builds that area around tile and ignores originTile.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossCarpetBlock : CarpetBlock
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
			return crossExplosiveArea;
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea (tile, crossExplosiveArea);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carpet made from a seven-block cross match; clears the cross and diagonal lines at once.
/// </summary>
public class AllSidesCarpetBlock : CarpetBlock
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
			return allSidesExplosiveArea;
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea (tile, allSidesExplosiveArea);
	}
}

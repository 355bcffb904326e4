using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Combo reward for seven combos in SnowWhite mode: the cross lines of CrossComboBlock plus the
/// square of BigComboBlock.
/// </summary>
public class BigCrossComboBlock : ComboBlock
{
	public static Vector2[] bigCrossExplosiveArea = Join(crossExplosiveArea, BigComboBlock.bigExplosiveArea);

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
			return bigCrossExplosiveArea;
		}
	}

	public override List<Vector2> GetExplosiveArea (Tile tile, Tile originTile)
	{
		return GetStaticExplosiveArea (tile, bigCrossExplosiveArea);
	}
}

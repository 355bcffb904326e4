using UnityEngine;

/// <summary>
/// Combo reward for five combos in SnowWhite mode: clears the 5x5 square around it.
/// </summary>
public class BigComboBlock : ComboBlock
{
	public static Vector2[] bigExplosiveArea = Square(2);

	public override Vector2[] ExplosiveArea
	{
		get
		{
			return bigExplosiveArea;
		}
	}
}

/*
 * Each frame, after the base carpet update, tints the square sprite with the break-effect color of
 * the block on the target block's origin tile. When that tile holds no block, the square is white.
 */
using UnityEngine;

public class CarpetSquareEffect : CarpetEffect {

	public UISprite square;

	protected override void Update ()
	{
		base.Update ();

		if (targetBlock == null)
		{
			return;
		}



		if (targetBlock.blockContainer != null)
		{
			if (targetBlock.blockContainer.originTile != null)
			{
				var b = targetBlock.blockContainer.originTile.Block;

				if (b != null)
				{
					square.color = BlockBreakEffect.GetColor(b.Color);
				} else {
					square.color = Color.white;
				}
			}
		}
	}
}

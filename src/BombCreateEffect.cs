/*
 * Copies a block's sprite name and size into its own bomb sprite, then picks a white overlay
 * sprite by the block's concrete type.
 */
using UnityEngine;

public class BombCreateEffect : CheckAnimationEffect {

	public UISprite whiteSprite;
	public UISprite bombSprite;

	private Block block;

	void OnDiable()
	{
		block = null;
	}

	public void SetBlock(Block block)
	{
		this.block = block;
		bombSprite.spriteName = block.sprite.spriteName;
		bombSprite.width = block.sprite.width;
		bombSprite.height = block.sprite.height;

		// The white overlay is optional, and a block type not matched below leaves the overlay's
		// current sprite name unchanged.
		if (whiteSprite != null)
		{
			if (block is BombBlock)
			{
				whiteSprite.spriteName = "bomb_block_white";
			} else if ( block is CarpetBlock)
			{
				whiteSprite.spriteName = "ani_carpet_white";
			} else if (block is EggTwoBlock) {
				whiteSprite.spriteName = "obs_babybirdInEgg_white";
			} else if (block is EggThreeBlock) {
				whiteSprite.spriteName = "obs_babybird_white";
			}
		}
	}


}

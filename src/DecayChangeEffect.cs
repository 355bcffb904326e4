/*
 * An animation effect that shows the sprite of whatever block it is given.
 */
using UnityEngine;

public class DecayChangeEffect : CheckAnimationEffect
{
	public UISprite sprite;

	public void SetBlock(Block block)
	{
		sprite.spriteName = block.sprite.spriteName;
	}
}

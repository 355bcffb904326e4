/*
 * Break effect for decaying blocks: it takes the sprite and color of the broken block, and every
 * frame it applies partsAlpha to all parts so that animating that field fades them.
 */
using UnityEngine;
public class DecayBlockBreakEffect : BlockBreakEffect
{
	public float partsAlpha = 1f;

	private void Update()
	{
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].alpha = partsAlpha;
		}
	}

	public void SetBlock(Block block)
	{
		sprite.spriteName = block.sprite.spriteName;
		Color color = BlockBreakEffect.GetColor(block.Color);
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].color = color;
		}
	}
}

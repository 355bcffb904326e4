/*
 * Cycles glow frames over a bomb block's sprite. SetBlock sizes and places two sprites on the
 * block, one depth above it, and restarts a loop that alternates them through spriteNames, with a
 * random pause after each pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBlockFrontGlowEffect : TransformBehaviour 
{
	public BombBlock bombBlock;
	public string[] spriteNames;
	public UISprite glowSprite;
	public UISprite glowSprite2;
	public float animationTime = 0.1f;
	public float minDelayTime = 1f;
	public float maxDelayTime = 3f;

	public void OnEnable()
	{
		// A reused effect that still holds a block re-applies it, so the animation restarts when
		// the pool re-enables it.
		if (bombBlock != null)
		{
			SetBlock(bombBlock);
		}
	}

	public void SetBlock(BombBlock bombBlock)
	{
		this.bombBlock = bombBlock;

		glowSprite.width = bombBlock.sprite.width;
		glowSprite.height = bombBlock.sprite.height;
		glowSprite.transform.position = bombBlock.sprite.transform.position;

		glowSprite2.width = glowSprite.width;
		glowSprite2.height = glowSprite.height;
		glowSprite2.transform.position = bombBlock.sprite.transform.position;

		glowSprite.depth = bombBlock.sprite.depth + 1;
		glowSprite2.depth = bombBlock.sprite.depth + 1;

		System.Func<IEnumerator> animation = AnimationCoroutine;
		StopCoroutine(animation.Method.Name);
		StartCoroutine(animation.Method.Name);
	}

	private IEnumerator AnimationCoroutine()
	{
		var current = glowSprite;
		var next = glowSprite2;
		UISprite temp = null;

		while (true)
		{
			for (int i = 0; i < spriteNames.Length; i++)
			{
				current.spriteName = spriteNames[i];
				StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, animationTime, current.gameObject, TransformMethod.Bounce));
				// Each frame fades in on one sprite while the other is still finishing, and the
				// two swap every half animationTime. At 0.1 s, a new frame starts every 0.05 s.
				yield return new WaitForSeconds(animationTime / 2);

				temp = current;
				current = next;
				next = temp;
			}

			yield return new WaitForSeconds(animationTime / 2);
			{
				// After a full pass, waits a random 1 to 3 s by default before repeating.
				float delayTime = Random.Range(minDelayTime, maxDelayTime);
				yield return new WaitForSeconds(delayTime);
			}
		}
	}
}

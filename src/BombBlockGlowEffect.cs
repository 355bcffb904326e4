/*
 * Draws three flickering glow sprites behind a bomb block, colored by the block's level from a
 * scriptable color list. SetBlock colors and layers the sprites and starts one glow loop per
 * sprite only once. SetColor repeats the color pick a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBlockGlowEffect : TransformBehaviour
{
    public BombBlockGlowScriptableObject scriptable;
    public BombBlock bombBlock;
    public UISprite sprite1;
    public UISprite sprite2;
    public UISprite sprite3;

    private Color color = Color.white;
    private bool isRunningCoroutine = false;

    void OnEnable()
    {
        sprite1.alpha = 0f;
        sprite2.alpha = 0f;
        sprite3.alpha = 0f;

        StopAllCoroutines();
        // The flag is cleared along with the coroutines, so the next SetBlock starts the glow
        // loops again.
        isRunningCoroutine = false;

        sprite1.depth = -100;
        sprite2.depth = -100;
        sprite3.depth = -100;
    }

    public void SetBlock(BombBlock bombBlock)
    {
        this.bombBlock = bombBlock;

        int level = bombBlock.level;
        color = Color.white;
        color.a = 0f;
        // Only levels from 1 up to one below the list count pick a color, at index level - 1.
        // Level 3 uses entry 2, and any other level keeps transparent white.
        if (level > 0 && level < scriptable.list.Count)
        {
            color = scriptable.list[level - 1];

            if (!isRunningCoroutine)
            {
                System.Func<object, IEnumerator> glow = GlowCoroutine;
                StartCoroutine(glow.Method.Name, sprite1);
                StartCoroutine(glow.Method.Name, sprite2);
                StartCoroutine(glow.Method.Name, sprite3);
                isRunningCoroutine = true;
            }
        }

        sprite1.color = color;
        sprite2.color = color;
        sprite3.color = color;

        sprite1.depth = bombBlock.sprite.depth - 1;
        sprite2.depth = bombBlock.sprite.depth - 1;
        sprite3.depth = bombBlock.sprite.depth - 1;

        sprite1.MarkAsChanged();
        sprite2.MarkAsChanged();
        sprite3.MarkAsChanged();

        StartCoroutine(SetColor(bombBlock));
    }

    private IEnumerator SetColor(BombBlock bombBlock)
    {
        // Waiting a frame lets a level set after SetBlock, in the same frame, still reach the
        // color.
        yield return null;

        int level = bombBlock.level;
        color = Color.white;
        color.a = 0f;
        if (level > 0 && level < scriptable.list.Count)
        {
            color = scriptable.list[level - 1];
        }

        sprite1.color = color;
        sprite2.color = color;
        sprite3.color = color;
	}

	private IEnumerator GlowCoroutine(object obj)
	{
		var sprite = (UISprite)obj;
		float randTime = 0f;
		float randTime2 = 0f;

		yield return null;
		yield return null;

		while (true)
		{
			// Each sprite waits 0 to 0.5 s and tweens its alpha from 0 to 1 with the bounce method
			// over 1.5 to 2 s. It then mirrors horizontally and tilts by up to 10 degrees, so the
			// three sprites flicker out of step.
			randTime = Random.Range(0f, 0.5f);
			yield return new WaitForSeconds(randTime);

			randTime2 = Random.Range(1.5f, 2f);
			StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, randTime2, sprite.gameObject, TransformMethod.Bounce));

			yield return new WaitForSeconds(randTime2);

			var scale = sprite.transform.localScale;
			scale.x = -scale.x;

			sprite.transform.localScale = scale;
			sprite.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-10f, 10f)));
		}
	}
}

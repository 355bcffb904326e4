/*
 * A collectible block whose sprite name follows its color and whose HP reads 1 until it is
 * collected. Setting the depth starts an idle loop. The loop shows the plain sprite for 3 to 5
 * seconds and then the "_0" frame for 0.3 seconds, over and over.
 */
using UnityEngine;
using System;
using System.Collections;

public class CollectBlock : Block
{
	private int collectCount;

	public override int Color
	{
		get
		{
			return color;
		}
		set
		{
			sprite.spriteName = string.Format("block_collect_{0}", value);
			color = value;
		}
	}

	public override int Depth
	{
		get
		{
			return depth;
		}
		set
		{
			// Depth is stored and the loop restarted only when a sprite exists.
			if (sprite != null)
			{
				sprite.depth = value * 10;
				depth = value;
				sprite.enabled = true;

				// Stopping by name before starting keeps repeated depth changes from running two
				// animation loops at once.
				Func<IEnumerator> func = AnimationCoroutine;
				StopCoroutine(func.GetFunctionName());
				StartCoroutine(func.GetFunctionName());
			}
		}
	}

	public override int HP
	{
		get
		{
			// HP ignores the stored hp. With collectCount at 0 it reads 1, and OnEnable resets the
			// count to 0 on every enable.
			return 1 - collectCount;
		}
		set
		{
			hp = value;
		}
	}

	public override bool IsHitWithUnderneathBlock
	{
		get
		{
			return true;
		}
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		collectCount = 0;
	}

	private IEnumerator AnimationCoroutine()
	{
		while (true)
		{
			sprite.spriteName = string.Format("block_collect_{0}", Color);
			yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));

			sprite.spriteName = string.Format("block_collect_{0}_0", Color);
			yield return new WaitForSeconds(0.3f);
		}
	}
}

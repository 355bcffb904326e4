/*
 * Animates a pooled copy of a block's sprite flying between two local positions. Each Set variant
 * copies the block's sprite, stores the positions and duration, stops any running animation and
 * starts one of three coroutines: a squash-then-arc throw, a spinning squirt that grows, or a
 * straight spit. Each coroutine returns the object to the pool when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockThrowEffect : TransformBehaviour
{
	public UISprite sprite;
	public Vector3 originPosition;
	public Vector3 targetPosition;
    Block block;
    /// <summary>
    /// Flight duration, overwritten by every Set variant, so AnimationTime reports the last one.
    /// </summary>
    float time = 2f;
	float postAniTime = 0.5f;

	public float AnimationTime
	{
		get { return time; }
	}

	public float PostAnimationTime
	{
		get { return postAniTime; }
	}

	public float TotalAnimationTime
	{
		// Matches the throw's length. After the four-argument Set, 0.5 s of squash plus 0.86666 s
		// of flight is about 1.37 s.
		get { return time + postAniTime; }
	}

	void OnEnable()
	{
		block = null;
	}

    /// <summary>
    /// Restores a 50 by 50 size so the next pooled use does not inherit the last block's
    /// dimensions.
    /// </summary>
    void OnDisable()
    {
        sprite.width = 50;
        sprite.height = 50;
    }

    public void Set(Vector3 originPosition, Vector3 targetPosition, Block block)
	{
        this.originPosition = originPosition;
		this.targetPosition = targetPosition;
		sprite.spriteName = block.sprite.spriteName;
		sprite.width = block.sprite.width;
		sprite.height = block.sprite.height;
		this.block = block;

        time = 0.86666f;

		System.Func<IEnumerator> throwAnimation = ThrowCoroutine;
		// Stopping every coroutine lets a reused effect drop an unfinished animation before
		// starting the new one.
		StopAllCoroutines();
        StartCoroutine(throwAnimation.Method.Name);
	}

	public void Set(Vector3 originPosition, Vector3 targetPosition, Block block, int color, float time)
	{
		this.originPosition = originPosition;
		this.targetPosition = targetPosition;
		this.time = time;
		this.block = block;

		sprite.spriteName = block.GetSpriteNameWithColor(color);
		sprite.width = block.sprite.width;
		sprite.height = block.sprite.height;

		System.Func<IEnumerator> throwAnimation = ThrowCoroutine;
		StopAllCoroutines();
		StartCoroutine(throwAnimation.Method.Name);
	}

	public void SetSquirt(Vector3 originPosition, Vector3 targetPosition, Block block, int color, float time)
	{
		this.originPosition = originPosition;
		this.targetPosition = targetPosition;
		this.time = time;
		this.block = block;

		sprite.spriteName = block.GetSpriteNameWithColor(color);
		sprite.width = block.sprite.width;
		sprite.height = block.sprite.height;

		System.Func<IEnumerator> squirtAnimation = SquirtCoroutine;
		StopAllCoroutines();
		StartCoroutine(squirtAnimation.Method.Name);
	}

	public void SetSpit(Vector3 originPosition, Vector3 targetPosition, Block block, float time)
	{
		this.originPosition = originPosition;
		this.targetPosition = targetPosition;
		this.time = time;
		this.block = block;

		sprite.spriteName = block.GetSpriteNameWithColor(-1);
		sprite.width = block.sprite.width;
		sprite.height = block.sprite.height;

		System.Func<IEnumerator> spitAnimation = SpiderSpitCoroutine;
		StopAllCoroutines();
		StartCoroutine(spitAnimation.Method.Name);
	}

	IEnumerator ThrowCoroutine()
	{
        // The effect stays hidden while the source block itself is squashed: it is moved down 18
        // units and scaled to 1.4 by 0.5 over postAniTime.
        sprite.alpha = 0f;

        StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, Vector3.down * 18f, postAniTime, block.gameObject, TransformMethod.Bounce));
        yield return StartCoroutine(scaleVector3Func.Method.Name, TransformData<Vector3>.Init(Vector3.one, new Vector3(1.4f, 0.5f, 1.0f), postAniTime, block.gameObject, TransformMethod.Bounce));

		sprite.alpha = 1f;

        SoundManager.PlayGameSceneSound(EGameSceneSound.Bomb_Jump);

        StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time, TransformMethod.EaseIn));
		// The relative move adds a 90-unit arc on top of the eased straight path.
		StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, Vector3.up * 90f, time, TransformMethod.Bounce));

		float rand = UnityEngine.Random.Range(90f, 240f);
		// Integer Random.Range excludes its maximum, so this is 0 or 1. The spin of 90 to 240
		// degrees therefore has an even chance of either direction.
		int rand2 = UnityEngine.Random.Range(0, 2);

		if (rand2 == 0)
		{
			rand = -rand;
		}

		StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(0f, rand, time, TransformMethod.EaseIn));

		// Scale runs from 1 to 2 over the first half of the flight and from 2 to 0.1 over the
		// second.
		yield return StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 2, time / 2, TransformMethod.EaseOut));
		yield return StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(2, 0.1f, time / 2, TransformMethod.EaseIn));

		GameObjectPool.Destroy(gameObject);
	}

	IEnumerator SquirtCoroutine()
	{
		StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time));
		// Arc height is an integer from 200 to 299. The rotation unwinds from a random angle
		// between -720 and 719 degrees to zero.
		StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, Vector3.up * UnityEngine.Random.Range(200, 300), time, TransformMethod.Bounce));

		StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(UnityEngine.Random.Range(-720, 720), 0f, time));

		// Scales in from zero over the first 10% of the time, then grows from 1 to 2 over the
		// remaining 90%. The two waits add up to the full time.
		StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(0f, 1f, time * 0.1f));
		yield return new WaitForSeconds(time * 0.1f);

		StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 2f, time * 0.9f, TransformMethod.Bounce));
		yield return new WaitForSeconds(time * 0.9f);

		GameObjectPool.Destroy(gameObject);
	}

	IEnumerator SpiderSpitCoroutine()
	{
		StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time));

		yield return new WaitForSeconds(time);

		GameObjectPool.Destroy(gameObject);
	}
}

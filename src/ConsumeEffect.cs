/*
 * Takes a block's sprite name and size. Over one second it flies in world space from the start to
 * the target, spins two full turns and fades out, then returns to the pool.
 */
using UnityEngine;
using System;
using System.Collections;

public class ConsumeEffect : TransformBehaviour
{
	public UISprite sprite;
	public Vector3 startPosition;
	public Vector3 targetPosition;

	public void Set (Vector3 startPosition, Vector3 targetPosition, Block block) 
	{
		this.startPosition = startPosition;
		this.targetPosition = targetPosition;

		sprite.spriteName = block.sprite.spriteName;
		sprite.width = block.sprite.width;
		sprite.height = block.sprite.height;

		Func<IEnumerator> func = AnimationCoroutine;
		StartCoroutine(func.GetFunctionName());
	}

	IEnumerator AnimationCoroutine()
	{
		StartCoroutine(moveWorldFunc.GetFunctionName(), TransformData<Vector3>.Init(startPosition, targetPosition, 1.0f, gameObject));
		StartCoroutine(localRotateFunc.GetFunctionName(), TransformData<float>.Init(0.0f, -720.0f, 1.0f, gameObject));
		StartCoroutine(alphaFunc.GetFunctionName(), TransformData<float>.Init(1.0f, 0.0f, 1.0f, gameObject));
		// The one-second wait matches all three tween durations, so the object is pooled only
		// after they end.
		yield return new WaitForSeconds(1.0f);
		GameObjectPool.Destroy(gameObject);
	}
}

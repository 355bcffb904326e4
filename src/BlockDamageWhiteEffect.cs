/*
 * Flashes a pooled white sprite: Play starts a coroutine that tweens this object's alpha from 0 to
 * 1 with the bounce method over 0.2 s, then returns the object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockDamageWhiteEffect : TransformBehaviour
{
	UISprite sprite;

	protected new void Awake()
	{
		base.Awake();
		sprite = GetComponent<UISprite>();
	}

	void OnEnable()
	{
	}

	public void Play()
	{
        System.Func<IEnumerator> animation = AnimationCoroutine;
        StartCoroutine(animation.Method.Name);
	}

	IEnumerator AnimationCoroutine()
	{
		StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0, 1, 0.2f, gameObject, TransformMethod.Bounce));

		yield return new WaitForSeconds(0.2f);

		GameObjectPool.Destroy(gameObject);
	}
}

/*
 * Moves a particle in local space from origin to target over the given time. It then waits one
 * more second and returns the particle to the pool.
 */
using UnityEngine;
using System;
using System.Collections;

public class DecayParticle : TransformBehaviour
{
	public Vector3 originPos;
	public Vector3 targetPos;
	public Tile tile;
	public float time;

	public void Set(Vector3 origin, Vector3 target, Tile tile, float time)
	{
		originPos = origin;
		targetPos = target;
		this.tile = tile;
		this.time = time;

		Func<IEnumerator> func = MoveToDecay;
		StartCoroutine(func.GetFunctionName());
	}

	IEnumerator MoveToDecay()
	{
		// Yielding on the move makes the one-second wait start only after the particle has
		// arrived.
		yield return StartCoroutine(moveLocalFunc.GetFunctionName(), TransformData<Vector3>.Init(originPos, targetPos, time));
		yield return new WaitForSeconds(1.0f);
		GameObjectPool.Destroy(gameObject);
	}
}

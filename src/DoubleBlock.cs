/*
 * A normal block with no splash effect and its own pop. It scales from 0.6 to 1.5 in 0.3 s, holds
 * for 0.1 s, then settles to 1.0 in 0.2 s.
 */
using UnityEngine;
using System;
using System.Collections;

public class DoubleBlock : NormalBlock
{
	public override int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
		}
	}

	public override void SplashAffect ()
	{

	}

	protected override IEnumerator CreateScaleUpDownCoroutine()
	{
		Func <IEnumerator, object> func = ScaleCoroutine;
		// Stopping the shared scale coroutine first keeps an older scale from fighting this one.
		StopCoroutine(func.GetFunctionName());
		yield return StartCoroutine(func.GetFunctionName(), TransformData<float>.Init(0.6f, 1.5f, 0.3f));
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(func.GetFunctionName(), TransformData<float>.Init(1.5f, 1.0f, 0.2f));
	}
}

/*
 * Plays a two-ring appear-and-vanish effect each time the object is enabled, then destroys it
 * through GameObjectPool. The rings rotate in from -90 and 90 degrees over 0.5 s while fading in
 * over 0.3 s. After 0.8 s they grow to 1.5 and 2.8 while fading out over 0.5 s.
 */
using UnityEngine;
using System.Collections;

public class MagicCircleEffect : TransformBehaviour
{
	public UISprite circle1;
	public UISprite circle2;

	private void OnEnable()
	{
		System.Func<IEnumerator> method = this.ProcessEffect;
		// Stopping by name first restarts the sequence if it is already running on re-enable.
		base.StopCoroutine(method.Method.Name);
		base.StartCoroutine(method.Method.Name);
	}
	
	IEnumerator ProcessEffect()
	{
		// Reset to 1 because a previous run left the rings scaled up to 1.5 and 2.8.
		circle1.transform.localScale = Vector3.one;
		circle2.transform.localScale = Vector3.one;
		
		StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(-90f, 0f, 0.5f, circle1.gameObject));
		StartCoroutine(localRotateFunc.Method.Name, TransformData<float>.Init(90f, 0f, 0.5f, circle2.gameObject));
		StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, 0.3f, circle1.gameObject));
		StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(0f, 1f, 0.3f, circle2.gameObject));
		
		yield return new WaitForSeconds(0.8f);
		
		StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 1.5f, 0.5f, circle1.gameObject));
		StartCoroutine(scaleFunc.Method.Name, TransformData<float>.Init(1f, 2.8f, 0.5f, circle2.gameObject));
		StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(1f, 0f, 0.5f, circle1.gameObject));
		StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(1f, 0f, 0.5f, circle2.gameObject));
		
		// Waits for the 0.5 s grow-and-fade to end before destroying.
		yield return new WaitForSeconds(0.5f);
		
		GameObjectPool.Destroy(gameObject);
	}
}

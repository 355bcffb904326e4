/*
 * Bounces a target object up and down without end by chaining two position tweens. bounceObject
 * eases the target up by bounceHeight, and that tween's finish callback calls bounceUpEnd.
 * bounceUpEnd eases it back down and calls bounceObject again. The loop starts in Start and stops
 * when the TweenPosition component on the target is destroyed, which bounceStop also does on
 * destroy.
 */
using UnityEngine;

public class BounceAnimation : MonoBehaviour {

	public GameObject targetObject;
	public float duration = 0.15f;
	public float bounceHeight = 15.0f;
	// Use this for initialization
	void Start () {
		bounceObject ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		bounceStop ();
	}

	/// <summary>
	/// タイトルのバウンドアニメーション
	/// </summary>
	public void bounceObject()
	{
		if(targetObject == null)
		{
			return;
		}
		
		var cur = new Vector3(0, bounceHeight, 0);
		
		// The offset is added to the target's current position, so each leg moves bounceHeight
		// relative to where the target is at that moment.
		Vector3 next = targetObject.transform.localPosition + cur;
		
		var tween = TweenPosition.Begin(targetObject, duration, next);
		
		tween.steeperCurves = true;
		
		tween.method = UITweener.Method.EaseOut;
		
		// callWhenFinished names a method invoked on eventReceiver, so bounceUpEnd must stay on
		// this object under exactly this name.
		tween.callWhenFinished = "bounceUpEnd";
		
		tween.eventReceiver = this.gameObject;
	}
	
	private void bounceUpEnd()
	{
		Vector3 next = targetObject.transform.localPosition - new Vector3(0, bounceHeight, 0);

		TweenPosition tween = TweenPosition.Begin(targetObject, duration, next);
		
		tween.steeperCurves = true;
		
		tween.method = UITweener.Method.EaseIn;
		
		tween.callWhenFinished = "bounceObject";
		
		tween.eventReceiver = this.gameObject;
	}

	public void bounceStop()
	{
		if (targetObject == null)
		{
			return;
		}

		var tween = targetObject.GetComponent<TweenPosition> ();
		if (tween != null) 
		{
			Destroy (tween);
		}
	}
}

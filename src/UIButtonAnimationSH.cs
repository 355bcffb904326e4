/*
 * Gives a button an idle wobble and a press-and-release scale effect. A press shrinks the button
 * toward biggerScaleValue. A release tweens toward a value that depends on how long it was held,
 * then sizeRollback returns it to the original scale and restarts the idle coroutine. autoPress
 * simulates a press and schedules its release after pushingTime, clamped to 0.03 to 0.2 s.
 * Everything is skipped when useAnimation is false.
 */
using System.Collections;

using UnityEngine;

public class UIButtonAnimationSH : MonoBehaviour
{
	
	public float pushingTime = 0.1f;
	public float colliderScale = 1.0f;

	public bool useAnimation = true;

	private Vector3 originScale;

	private float biggerScaleValue;
	private float smallerScaleValue;

	private bool isPressed;
	private float pressedTime;

	public float autoPressTime;
	private float minPushingTime;
	private float maxPushingTime;

	public BoxCollider collider;

	void Awake()
	{
		originScale = gameObject.transform.localScale;
		biggerScaleValue = 0.85f;
		smallerScaleValue = 1.22f;
		
		maxPushingTime = 0.2f;
		minPushingTime = 0.03f;
	}
	
	// Use this for initialization
	void Start()
	{
		if (useAnimation == true)
		{
			ShowIdleAnimation();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (isPressed == true)
		{
			pressedTime += Time.deltaTime;
		}
	}
	
	void ShowIdleAnimation()
	{
		StopCoroutine("ScaleUpDownAnimation");
		StartCoroutine("ScaleUpDownAnimation");
	}
	
	IEnumerator ScaleUpDownAnimation()
	{
		// The idle wobble runs only when autoPressTime is non-zero, and it starts after a random 0
		// to 1 s delay, so buttons begin at different phases.
		if (autoPressTime == 0)
		{
			yield break;
		}
		
		float accumTime = 0;
		
		Vector3 scale = Vector3.one;
		float randWaitTime = Random.Range(0f, 1f);
		float size = 0.04f;

		yield return new WaitForSeconds(randWaitTime);
		
		while (true)
		{
			accumTime += Time.deltaTime;
			
			// One full cycle per second; x and y each swing between 1 and 1.04, a quarter cycle
			// apart, setting an absolute scale that ignores originScale.
			float degree = accumTime * 360f * Mathf.Deg2Rad;
			
			scale.x = 1 + (1+ Mathf.Sin(degree)) / 2f * size;
			scale.y = 1 + (1+ Mathf.Cos(degree)) / 2f * size;
			
			transform.localScale = scale;
			
			yield return null;
		}
	}
	
	public void autoPress()
	{
		if (!useAnimation)
		{
			return;
		}
		
		OnPress(true, true);
		
		float time = pushingTime;
		if (time > maxPushingTime)
		{
			time = maxPushingTime;
		}
		if (time < minPushingTime)
		{
			time = minPushingTime;
		}
		
		Invoke("autoPressCancel", time);
	}
	
	void autoPressCancel()
	{
		OnPress(false, true);
		CancelInvoke();
	}
	
	public void OnPress(bool _isPressed)
	{
		OnPress(_isPressed, false);
	}
	
	public void OnPress(bool _isPressed, bool _isAuto)
	{
		if (!useAnimation)
		{
			return;
		}
		
		isPressed = _isPressed;
		
		if (isPressed == true)
		{
			pressedTime = 0;
			
			CancelInvoke();
		}
		
		// Release targets 1 minus scaleSmallerTime over that same time; for example, a 0.25 s hold
		// gives sqrt(0.25)*0.27 = 0.135, so scale 0.865 over 0.135 s.
		float scaleTime =  _isPressed ? 0.2f : scaleSmallerTime;
		
		float scaleValue = _isPressed ? biggerScaleValue : 1 - scaleSmallerTime;
		
		if (_isAuto)
		{
			if (_isPressed == false)
			{
				scaleTime *= 1.7f;
			}
			else
			{
				scaleTime *= 1.25f;
			}
			// Auto presses lengthen the tween and soften the target; for example, 0.85 becomes
			// about 0.92.
			scaleValue = Mathf.Pow(scaleValue, 0.51f);
		}
		
		Vector3 scale = originScale * scaleValue;
		scale.z = originScale.z; // don't transform scale.z. because button clicked bug. (Type is a box collider, scale.z is 0. than don't clicked.)
		
		TweenScale ani = TweenScale.Begin( gameObject, scaleTime, scale);
		
		ani.steeperCurves = true;
		
		ani.method = UITweener.Method.EaseOut;
		
		if (_isPressed == false)
		{
			ani.callWhenFinished = "sizeRollback";
			ani.eventReceiver = gameObject;
		}
	}
	
	float scaleSmallerTime
	{
		get
		{
			// Clamped to 0.03 to 0.23 s, which a hold reaches at about 0.012 s and 0.73 s.
			float scaleTime = Mathf.Sqrt(pressedTime) * 0.27f;
			if (scaleTime > 0.23f)
			{
				scaleTime = 0.23f;
			}
			if (scaleTime < 0.03f)
			{
				scaleTime = 0.03f;
			}
			return scaleTime;
		}
	}
	
	void sizeRollback()
	{
		TweenScale ani = TweenScale.Begin( gameObject, scaleSmallerTime * 0.6f, originScale);
		ani.method = UITweener.Method.EaseOut;
		ani.callWhenFinished = "ShowIdleAnimation";
		ani.eventReceiver = gameObject;
	}
	
	/// <summary>
	/// Hides MonoBehaviour.CancelInvoke, so every cancel here also stops the idle coroutine until
	/// sizeRollback restarts it.
	/// </summary>
	public void CancelInvoke()
	{
		base.CancelInvoke();
		StopCoroutine("ScaleUpDownAnimation");
	}
}

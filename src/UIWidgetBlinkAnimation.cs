/*
 * After startDelay, fades the sprite's alpha up to the maximum, then down to the minimum, in an
 * endless loop, pausing buttonWidget_offDurationTime at each end. Each fade coroutine waits 0.1 s,
 * then changes alpha each second by the full range divided by its fade time. It clamps at the
 * target and schedules the opposite fade with Invoke. The loop ends if the object is inactive when
 * a fade is due or the widget is destroyed.
 */
using System.Collections;
using UnityEngine;

public class UIWidgetBlinkAnimation : MonoBehaviour
{
	public float startDelay = 0;
	
	public UISprite buttonWidget;
	
	public float buttonWidget_alphaMinValue;
	public float buttonWidget_alphaMaxValue;
	public float buttonWidget_fadeInTime;
	public float buttonWidget_fadeOutTime;
	public float buttonWidget_offDurationTime;
	
	void Awake()
	{

	}
	
	// Use this for initialization
	void Start()
	{
		Invoke("ShowWidgetAnimation", startDelay);
	}
	
	// Update is called once per frame
	void Update()
	{

	}
	
	void ShowWidgetAnimation()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		StopCoroutine("ButtonFadeInAnimation");
		StartCoroutine("ButtonFadeInAnimation");
	}
	
	void HideWidgetAnimation()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		StopCoroutine("ButtonFadeOutAnimation");
		StartCoroutine("ButtonFadeOutAnimation");
	}
	
	IEnumerator ButtonFadeInAnimation()
	{
		// Delay : When does NGUI button analysis ending in the Mobile. Animation run from button release after other button idle animation active.
		yield return new WaitForSeconds(0.1f);

		float alphaVariation = buttonWidget_alphaMaxValue - buttonWidget_alphaMinValue;
		// For example, a 0.2 to 1.0 range with a 0.4 s fade-in adds 2.0 alpha per second, about
		// 0.033 per frame at 60 fps.
		float deltaFadeInAlpha = alphaVariation / buttonWidget_fadeInTime;

		while (true)
		{
			if (buttonWidget == null)
			{
				yield break;
			}
			
			float changeAlpha = deltaFadeInAlpha * Time.deltaTime;
			
			buttonWidget.alpha += changeAlpha;
			
			if (buttonWidget.alpha >= buttonWidget_alphaMaxValue)
			{
				// Clamping makes the equality check below exact, so the fade ends on the frame
				// that reaches the maximum.
				buttonWidget.alpha = buttonWidget_alphaMaxValue;
			}
			
			if (buttonWidget.alpha == buttonWidget_alphaMaxValue)
			{
				Invoke("HideWidgetAnimation", buttonWidget_offDurationTime);
				yield break;
			}
			
			yield return null;
		}
	}
	
	IEnumerator ButtonFadeOutAnimation()
	{
		// Delay : When does NGUI button analysis ending in the Mobile.
		yield return new WaitForSeconds(0.1f);

		float alphaVariation = buttonWidget_alphaMaxValue - buttonWidget_alphaMinValue;
		float deltaFadeOutAlpha = alphaVariation / buttonWidget_fadeOutTime;

		while (true)
		{
			if (buttonWidget == null)
			{
				yield break;
			}
			
			float changeAlpha = deltaFadeOutAlpha * Time.deltaTime;
			
			buttonWidget.alpha -= changeAlpha;
			
			if (buttonWidget.alpha <= buttonWidget_alphaMinValue)
			{
				// Same clamp as the fade-in; a fade that starts at or below the minimum ends at
				// once, snapped to it.
				buttonWidget.alpha = buttonWidget_alphaMinValue;
			}
			
			if (buttonWidget.alpha == buttonWidget_alphaMinValue)
			{
				Invoke("ShowWidgetAnimation", buttonWidget_offDurationTime);
				yield break;
			}
			
			yield return null;
		}
	}
}

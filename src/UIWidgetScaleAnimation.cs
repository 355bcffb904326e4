using System.Collections;
using UnityEngine;

public class UIWidgetScaleAnimation : MonoBehaviour
{
	public float startDelay = 0;
	
	public GameObject targetWidget;
	
	public Vector3 scaleMinValue;
	public Vector3 scaleMaxValue;
	public float scaleAniTime;
	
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
	
	/// <summary>
	/// Runs once after startDelay and does not repeat.
	/// </summary>
	void ShowWidgetAnimation()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		StopCoroutine("ScaleAnimation");
		StartCoroutine("ScaleAnimation");
	}
	
	IEnumerator ScaleAnimation()
	{
		// Delay : When does NGUI button analysis ending in the Mobile. Animation run from button release after other button idle animation active.
		yield return new WaitForSeconds(0.1f);
		
		// Only x sets the rate and the stop point. All three axes grow by the same amount from the
		// current scale.
		float scaleVariation = scaleMaxValue.x - scaleMinValue.x;
		float deltaScale = scaleVariation / scaleAniTime;
		
		while (true)
		{
			if (targetWidget == null)
			{
				yield break;
			}
			
			float changeScale = deltaScale * Time.deltaTime;
			
			targetWidget.transform.localScale += new Vector3(changeScale, changeScale, changeScale);
			
			if (targetWidget.transform.localScale.x >= scaleMaxValue.x)
			{
				yield break;
			}
			
			yield return null;
		}
	}
}

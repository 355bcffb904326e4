/*
 * Makes a sprite pulse: after a random delay of up to one second, its pixel size and transform
 * scale swing between 1.0 and 1.08 times, width and height a quarter cycle apart, one cycle per
 * second.
 */
using UnityEngine;
using System.Collections;

public class ScaleUpDownAnimation : MonoBehaviour {

	public UISprite sprite;
	private Vector3 originScale = Vector3.zero;
	
	// Use this for initialization
	void Awake () {
		if(sprite == null)
		{
			sprite = this.GetComponent<UISprite>();
		}
		originScale.x = sprite.width;
		originScale.y = sprite.height;
	}
	
	void OnEnable()
	{
		StartCoroutine(ScaleUpDown());
	}
	
	IEnumerator ScaleUpDown()
	{
		float accumTime = 0;
		Vector3 scale = originScale;
		float randWaitTime = UnityEngine.Random.Range(0f, 1f);
		yield return new WaitForSeconds(randWaitTime);
		
		while(true)
		{
			accumTime += Time.deltaTime;		
			float degree = accumTime * 360 * Mathf.Deg2Rad;
			// At 0.25 s, sin is 1 and cos is 0, so x is 1.08 and y is 1.04.
			scale.x = 1.0f + ((1 + Mathf.Sin(degree)) / 2) * 0.08f;
			scale.y = 1.0f + ((1 + Mathf.Cos(degree)) / 2) * 0.08f;
			sprite.width = (int)(scale.x * originScale.x);
			sprite.height = (int)(scale.y * originScale.y);		
			transform.localScale = scale;
			yield return null;
		}
	}
}

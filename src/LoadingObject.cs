/*
 * Spins a loading sprite, or a texture when no sprite is set, one full turn every four seconds,
 * looping linearly.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour
{
	public UISprite sp;
	public UITexture texture;

	void Start()
	{
		GameObject go = null;
		if (sp != null)
		{
			go = sp.gameObject;
		}
		else if (texture != null)
		{
			go = texture.gameObject;
		}

		if (go != null)
		{
			TweenRotation tween = TweenRotation.Begin(go, 4, Quaternion.Euler(new Vector3(0, 0, 359)));
			tween.method = UITweener.Method.Linear;
			tween.steeperCurves = true;
			tween.style = UITweener.Style.Loop;
		}
	}

	void Update()
	{
	}

}

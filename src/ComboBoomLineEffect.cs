/*
 * Slides a line effect along a direction until it has covered a given distance. It then fires the
 * animator's Stop trigger and returns the object to the pool one second later. Play normalizes the
 * direction, turns the transform's up axis against it and starts the move.
 */
using UnityEngine;
using System;
using System.Collections;

public class ComboBoomLineEffect : TransformBehaviour
{
	public Animator animator;
	public UISprite boomLine1;
	public UISprite boomLine2;
	public Vector3 direction;
	public float distance;
	public float speed;
	public float startSpeed = 10.0f;
	public float maxSpeed = 500.0f;
	public Color line1Color = Color.white;
	public Color line2Color = Color.white;

	void Awake() 
	{
		base.Awake();
	}

	public void SetSprite(string spriteName)
	{
		boomLine2.spriteName = spriteName;
	}

	public void SetColor(Color color1, Color color2)
	{
		line1Color = color1;
		line2Color = color2;
		boomLine1.color = color1;
		boomLine2.color = color2;
	}

	public void Play(Vector3 direction, float distance)
	{
		direction.Normalize();
		this.direction = direction;
		this.distance = distance;
		transform.up = -direction;

		Func<IEnumerator> func = PlayCoroutine;
		StartCoroutine(func.GetFunctionName());
	}

	IEnumerator PlayCoroutine()
	{
		float accumDistance = 0.0f;
		float deltaDistance = 0.0f;
		speed = startSpeed;
		while (true)
		{
			// Speed starts at startSpeed, grows by 1000 per second each second and is capped at
			// maxSpeed. From 10 it reaches the 500 cap after 0.49 s.
			deltaDistance = speed * Time.deltaTime;
			accumDistance += deltaDistance;
			speed += 1000.0f * Time.deltaTime;
			speed = Mathf.Min(speed, maxSpeed);
			transform.localPosition += direction * deltaDistance;
			// The distance check comes after the step, so the last frame can overshoot by up to
			// one step.
			if (accumDistance < distance)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		animator.SetTrigger("Stop");
		yield return new WaitForSeconds(1.0f);
		GameObjectPool.Destroy(gameObject);
	}
}

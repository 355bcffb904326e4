using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A homing piece that flies from the skill or bomb to its target tile and hits it on arrival; a
/// monster on the tile takes one hit per point of score. Start and end are announced so the
/// owning ExplosionActor knows when every homing piece has landed.
/// </summary>
public class UIHomingEffect : TransformBehaviour
{
	/// <summary>
	/// Hits reserved per target tile by the homing pieces in flight; cleared by the actor once its
	/// last piece has landed.
	/// </summary>
	public static Dictionary<Tile, int> targetTileDict = new Dictionary<Tile, int>();

	public UISprite sprite;
	public ExplosionActor actor;
	public Tile targetTile;
	public int score;
	public List<Tile> tileList;
	public Vector3 originPosition;
	public Vector3 targetPosition;

	void OnEnable()
	{
		// Pooled instances are reset so an old actor never receives this piece's messages.
		actor = null;
		targetTile = null;
		tileList = null;
		score = 0;
	}

	public void Set(Vector3 startPosition, Vector3 endPosition, string spriteName, ExplosionActor actor, Tile targetTile, int score, List<Tile> tileList)
	{
		this.originPosition = startPosition;
		this.targetPosition = endPosition;
		this.actor = actor;
		this.targetTile = targetTile;
		this.score = score;
		this.tileList = tileList;

		transform.localPosition = startPosition;
		if (sprite != null && !string.IsNullOrEmpty(spriteName))
		{
			sprite.spriteName = spriteName;
		}

		if (targetTile != null)
		{
			int count;
			targetTileDict.TryGetValue(targetTile, out count);
			targetTileDict[targetTile] = count + 1;
		}
	}

	public void Play()
	{
		System.Func<IEnumerator> func = this.MoveToTargetCoroutine;
		StopCoroutine(func.Method.Name);
		StartCoroutine(func.Method.Name);
	}

	IEnumerator MoveToTargetCoroutine()
	{
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("effect", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIHomingEffect_Move_Start, userInfo);
		SoundManager.PlayGameSceneSound(EGameSceneSound.Homing_Fly);

		// Same pace as the monster attack effect: distance over 250 units per second, at 70%, at
		// least 0.3 seconds.
		float time = Mathf.Max((targetPosition - originPosition).magnitude / 250.0f * 0.7f, 0.3f);
		yield return StartCoroutine(this.moveLocalFuncWithCurveAnimation.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time));

		if (targetTile != null && targetTile.Block != null)
		{
			int hitCount = (targetTile.Block is MonsterBlock) ? Mathf.Max(score, 1) : 1;
			for (int i = 0; i < hitCount && targetTile.Block != null; i++)
			{
				targetTile.HitBlockContainer();
			}
		}
		SoundManager.PlayGameSceneSound(EGameSceneSound.Homing_Arrive);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIHomingEffect_Move_End, userInfo);
		GameObjectPool.Destroy(this.gameObject);
	}
}

/*
 * Flies a block sprite from a start point to a target and then hits a monster block's tile. Set
 * places the sprite and SetBlock names the tile and monster. Play starts the move, which sends
 * start and end notifications and then returns the object to GameObjectPool. Update keeps the last
 * frame's movement in dir.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBlockAttackMonsterBlockEffect : TransformBehaviour 
{
	public string uid;
	public int color;
	public int score;
	public Tile originTile;

	public UISprite sprite;

	public Vector3 originPosition;
	public Vector3 targetPosition;

	public Tile tile;
	public MonsterBlock monsterBlock;

	public Vector3 dir = Vector3.zero;
	public Vector3 lastPosition = Vector3.zero;

	void OnEnable()
	{
		originTile = null;
		lastPosition = transform.localPosition;
	}

	void Update()
	{
		dir = transform.localPosition - lastPosition;
		lastPosition = transform.localPosition;
	}

	public void Set(Vector3 position, Vector3 targetPosition, string spriteName, int score)
	{
		transform.localPosition = position;
		sprite.spriteName = spriteName;
		this.targetPosition = targetPosition;

		this.originPosition = position;
		this.score = score;

		sprite.MakePixelPerfect();
		// The sprite shows at half its pixel-perfect size, so a 64 by 64 sprite appears at 32 by
		// 32.
		sprite.width /= 2;
		sprite.height /= 2;
	}

	public void SetBlock(MonsterBlock monsterBlock, Tile tile)
	{
		this.tile = tile;
		this.monsterBlock = monsterBlock;
	}

	public void Play()
	{
		System.Func<IEnumerator> func = this.MoveToTargetCoroutine;
		StopCoroutine( func.Method.Name );
		StartCoroutine( func.Method.Name );
	}

	IEnumerator MoveToTargetCoroutine()
	{
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("uiBlockAttackMonsterBlockEffect", this);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockAttackMonsterBlockEffect_Move_Start, userInfo);

	    Vector3 dir = targetPosition - originPosition;
		float magnitude = dir.magnitude;
		// A 500 unit move takes 500 / 250 * 0.7 = 1.4 seconds, while a 100 unit move gives 0.28,
		// which is raised to 0.3.
		float time = magnitude / 250.0f;

		// ppt에서 AddBlock과 속도를 맞추기 위해 시간을 70%로 줄임.
		time*=0.7f;

		// 작은 블럭이라도 이동하는 시간을 적당하게 늘린다
		time=Mathf.Max (time, 0.3f);
		yield return StartCoroutine(this.moveLocalFuncWithCurveAnimation.Method.Name, TransformData<Vector3>.Init(originPosition, targetPosition, time));

		// Hits land only if the monster still has HP and still occupies the tile, so a monster
		// killed or replaced during the flight takes none. Each point of score is one hit.
		if(monsterBlock.HP>0
			&& tile.Block!=null
			&& tile.Block==monsterBlock)
		{
			for(int i=0; i<score; i++)
			{
				tile.HitBlockContainer();
				GameSceneSound.Instance.PlaySound(EGameSceneSound.ObstacleMonsterEat); 
			}
		}

		SoundManager.PlayGameSceneSound(EGameSceneSound.Monster_Attacked);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockAttackMonsterBlockEffect_Move_End, userInfo);
		GameObjectPool.Destroy( this.gameObject );
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Flies from the matched tiles to the goal's indicator sprites on the match dashboard, then
/// reports its indices so the dashboard can move to the next goal.
/// </summary>
public class UIMissionMatchEffect : TransformBehaviour
{
	public int achieveMissionIndex;
	public int currentMissionMatchDataIndex;
	/// <summary>
	/// The indicator sprites that were shown when the goal was met; particles are spawned on them.
	/// </summary>
	public List<UISprite> enabledSpriteList = new List<UISprite>();

	public void Set(List<Tile> achieveMissionTileList, List<UISprite> spriteList, MissionMatchTypeData typeData, int achieveMissionIndex, int currentMissionMatchDataIndex)
	{
		this.achieveMissionIndex = achieveMissionIndex;
		this.currentMissionMatchDataIndex = currentMissionMatchDataIndex;

		enabledSpriteList.Clear();
		if (spriteList != null)
		{
			for (int i = 0; i < spriteList.Count; i++)
			{
				if (spriteList[i] != null && spriteList[i].gameObject.activeInHierarchy)
				{
					enabledSpriteList.Add(spriteList[i]);
				}
			}
		}
	}

	/// <summary>
	/// Starts at the tiles' average UI-local position and ends at the sprites' average world
	/// position.
	/// </summary>
	public void Play(Vector3 averagePositionL, Vector3 averagePositionW)
	{
		transform.localPosition = averagePositionL;
		StopCoroutine("MoveToTargetCoroutine");
		StartCoroutine("MoveToTargetCoroutine", averagePositionW);
	}

	IEnumerator MoveToTargetCoroutine(object obj)
	{
		Vector3 targetPositionW = (Vector3)obj;
		float time = 0.5f;
		yield return StartCoroutine(this.moveWorldFunc.Method.Name, TransformData<Vector3>.Init(transform.position, targetPositionW, time, TransformMethod.EaseIn));

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("uiMissionMatchEffect", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIMissionMatchEffect_Move_End, userInfo);
		GameObjectPool.Destroy(this.gameObject);
	}
}

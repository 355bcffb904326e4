/*
 * Drives the in-game top bar: stage, remaining moves, score, progress bar and star markers. It
 * also shows either per-mission target icons or a mission-match grid with page dots.
 * SetMissionData or SetEnemyData fills a fixed pool of target slots and builds two lookups, one by
 * mission uid and one by block key, which other code queries through the Get and Has methods.
 * SetMissionMatchData instead reads the current page and target from the MissionMatchManager and
 * draws the grid. After that, score and grid advance only through two notifications that are
 * registered while the object is enabled: one credits a target slot when a collect effect lands,
 * and the other moves the grid to the next target or page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DashboardPanel : MonoBehaviour
{
	public MissionData missionData;
	public List<MissionMatchData> missionMatchDataList;

	public UISprite dashboardBgSprite;

	public UILabel stageLabel;
	public UILabel turnLabel;
	public UISprite turnSprite;

	public UIProgressBar missionProgress;
	public UILabel scoreLabel;
	public List<UIMissionTarget> uiMissionTargetList;
	public List<UISprite> starSpriteList;

	public List<UISprite> missionMatchBlockSpriteList;
	public UILabel missionMatchDataIndexLabel;
	public List<UISprite> missionMatchPageSpriteList;

	public List<UISprite> currentBlockSpriteList;

	/// <summary>
	/// Last grid page drawn by SetMissionMatchMap, starting at 0; the page-advance sound plays only
	/// when a higher index is drawn.
	/// </summary>
	int lastMissionMatchDataIndex = 0;

	/// <summary>
	/// Maps a mission uid to its target slot. SetMissionData and SetEnemyData fill it with Add, so
	/// each uid may appear only once.
	/// </summary>
	private Dictionary<string, UIMissionTarget> uiMissionTargetDict = new Dictionary<string, UIMissionTarget>();
	/// <summary>
	/// Maps a block key to every target slot that collects that block, in the order the missions
	/// were filled, so one block can feed several missions.
	/// </summary>
	private Dictionary<string, List<UIMissionTarget>> uiMissionTargetListDictByBlockKey = new Dictionary<string, List<UIMissionTarget>>();

	public int Stage
	{
		set
		{
			stageLabel.text = "Stage " + value;
		}
	}

	public int MoveCount
	{
		set
		{
			// Zero and negative counts both show "0".
			if (value > 0)
			{
				turnLabel.text = value.ToString();
			}
			else
			{
				turnLabel.text = "0";
			}
		}
	}

	public float Progress
	{
		set
		{
			missionProgress.value = value;
		}
	}

	public float Score
	{
		set
		{
			scoreLabel.text = value.ToString();
		}
	}

	void OnEnable()
	{
		NotificationCenter.Instance.AddObserver(On_UIBlockCollectEffect_Move_End, Message.UIBlockCollectEffect_Move_End);
		NotificationCenter.Instance.AddObserver(On_UIMissionMatchEffect_Move_End, Message.UIMissionMatchEffect_Move_End);
	}

	/// <summary>
	/// Observers are added in OnEnable and removed here, so re-enabling the object adds them again.
	/// </summary>
	void OnDisable()
	{
		if (NotificationCenter.Instance != null)
		{
			NotificationCenter.Instance.RemoveObserver(On_UIBlockCollectEffect_Move_End);
			NotificationCenter.Instance.RemoveObserver(On_UIMissionMatchEffect_Move_End);
		}
	}

	private void InitBgSprite()
	{
		// Stretches the background to the screen width in the sprite's local units, plus a 30-unit
		// margin: a 1080-pixel screen at x scale 2 gives 570.
		if (dashboardBgSprite != null) dashboardBgSprite.width = (int)(Screen.width / dashboardBgSprite.transform.localScale.x) + 30;
	}

	/// <summary>
	/// Fills target slots in missionDict order, one slot per mission. The slot list must hold at
	/// least as many entries as there are missions, or the indexing throws.
	/// </summary>
	public void SetMissionData(MissionData missionData)
	{
		InitBgSprite();
		this.missionData = missionData;

		int i = 0;

		for (int j = 0; j < uiMissionTargetList.Count; j++)
		{
			uiMissionTargetList[j].gameObject.SetActive(false);
		}

		foreach (MissionObjectData missionObjectData in missionData.missionDict.Values)
		{
			UIMissionTarget target = uiMissionTargetList[i++];
			target.gameObject.SetActive(true);

			target.sprite.spriteName = MissionData.GetMissionSpriteName(missionObjectData.uid);
			target.missionUID = missionObjectData.uid;
			target.MaxScore = missionObjectData.maxCount;
			target.Score = 0;

			// Dictionary.Add throws on a uid that is already present, so this expects the lookup
			// to be empty of these uids.
			uiMissionTargetDict.Add(target.missionUID, target);

			List<BlockData> collectBlockList = MissionData.GetMissionSourceData(missionObjectData.uid).collectBlockList;
			for (int j = 0; j < collectBlockList.Count; j++)
			{
				BlockData data = collectBlockList[j];
				string blockKey = MissionData.GetBlockKey(data);
				if (!uiMissionTargetListDictByBlockKey.ContainsKey(blockKey))
				{
					// This local shadows the field of the same name; the field itself is not
					// replaced.
					List<UIMissionTarget> uiMissionTargetList = new List<UIMissionTarget>() { target };
					uiMissionTargetListDictByBlockKey.Add(blockKey, uiMissionTargetList);
				}
				else
				{
					List<UIMissionTarget> uiMissionTargetList = uiMissionTargetListDictByBlockKey[blockKey];
					uiMissionTargetList.Add(target);
				}
			}

			// Collect missions get a box frame: one child sprite drawn behind the icon and one in
			// front, each 4 units larger, taken from the same atlas.
			if (target.missionUID.Contains("collect"))
			{
				UISprite topIcon = NGUITools.AddChild<UISprite>(target.gameObject);
				topIcon.depth = target.sprite.depth - 1;
				topIcon.atlas = target.sprite.atlas;
				topIcon.spriteName = "tile_woodbox_0";
				topIcon.width = target.sprite.width + 4;
				topIcon.height = target.sprite.height + 4;

				UISprite bottomIcon = NGUITools.AddChild<UISprite>(target.gameObject);
				bottomIcon.depth = target.sprite.depth + 1;
				bottomIcon.atlas = target.sprite.atlas;
				bottomIcon.spriteName = "tile_woodbox_1";
				bottomIcon.width = target.sprite.width + 4;
				bottomIcon.height = target.sprite.height + 4;
			}

			// Each filled slot ends hidden here, like the unused ones; this method does not show
			// them.
			target.gameObject.SetActive(false);
		}

		if (uiMissionTargetList.Count > 1)
		{
			// Centres the used slots by shifting every slot right by half the slot spacing for
			// each unused slot. With 5 slots 100 apart and 3 missions, offsetX is 50, 2 slots are
			// unused, and every slot moves 100 to the right.
			float offsetX = uiMissionTargetList[1].transform.localPosition.x - uiMissionTargetList[0].transform.localPosition.x;
			offsetX /= 2;

			int missionItemCount = uiMissionTargetList.Count - i;
			for (int j = 0; j < uiMissionTargetList.Count; j++)
			{
				uiMissionTargetList[j].transform.localPosition += Vector3.right * offsetX * missionItemCount;
			}
		}

		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(GameManager.Instance.rawMapData.index);
		List<int> starRateList = mapData.GetStarScoreRateList();

		// Places the three star markers along a 180-unit bar centred on zero, each at its score
		// rate divided by the third rate. Rates 1000, 2000 and 4000 give x = -45, 0 and 90. The
		// rate list needs at least three entries and a non-zero third one.
		float width = 180;
		float starSize = width * starRateList[0] / (float)starRateList[2];
		float starSize2 = width * starRateList[1] / (float)starRateList[2];
		float starSize3 = width;
		starSpriteList[0].transform.localPosition = new Vector3(starSize - (width / 2), starSpriteList[0].transform.localPosition.y, starSpriteList[0].transform.localPosition.z);
		starSpriteList[1].transform.localPosition = new Vector3(starSize2 - (width / 2), starSpriteList[1].transform.localPosition.y, starSpriteList[1].transform.localPosition.z);
		starSpriteList[2].transform.localPosition = new Vector3(starSize3 - (width / 2), starSpriteList[2].transform.localPosition.y, starSpriteList[2].transform.localPosition.z);
	}

	/// <summary>
	/// Fills slots from the enemy's block list. Unlike SetMissionData, it sets no max score, hides
	/// the count label, adds no block-key entries and leaves missionData as it was, so collect
	/// notifications credit these slots only if missionData was already set.
	/// </summary>
	public void SetEnemyData(EnemyData enemyData)
	{
		int i = 0;

		for (int j = 0; j < uiMissionTargetList.Count; j++)
		{
			uiMissionTargetList[j].gameObject.SetActive(false);
		}

		for (int index = 0; index < enemyData.missionBlockList.Count; index++)
		{
			UIMissionTarget target = uiMissionTargetList[i++];
			string missionUID = enemyData.missionBlockList[index];
			target.gameObject.SetActive(true);

			target.sprite.spriteName = MissionData.GetMissionSpriteName(missionUID);
			target.missionUID = missionUID;
			target.label.enabled = false;

			uiMissionTargetDict.Add(missionUID, target);

			if (target.missionUID.Contains("collect"))
			{
				UISprite topIcon = NGUITools.AddChild<UISprite>(target.gameObject);
				topIcon.depth = target.sprite.depth - 1;
				topIcon.atlas = target.sprite.atlas;
				topIcon.spriteName = "tile_woodbox_0";
				topIcon.width = target.sprite.width + 4;
				topIcon.height = target.sprite.height + 4;

				UISprite bottomIcon = NGUITools.AddChild<UISprite>(target.gameObject);
				bottomIcon.depth = target.sprite.depth + 1;
				bottomIcon.atlas = target.sprite.atlas;
				bottomIcon.spriteName = "tile_woodbox_1";
				bottomIcon.width = target.sprite.width + 4;
				bottomIcon.height = target.sprite.height + 4;
			}

			target.gameObject.SetActive(false);
		}

		if (uiMissionTargetList.Count > 1)
		{
			float offsetX = uiMissionTargetList[1].transform.localPosition.x - uiMissionTargetList[0].transform.localPosition.x;
			offsetX /= 2;

			int missionItemCount = uiMissionTargetList.Count - i;
			for (int j = 0; j < uiMissionTargetList.Count; j++)
			{
				uiMissionTargetList[j].transform.localPosition += Vector3.right * offsetX * missionItemCount;
			}
		}
	}

	/// <summary>
	/// Returns the dictionary's own list, so any change the caller makes also alters the lookup;
	/// returns null when no mission collects that block.
	/// </summary>
	public List<UIMissionTarget> GetUIMissionTargetList(Block block)
	{
		string blockKey = MissionData.GetBlockKey(block);
		if (uiMissionTargetListDictByBlockKey.ContainsKey(blockKey))
		{
			return uiMissionTargetListDictByBlockKey[blockKey];
		}
		else return null;
	}

	public bool HasUIMissionTarget(Block block)
	{
		string blockKey = MissionData.GetBlockKey(block);
		if (uiMissionTargetListDictByBlockKey.ContainsKey(blockKey))
		{
			return true;
		}
		else return false;
	}

	public UIMissionTarget GetUIMissionTarget(string uid)
	{
		if (uiMissionTargetDict.ContainsKey(uid))
		{
			return uiMissionTargetDict[uid];
		}
		return null;
	}

	/// <summary>
	/// Hands the grid sprites to the MissionMatchManager, then draws the grid at the manager's
	/// current page and target.
	/// </summary>
	public void SetMissionMatchData(List<MissionMatchData> missionMatchDataList)
	{
		InitBgSprite();
		this.missionMatchDataList = missionMatchDataList;

		SceneSingleton<MissionMatchManager>.Instance.SetBlockSpriteList(missionMatchBlockSpriteList);
		currentBlockSpriteList = SceneSingleton<MissionMatchManager>.Instance.CurrentMissionBlockSpriteList;
		SetMissionMatchMap(SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchDataIndex);
		SetMissionMatchIndex(SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchDataIndex, SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchIndex);

		int missionItemCount = missionMatchDataList.Count;
		if (missionMatchPageSpriteList.Count > 1)
		{
			// Page dots are stacked vertically, so offsetX holds a y spacing. Every dot moves up
			// by half that spacing for each unused dot: 4 dots 40 apart with 3 pages shift
			// everything 20 up.
			float offsetX = missionMatchPageSpriteList[1].transform.localPosition.y - missionMatchPageSpriteList[0].transform.localPosition.y;
			offsetX /= 2;

			int pageCount = missionMatchPageSpriteList.Count - missionItemCount;
			for (int j = 0; j < missionMatchPageSpriteList.Count; j++)
			{
				missionMatchPageSpriteList[j].transform.localPosition += Vector3.up * offsetX * pageCount;
			}
		}

		// Dots past the page count are hidden, so list order decides which dots remain.
		for (int i = missionMatchDataList.Count; i < missionMatchPageSpriteList.Count; i++)
		{
			missionMatchPageSpriteList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws the grid for one page. Each map character is one cell, in
	/// missionMatchBlockSpriteList order. 'x' hides the cell; a digit names the target type index,
	/// whose color picks the sprite; a missing type or color -1 shows the rainbow block. The map
	/// must not be longer than the sprite list.
	/// </summary>
	private void SetMissionMatchMap(int missionMatchDataIndex)
	{
		if (missionMatchDataList.Count <= missionMatchDataIndex)
		{
			return;
		}

		MissionMatchData currMatchData = missionMatchDataList[missionMatchDataIndex];

		if (currMatchData == null)
		{
			return;
		}

		// The sound plays only when moving to a higher page than the one last drawn.
		if (lastMissionMatchDataIndex < missionMatchDataIndex)
		{
			SoundManager.PlayGameSceneSound(EGameSceneSound.MatchMode_Target_Next);
		}
		lastMissionMatchDataIndex = missionMatchDataIndex;

		for (int j = 0; j < missionMatchBlockSpriteList.Count; j++)
		{
			missionMatchBlockSpriteList[j].gameObject.SetActive(false);
		}

		string missionMatchMap = currMatchData.missionMatchMap;
		char[] array = missionMatchMap.ToCharArray();

		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (c == 'x')
			{
				missionMatchBlockSpriteList[i].gameObject.SetActive(false);
			}
			else
			{
				missionMatchBlockSpriteList[i].gameObject.SetActive(true);
				int missionMatchTypeIndex = (int)(c - '0');
				MissionMatchTypeData missionMatchTypeData = currMatchData.GetMissionMatchTypeData(missionMatchTypeIndex);
				int colorType = -1;
				if (missionMatchTypeData != null)
				{
					colorType = missionMatchTypeData.color;
				}

				if (colorType == -1)
				{
					missionMatchBlockSpriteList[i].spriteName = "block_rainbow";
				}
				else
				{
					missionMatchBlockSpriteList[i].spriteName = string.Format("block_{0}", colorType);
				}
			}
		}
	}

	/// <summary>
	/// Shades the grid by progress toward target missionMatchIndex on the given page. With index 1,
	/// type-1 cells are full white, type-2 cells (the next target) are white at 0.4 alpha, type 3
	/// and above are black at 0.2, and type-0 cells, already done, switch to their outline sprite,
	/// using color 0 when none is known. Only color, alpha and the sprites of done cells change
	/// here, so the map must be drawn first.
	/// </summary>
	private void SetMissionMatchIndex(int missionMatchDataIndex, int missionMatchIndex)
	{
		if (missionMatchDataList.Count <= missionMatchDataIndex)
		{
			return;
		}

		MissionMatchData currMatchData = missionMatchDataList[missionMatchDataIndex];

		string missionMatchMap = currMatchData.missionMatchMap;
		int currentMissionIndex = missionMatchIndex + 1;
		char[] array = missionMatchMap.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (c != 'x')
			{
				int missionMatchTypeIndex = (int)(c - '0');
				if (missionMatchIndex == missionMatchTypeIndex)
				{
					missionMatchBlockSpriteList[i].color = Color.white;
					missionMatchBlockSpriteList[i].alpha = 1.0f;
				}
				else if (currentMissionIndex == missionMatchTypeIndex)
				{
					missionMatchBlockSpriteList[i].color = Color.white;
					missionMatchBlockSpriteList[i].alpha = 0.4f;
				}
				else if (missionMatchTypeIndex > currentMissionIndex)
				{
					missionMatchBlockSpriteList[i].color = Color.black;
					missionMatchBlockSpriteList[i].alpha = 0.2f;
				}
				else
				{
					missionMatchBlockSpriteList[i].color = Color.white;
					missionMatchBlockSpriteList[i].alpha = 1.0f;
					MissionMatchTypeData missionMatchTypeData = currMatchData.GetMissionMatchTypeData(missionMatchTypeIndex);
					int colorType = -1;
					if (missionMatchTypeData != null)
					{
						colorType = missionMatchTypeData.color;
					}

					if (colorType == -1)
					{
						missionMatchBlockSpriteList[i].spriteName = string.Format("block_{0}_line", 0);
					}
					else
					{
						missionMatchBlockSpriteList[i].spriteName = string.Format("block_{0}_line", colorType);
					}
				}
			}
		}
	}

	/// <summary>
	/// Pops a finished page's dot with a bounce scale animation. Each call adds another
	/// TransformBehaviour to the dot, and the coroutine ends after its first step.
	/// </summary>
	IEnumerator MissionMatchPageShowEffect(System.Object obj)
	{
		UISprite pageSprite = (UISprite)obj;

		pageSprite.color = Color.white;
		TransformBehaviour behaviour = pageSprite.gameObject.AddComponent<TransformBehaviour>();
		behaviour.PlayAnimation<float>(behaviour.scaleFunc, TransformData<float>.Init(1, 3, .5f, TransformMethod.Bounce));

		yield break;
	}

	/// <summary>
	/// Credits a target slot when a collect effect arrives. userInfo must hold every key read below
	/// with the types cast to, or the cast throws. Scoring needs missionData to be set, the uid to
	/// be known, and the effect's target object to be the exact slot registered for that uid.
	/// </summary>
	private void On_UIBlockCollectEffect_Move_End(Notification notification)
	{
		GameObject target = (GameObject)notification.userInfo["target"];
		string uid = (string)notification.userInfo["uid"];
		int color = (int)notification.userInfo["color"];
		int score = (int)notification.userInfo["score"];
		string type = (string)notification.userInfo["type"];

		if (missionData != null && uiMissionTargetDict.ContainsKey(uid) == true)
		{
			UIMissionTarget uiMissionTarget = uiMissionTargetDict[uid];
			if (target == uiMissionTarget.gameObject)
			{
				uiMissionTarget.Score += score;
				uiMissionTarget.PlayScaleUpDownAnimation();
			}
		}
		else if (uid == "token")
		{

		}
	}

	/// <summary>
	/// Advances the grid after a target's match effect. If the achieved target was the last one on
	/// its page, that page's dot animates; then, unless it was also the last page, the grid moves
	/// to the next page at target 0 and is redrawn. Otherwise the next target on the same page is
	/// shaded. With 3 types, achieving index 2 on page 0 of 2 moves to page 1, target 0; on the
	/// last page the index becomes 3, so every cell is shaded as done.
	/// </summary>
	private void On_UIMissionMatchEffect_Move_End(Notification notification)
	{
		UIMissionMatchEffect uiMissionMatchEffect = (UIMissionMatchEffect)notification.userInfo["uiMissionMatchEffect"];
		int achieveMissionIndex = uiMissionMatchEffect.achieveMissionIndex;
		int currentMissionMatchDataIndex = uiMissionMatchEffect.currentMissionMatchDataIndex;

		if (missionMatchDataList == null || missionMatchDataList.Count == 0)
		{
			return;
		}

		MissionMatchData currMatchData = missionMatchDataList[currentMissionMatchDataIndex];

		if (currMatchData.missionMatchTypeList.Count == achieveMissionIndex + 1)
		{
			StartCoroutine(MissionMatchPageShowEffect(missionMatchPageSpriteList[currentMissionMatchDataIndex]));
		}

		int newMissionDataIndex;
		int missionIndex;
		if (currMatchData.missionMatchTypeList.Count == achieveMissionIndex + 1 && missionMatchDataList.Count != currentMissionMatchDataIndex + 1)
		{
			newMissionDataIndex = currentMissionMatchDataIndex + 1;
			missionIndex = 0;

			SetMissionMatchMap(newMissionDataIndex);
		}
		else
		{
			newMissionDataIndex = currentMissionMatchDataIndex;
			missionIndex = achieveMissionIndex + 1;
		}

		SetMissionMatchIndex(newMissionDataIndex, missionIndex);
	}
}

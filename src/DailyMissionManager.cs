/*
 * Tracks daily missions read from a CSV table. Awake loads every row into a list and into a
 * dictionary keyed by index, records the highest phase, and then restores or creates the current
 * phase's state from local storage; public calls can do the same from a server. The rows active
 * for todayPhase are grouped by verb. Gameplay notifications feed CheckTodayMission, which raises
 * per-mission counters in dailyMissionStatusDataDict. Counters are saved one second after the last
 * change, to local storage or to the server depending on Utility.IS_CANVAS_VERSION. A per-frame
 * timer counts down to the next local midnight, then advances the phase, rebuilds the mission set
 * with zeroed counters and saves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenlavioJSON;

public class DailyMissionManager : Singleton<DailyMissionManager>
{
	// Phase는 mission의 리셋까지의 기간
	private string DAILY_MISSION_FILENAME = "dailyMissionLogFileName_n";

	// 1. daily mission data from CSV
	public List<RawDailyMissionData> totalDailyMissionDataList;
	/// <summary>
	/// Every CSV row keyed by its index. Progress and the reward notifications look up objValue and
	/// the raw row here, so a mission index missing from the CSV cannot be scored or rewarded.
	/// </summary>
	public Dictionary<int, RawDailyMissionData> totalDailyMissionDataDict;
	/// <summary>
	/// Highest phase found across all CSV rows. It stays -1 when the table is empty, and in that
	/// case IncreasePhase always wraps todayPhase back to 0.
	/// </summary>
	public int maxPhase = -1;
	
	// 2. this phase status
	public int todayPhase = 0;
	/// <summary>
	/// Time the stored phase was last updated, as read from the saved or returned log. The revision
	/// time below is this value minus tickGap, and only its day of year is compared with today's.
	/// </summary>
	public DateTime phaseUpdateServerTime;
	public DateTime phaseUpdateRevisionTime;	
	public DateTime gapDateTime;
	public DateTime limitPhaseTime;

	/// <summary>
	/// Offset from ServerTimeManager, truncated by ResetLimitTime to a whole multiple of
	/// 100,000,000 ticks.
	/// </summary>
	public long tickGap;
	/// <summary>
	/// Tick count of the next local midnight. IsPhaseValid and TimerCoroutine both measure against
	/// it, so it stays 0 until ResetLimitTime runs.
	/// </summary>
	public long limitPhaseTick = 0;
	public string serverTimeStr;
	public string revisionTimeStr;
	public string tickGapTimeStr;
	public string limitPhaseTimeStr;
	/// <summary>
	/// Remaining time until the phase ends, refreshed every frame by TimerCoroutine; it is empty
	/// until the timer has run once.
	/// </summary>
	public string reaminTimeStr = string.Empty;

	public long remainTick = 0;
	public double remainTickDouble = 0;

	public float accumTime;

	/// <summary>
	/// NotificationCenter the handlers were last registered with. AddObserver compares against it,
	/// so each center instance gets the handlers only once.
	/// </summary>
	NotificationCenter center = null;
	
	// 3.
	// dictVerb door List RawMission : localstorage에서 받아옴.
	public Dictionary<string, List<RawDailyMissionData>> dailyMissionDataDict = new Dictionary<string, List<RawDailyMissionData>>();
	/// <summary>
	/// Missions active in today's phase, in CSV order until SortTodayCharacterMissionList reorders
	/// them. HasReward, the notify list and new status data all iterate this list.
	/// </summary>
	public List<RawDailyMissionData> dailyMissionDataList = new List<RawDailyMissionData>();

	// 4. taksStatusData
	public List<int> rewardList = null;
	/// <summary>
	/// Progress counter per mission index. It is rebuilt from dailyMissionStatusDataList whenever
	/// status is loaded, and it is the map CheckTodayMission and Progress read and change.
	/// </summary>
	public Dictionary<int, DailyMissionStatusData> dailyMissionStatusDataDict = new Dictionary<int, DailyMissionStatusData>();
	/// <summary>
	/// The list form of the counters. It is the one serialized for saving, so an entry that exists
	/// only in the dictionary is not written out.
	/// </summary>
	public List<DailyMissionStatusData> dailyMissionStatusDataList = new List<DailyMissionStatusData>();
	/// <summary>
	/// Last played character as text, passed to RawDailyMissionData.Check. It stays "-1" until a
	/// level has loaded.
	/// </summary>
	public string lastPlayedCharacterIndexString = "-1";

	void Awake()
	{
		// from CSV
		totalDailyMissionDataList = CSVReader.Read<RawDailyMissionData>("CSV/rawDailyMissionDataList");
		totalDailyMissionDataDict = new Dictionary<int, RawDailyMissionData>();
		for (int i = 0; i < totalDailyMissionDataList.Count; i++)
		{
			RawDailyMissionData data = totalDailyMissionDataList[i];

			totalDailyMissionDataDict[data.index] = data;
			// Tracks the largest phase any row can appear in, which sets the point where
			// IncreasePhase wraps around.
			maxPhase = Math.Max(maxPhase, data.GetMaxPhase());
		}

		DontDestroyOnLoad(this);
		AddObserver();

		// Canvas에서는 로컬스토리지에서 불러올수 없으므로 바로 데이터를 생성해 준다.
		if (Utility.IS_CANVAS_VERSION)
		{
		}
		else
		{
			// from local storage
			SelectDailyMissionFromLocalStorage();
		}

		// Rebuilds the verb grouping for todayPhase on every platform, including when no saved
		// data was selected above.
		CreateDailyMissionDataFromTodayPhase();
	}

	void OnLevelWasLoaded(int level)
	{
		AddObserver();

		// Cached once per level load so that mission checks during play compare against the
		// character chosen for this level.
		lastPlayedCharacterIndexString = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex.ToString();
	}

	void AddObserver()
	{
		// Awake and every level load call this. The handlers are registered again only when
		// NotificationCenter.Instance has become a different object, which prevents duplicate
		// callbacks on the same center.
		if (center != NotificationCenter.Instance)
		{
			center = NotificationCenter.Instance;

			center.AddObserver(On_AimingManager_Player_Explosion_Start, Message.AimingManager_Player_Explosion_Start);
			center.AddObserver(On_Block_Damaged, Message.Block_Damaged);
			center.AddObserver(On_CharacterActor_Created, Message.CharacterActor_Created);
			center.AddObserver(On_CharacterActor_Skill_Ready, Message.CharacterActor_Skill_Ready);
			center.AddObserver(On_ItemManager_Item_Use_Finish, Message.ItemManager_Item_Use_Finish);
			center.AddObserver(On_InviteFriendPopup_SendInvite, Message.InviteFriendPopup_SendInvite);
			center.AddObserver(On_MissionManager_Complete_Mission, Message.MissionManager_Complete_Mission);
			center.AddObserver(On_OutGamePopup_Init, Message.OutGamePopup_Init);
			center.AddObserver(On_RoulettePanel_Roulette_Start, Message.RoulettePanel_Roulette_Start);
			center.AddObserver(On_ResultPopup_CollectStar, Message.ResultPopup_CollectStar);
			center.AddObserver(On_StageRankItemCell_SendHeart, Message.StageRankItemSell_SendHeart);
		}	
	}

	void StartTimerCoroutine()
	{
		// The coroutine is started by name so that StopCoroutine(string) can find and stop the
		// earlier run. Taking the name from the delegate keeps it matched to the method, and only
		// one timer runs at a time.
		string methodName = ((Func<IEnumerator>)TimerCoroutine).Method.Name;

		StopCoroutine(methodName);
		StartCoroutine(methodName);
	}

	// from todayPhase
	void CreateDailyMissionDataFromTodayPhase()
	{
		string phaseToCheck = this.todayPhase.ToString();

		// Both collections are cleared first, so calling this again after a phase change leaves no
		// missions from the previous phase.
		dailyMissionDataDict.Clear();
		dailyMissionDataList.Clear();
		for (int i = 0; i < totalDailyMissionDataList.Count; i++)
		{
			RawDailyMissionData data = totalDailyMissionDataList[i];			
			// A phase field containing "-1" marks a mission that is active in every phase;
			// otherwise HasPhase decides whether the row belongs to todayPhase.
			if (data.phase.Contains("-1") || data.HasPhase(phaseToCheck))
			{
				// The first row for a verb creates its list and later rows are appended, so one
				// event verb can advance several missions at once.
				if (dailyMissionDataDict.ContainsKey(data.verb) == false)
				{
					List<RawDailyMissionData> list = new List<RawDailyMissionData>();
					list.Add(data);
					dailyMissionDataDict.Add(data.verb, list);
					dailyMissionDataList.Add(data); // daily list
				}
				else
				{
					List<RawDailyMissionData> list = dailyMissionDataDict[data.verb];
					list.Add(data);
					dailyMissionDataList.Add(data); // daily list
				}
			}
		}
	}

	void CheckTodayMission(string verb, string obj1, string obj2, string obj3, int increaseValue)
	{
		CharacterManager characterManager = Singleton<CharacterManager>.Instance;

		// Verbs that no active mission uses are ignored without any change.
		if (dailyMissionDataDict.ContainsKey(verb))
		{
			string lastPlayedCharacterIndexStr = lastPlayedCharacterIndexString;

			List<RawDailyMissionData> itemTakeList = dailyMissionDataDict[verb];
			for (int i = 0; i < itemTakeList.Count; i++)
			{
				RawDailyMissionData data = itemTakeList[i];

				// Missions tied to a character the player has not collected never advance.
				if (characterManager.IsCollectedCharacter(data.characterIndex) == false)
				{
					continue;
				}

				if (data.Check(lastPlayedCharacterIndexStr, verb, obj1, obj2, obj3))
				{
					// The first match creates the counter at 1, and every later match adds
					// increaseValue. All shown callers pass 1, so each matching event counts as
					// one.
					if (dailyMissionStatusDataDict.ContainsKey(data.index) == false)
					{
						DailyMissionStatusData statusData = new DailyMissionStatusData();
						statusData.index = data.index;
						statusData.value = 1;
						dailyMissionStatusDataDict.Add(data.index, statusData);
					}
					else
					{
						DailyMissionStatusData statusData = dailyMissionStatusDataDict[data.index];
						statusData.value += increaseValue;
					}
				}
			}
		}
	}

	public void SortTodayCharacterMissionList()
	{
		dailyMissionDataList.Sort(SortByProgress);
	}

	/// <summary>
	/// Orders missions by descending score. Owned-character missions get +10 and others get -10, so
	/// every owned mission sorts ahead of unowned ones while progress stays below 20. For example,
	/// owned at 0.5 scores 10.5 and unowned at 1.0 scores -9.0, so the owned one comes first.
	/// </summary>
	int SortByProgress(RawDailyMissionData a, RawDailyMissionData b)
	{
		float aProgress = 0;
		float bProgress = 0;

		aProgress = Progress(a.index);
		bProgress = Progress(b.index);

		// 20140805 보유한 캐릭터의 미션을 우선 정렬. voicetype과 지정된 char의 미션이 나올수 이씅ㅁ. 
		if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(a.characterIndex))
		{
			aProgress += 10.0f;
		}
		else
		{
			aProgress -= 10.0f;
		}

		if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(b.characterIndex))
		{
			bProgress += 10.0f;
		}
		else
		{
			bProgress -= 10.0f;
		}

		if (aProgress > bProgress)
		{
			return -1;
		}
		else if (aProgress < bProgress)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Ratio of the counter to the CSV target. For example, value 3 with objValue 5 gives 0.6. It
	/// returns 0 when either the counter or the CSV row is missing, and it is not clamped, so it
	/// can exceed 1.
	/// </summary>
	public float Progress(int index)
	{
		if (dailyMissionStatusDataDict.ContainsKey(index) == false)
		{
			return 0;
		}

		if (totalDailyMissionDataDict.ContainsKey(index) == false)
		{
			return 0;
		}

		return (float)dailyMissionStatusDataDict[index].value / totalDailyMissionDataDict[index].objValue;
	}

	public DailyMissionStatusData GetDailyMissionStatusData(int index)
	{
		if (dailyMissionStatusDataDict.ContainsKey(index))
		{
			return dailyMissionStatusDataDict[index];
		}
		else
		{
			// A missing entry is created with value 0 and added to the dictionary only, not to
			// dailyMissionStatusDataList, so it is not part of what gets saved until the list is
			// rebuilt.
			Debug.LogWarning("dailyMissionStatusDataDict contains no key!!!   " + index);
			DailyMissionStatusData statusData = new DailyMissionStatusData();
			statusData.index = index;
			statusData.value = 0;
			dailyMissionStatusDataDict.Add(index, statusData);
			return statusData;
		}
	}

	public bool IsPhaseValid()
	{
		// The phase counts as current while the local clock is before the next midnight that
		// ResetLimitTime computed.
		if (DateTime.Now.Ticks < limitPhaseTick)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The order matters here. The phase is advanced first, then the new deadline is set, the
	/// missions for the new phase are grouped, zeroed counters are built from them, the timer is
	/// restarted against the new deadline, and the state is saved.
	/// </summary>
	public void CreateNewDailyMissionDataWithNewPhase()
	{
		IncreasePhase();
		ResetLimitTime();
		CreateDailyMissionDataFromTodayPhase();
		CreateDailyMissionStatusData(dailyMissionDataList);
		StartTimerCoroutine();

		if (Utility.IS_CANVAS_VERSION)
		{
			UpdateDailyMissionStatusDataToParse();
		}
		else
		{
			UpdateDailyMissionStatusDataToLocalStorage();
		}
	}

	public void IncreasePhase()
	{
		todayPhase++;
		// Wraps around after the last phase; with maxPhase 3, phase 3 becomes 4 and then resets to
		// 0.
		if (todayPhase > maxPhase)
		{
			todayPhase = 0;
		}
	}

	public void ResetLimitTime()
	{
		tickGap = ServerTimeManager.Instance.TimeGapFromServer(); ;
		// Integer division followed by multiplication truncates toward zero to a multiple of
		// 100,000,000 ticks. For example, 1,234,567,890 becomes 1,200,000,000.
		tickGap = tickGap / 100000000;
		tickGap = tickGap * 100000000;
		// DateTime cannot take negative ticks, so the display value is built from the magnitude of
		// the gap.
		if (tickGap < 0)
		{            
			gapDateTime = new DateTime(-tickGap);
		}
		else
		{            
			gapDateTime = new DateTime(tickGap);
		}
		tickGapTimeStr = gapDateTime.ToString();

		DateTime now = DateTime.Now;
		// Adding one day and then subtracting the time of day gives the next local midnight. For
		// example, 14:30 on the 5th becomes 00:00 on the 6th.
		now = now.AddDays(1);
		now = now.Add(-now.TimeOfDay);

		limitPhaseTime = now;
		limitPhaseTick = limitPhaseTime.Ticks;
		limitPhaseTimeStr = limitPhaseTime.ToString();
	}

	void CreateDailyMissionStatusDictFromList()
	{
		dailyMissionStatusDataDict.Clear();

		// When no mission is active today, the dictionary is left empty even if saved counters
		// exist.
		if (dailyMissionDataList.Count > 0)
		{
			for (int i = 0; i < dailyMissionStatusDataList.Count; i++)
			{
				DailyMissionStatusData data = dailyMissionStatusDataList[i];
				dailyMissionStatusDataDict[data.index] = data;
			}
		}
	}

	void CreateDailyMissionStatusDataFromNetworkData(Dictionary<string, object> dailyMissionLog)
	{
		dailyMissionStatusDataList = Json.Deserialize<List<DailyMissionStatusData>>(Convert.ToString(dailyMissionLog["status"]));
		CreateDailyMissionStatusDictFromList();
		if (dailyMissionLog.ContainsKey("reward"))
		{
			// The "as string" cast yields null for a non-string value. In that case, or when the
			// value is empty, the previous rewardList is kept.
			string data = dailyMissionLog["reward"] as string;
			// enough nil checkup
			if (!String.IsNullOrEmpty(data))
			{
				rewardList = Json.Deserialize<List<int>>(Convert.ToString(dailyMissionLog["reward"]));
			}
		}
	}

	void CreateDailyMissionStatusDataFromLocalStorage(Dictionary<string, string> dailyMissionLog)
	{
		string status = dailyMissionLog["status"];
		// Status was stored URL-escaped by UpdateDailyMissionStatusDataToLocalStorage, so it has
		// to be unescaped before the JSON can be parsed.
		string unescapedStatus = WWW.UnEscapeURL(status);
		dailyMissionStatusDataList = Json.Deserialize<List<DailyMissionStatusData>>(unescapedStatus);
		CreateDailyMissionStatusDictFromList();

		if (dailyMissionLog.ContainsKey("reward"))
		{
			string escapedReward = dailyMissionLog["reward"];
			string unescapedReward = WWW.UnEscapeURL(escapedReward);
			rewardList = Json.Deserialize<List<int>>(unescapedReward);
		}
		else
		{
			// A missing reward entry means nothing has been collected in this phase. The list is
			// made empty rather than null so that CollectDailyMissionToLocalStorage can add to it.
			rewardList = new System.Collections.Generic.List<int>();
		}
	}

	void CreateDailyMissionStatusData(List<RawDailyMissionData> dailyMissionDataList)
	{
		// Every mission in the given list starts again at 0, and the dictionary is then rebuilt
		// from this new list.
		dailyMissionStatusDataList.Clear();
		for (int i = 0; i < dailyMissionDataList.Count; i++)
		{
			RawDailyMissionData rawData = dailyMissionDataList[i];
			DailyMissionStatusData data = new DailyMissionStatusData();
			data.index = rawData.index;
			data.value = 0;

			dailyMissionStatusDataList.Add(data);
		}

		CreateDailyMissionStatusDictFromList();
	}

	public bool HasReward()
	{
		// 리워드 확인
		for (int i = 0; i < dailyMissionDataList.Count; i++)
		{
			RawDailyMissionData data = dailyMissionDataList[i];
			float progress = Progress(data.index);

			// A mission is claimable when it has reached its target and its index is not yet in
			// rewardList; a null rewardList counts as nothing collected.
			if (progress >= 1f)
			{
				if (rewardList == null || rewardList.Contains(data.index) == false)
				{
					return true;
				}
			}
		}

		return false;
	}

	public List<string> GetNotifyRewardTypeStringList()
	{
		List<string> strList = new List<string>();

		// 리워드 확인
		for (int i = 0; i < dailyMissionDataList.Count; i++)
		{
			RawDailyMissionData data = dailyMissionDataList[i];
			float progress = Progress(data.index);

			if (progress >= 1f)
			{
				if (rewardList == null || rewardList.Contains(data.index) == false)
				{
					// One entry is added per claimable mission, so two ready missions with the
					// same reward type give that type twice.
					strList.Add(data.RewardType.ToString());
				}
			}
		}

		return strList;
	}

	void AddStatusData(DailyMissionStatusData data)
	{
		if (dailyMissionStatusDataList.Contains(data) == false)
		{
			dailyMissionStatusDataList.Add(data);
			dailyMissionStatusDataDict[data.index] = data;
		}
	}

	public void SelectDailyMissionFromLocalStorage()
	{
		// The deadline and tickGap must be set first, because the revision time computed below
		// subtracts tickGap.
		ResetLimitTime();

		if (Utility.isValueStored(DAILY_MISSION_FILENAME))
		{
			Dictionary<string, string> dailyMissionLog = Utility.LoadDataFromJSON<Dictionary<string, string>>(DAILY_MISSION_FILENAME);

			this.todayPhase = Convert.ToInt32(dailyMissionLog["phase"]);
			double phaseUpdatedAt = Convert.ToDouble(dailyMissionLog["phaseUpdatedAt"]);
			// The stored phaseUpdatedAt is read as seconds; it is multiplied by 1000 for
			// FromMilliseconds and its tick count is used directly as the DateTime.
			TimeSpan span = System.TimeSpan.FromMilliseconds(phaseUpdatedAt * 1000);
			phaseUpdateServerTime = new DateTime(span.Ticks);
			phaseUpdateRevisionTime = new DateTime(phaseUpdateServerTime.Ticks - this.tickGap);

			serverTimeStr = phaseUpdateServerTime.ToString();
			revisionTimeStr = phaseUpdateRevisionTime.ToString();

			int todayDayOfYear = DateTime.Now.DayOfYear;
			int phaseUpdatedDayOfYear = phaseUpdateRevisionTime.DayOfYear;

			// while debugging, compare day
			if (phaseUpdatedDayOfYear != todayDayOfYear)
			{
				// phase reset. start new phase
				CreateNewDailyMissionDataWithNewPhase();
			}
			else
			{
				CreateDailyMissionDataFromTodayPhase();
				CreateDailyMissionStatusDataFromLocalStorage(dailyMissionLog);
			}

			StartTimerCoroutine();
		}
		else
		{
			Debug.Log("success selectDailyMisssion - create daily mission");

			// With no saved log, play starts at phase 0 with empty rewards and zeroed counters,
			// and that state is written out at once.
			todayPhase = 0;
			rewardList = new List<int>();
			dailyMissionStatusDataList = new List<DailyMissionStatusData>();

			phaseUpdateRevisionTime = DateTime.Now;
			phaseUpdateServerTime = DateTime.Now.AddTicks(tickGap);

			serverTimeStr = phaseUpdateServerTime.ToString();
			revisionTimeStr = phaseUpdateRevisionTime.ToString();

			CreateDailyMissionDataFromTodayPhase();
			CreateDailyMissionStatusData(dailyMissionDataList);
			UpdateDailyMissionStatusDataToLocalStorage();
			StartTimerCoroutine();
		}
	}

	public void UpdateDailyMissionStatusDataToLocalStorage()
	{
		Debug.Log("UpdateDailyMissionStatusDataToLocalStorage()");

		string statusDataJsonString = Json.Serialize(dailyMissionStatusDataList);
		Dictionary<string, string> dailyMissionLog = null;

		if (Utility.isValueStored(DAILY_MISSION_FILENAME))
		{
			dailyMissionLog = Utility.LoadDataFromJSON<Dictionary<string, string>>(DAILY_MISSION_FILENAME);

			// The stored phase, timestamp and rewards are kept as they are unless todayPhase has
			// moved on. A phase change drops the collected rewards and stamps the new phase with
			// the current server time.
			if (dailyMissionLog.ContainsKey("phase"))
			{
				int beforePhase = Convert.ToInt32(dailyMissionLog["phase"]);
				// next phase
				if (beforePhase != todayPhase)
				{
					if (dailyMissionLog.ContainsKey("reward"))
						dailyMissionLog.Remove("reward");

					dailyMissionLog["phase"] = todayPhase.ToString();
					double serverTime = ServerTimeManager.Instance.serverTime;
					dailyMissionLog["phaseUpdatedAt"] = serverTime.ToString();
				}
			}
		}
		else
		{
			dailyMissionLog = new Dictionary<string, string>();
			dailyMissionLog["phase"] = todayPhase.ToString();
			double serverTime = ServerTimeManager.Instance.serverTime;
			dailyMissionLog["phaseUpdatedAt"] = serverTime.ToString();
		}

		// The status JSON is URL-escaped before it goes into the string dictionary, and the loader
		// unescapes it again.
		string escapedStatusDataJsonString = WWW.EscapeURL(statusDataJsonString);
		dailyMissionLog["status"] = escapedStatusDataJsonString;

		Utility.SaveDataToJSON(DAILY_MISSION_FILENAME, dailyMissionLog);
		// Reloading from the dictionary just saved keeps the in-memory list, dictionary and
		// rewardList equal to what was written.
		CreateDailyMissionStatusDataFromLocalStorage(dailyMissionLog);
	}

	public void CollectDailyMissionToLocalStorage(int index)
	{
		// Nothing is recorded when no log has been saved yet.
		if (Utility.isValueStored(DAILY_MISSION_FILENAME) == false)
		{
			return;
		}

		Dictionary<string, string> dailyMissionLog = Utility.LoadDataFromJSON<Dictionary<string, string>>(DAILY_MISSION_FILENAME);

		// rewardList must already be set; the loaders ensure that for local storage. The index
		// must exist in the CSV table, because the indexer below throws otherwise.
		rewardList.Add(index);
		string rewardListJsonString = Json.Serialize(rewardList);
		string escapedRewardString = WWW.EscapeURL(rewardListJsonString);

		dailyMissionLog["reward"] = escapedRewardString;

		Utility.SaveDataToJSON(DAILY_MISSION_FILENAME, dailyMissionLog);
		CreateDailyMissionStatusDataFromLocalStorage(dailyMissionLog);

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("dailyMissionId", index);
		userInfo.Add("rawDailyMissionData", totalDailyMissionDataDict[index]);
		NotificationCenter.Instance.PostNotification(Message.DailyMissionManager_Reward_Complete, userInfo);
	}

	public void SelectDailyMissionFromServer()
	{
		NetworkHandler.Instance.selectDailyMisssion(delegate(NetworkResult t)
		{
			// The callback maps the response to 1 when a saved log exists, 0 when a new one must
			// be created, and anything else to a failure that only logs a warning.
			int result = NetworkHandlerCallback.onSelectDailyMission(t);

			ResetLimitTime();

			if (result == 1)
			{
				var dailyMissionLog = t.data["dailyMissionLog"] as Dictionary<string, System.Object>;
				todayPhase = Convert.ToInt32(dailyMissionLog["phase"]);

				long phaseUpdatedAt = Convert.ToInt64(dailyMissionLog["phaseUpdatedAt"]);
				// The server sends phaseUpdatedAt in milliseconds; it is divided by 1000 before
				// FromUnixTime.
				phaseUpdatedAt /= 1000;
				phaseUpdateServerTime = ServerTimeManager.FromUnixTime(phaseUpdatedAt);
				phaseUpdateRevisionTime = new DateTime(phaseUpdateServerTime.Ticks - this.tickGap);

				serverTimeStr = phaseUpdateServerTime.ToString();
				revisionTimeStr = phaseUpdateRevisionTime.ToString();

				int todayDayOfYear = DateTime.Now.DayOfYear;
				int phaseUpdatedDayOfYear = phaseUpdateRevisionTime.DayOfYear;

				// while debugging, compare day
				if (phaseUpdatedDayOfYear != todayDayOfYear)
				{
					// phase reset. start new phase
					CreateNewDailyMissionDataWithNewPhase();
				}
				else
				{
					CreateDailyMissionDataFromTodayPhase();
					CreateDailyMissionStatusDataFromNetworkData(dailyMissionLog);
				}

				StartTimerCoroutine();
			}
			else if (result == 0)
			{
				Debug.Log("success selectDailyMisssion - create daily mission");

				todayPhase = 0;
				rewardList = new List<int>();
				dailyMissionStatusDataList = new List<DailyMissionStatusData>();

				phaseUpdateRevisionTime = DateTime.Now;
				phaseUpdateServerTime = DateTime.Now.AddTicks(tickGap);

				serverTimeStr = phaseUpdateServerTime.ToString();
				revisionTimeStr = phaseUpdateRevisionTime.ToString();

				CreateDailyMissionDataFromTodayPhase();
				CreateDailyMissionStatusData(dailyMissionDataList);
				// Even on the server path, a newly created phase is saved through local storage.
				UpdateDailyMissionStatusDataToLocalStorage();
				StartTimerCoroutine();
			}
			else
			{
				Debug.LogWarning("fail true selectDailyMisssion");
			}

		});
	}

	// 일정시간 후에 updateDailyMissionStatusDataToParse
	public void UpdateDailyMissionStatusDataToParseDealy()
	{
		// Stopping and restarting the named coroutine means several changes within one second lead
		// to a single save, one second after the last change.
		string methodName = ((Func<IEnumerator>)UpdateDailyMissionStatusDataDelayCoroutine).Method.Name;

		StopCoroutine(methodName);
		StartCoroutine(methodName);
	}

	public void UpdateDailyMissionStatusDataToParse()
	{
		Debug.Log("UpdateDailyMissionToParse()");
		// status만 업데이트 해주면 될 것이다.

		string statusDataJsonString = Json.Serialize(dailyMissionStatusDataList);

		// The server receives the phase and the serialized counters, and the returned log replaces
		// the local status and rewards.
		NetworkHandler.Instance.updateDailyMission(todayPhase, statusDataJsonString, delegate(NetworkResult t)
		{
			bool result = NetworkHandlerCallback.onUpdateDailyMission(t);
			if (result)
			{
				var dailyMissionLog = t.data["dailyMissionLog"] as Dictionary<string, System.Object>;
				CreateDailyMissionStatusDataFromNetworkData(dailyMissionLog);
			}
			else
			{
				Debug.LogWarning("fail updateDailyMisssion");
			}

		});
	}

	public void CollectDailyMissionToParse(int index)
	{
		// The reward is recorded by the server first. The local state is rebuilt from the returned
		// log, and only then is Reward_Complete posted.
		NetworkHandler.Instance.collectDailyMission(
			todayPhase,
			index,
			delegate(NetworkResult t)
		{
			bool result = NetworkHandlerCallback.onCollectDailyMission(t);
			if (result)
			{
				Debug.Log("success collectDailyMisssion");

				var dailyMissionLog = t.data["dailyMissionLog"] as Dictionary<string, System.Object>;
				CreateDailyMissionStatusDataFromNetworkData(dailyMissionLog);

				Dictionary<string, object> userInfo = new Dictionary<string, object>();
				userInfo.Add("dailyMissionId", index);
				userInfo.Add("rawDailyMissionData", totalDailyMissionDataDict[index]);
				NotificationCenter.Instance.PostNotification(Message.DailyMissionManager_Reward_Complete, userInfo);
			}
			else
			{
				Debug.LogWarning("fail collectDailyMisssion");
			}
		}
		);
	}

	// CoRoutine
	IEnumerator UpdateDailyMissionStatusDataDelayCoroutine()
	{
		yield return new WaitForSeconds(1);

		if (Utility.IS_CANVAS_VERSION)
		{
			UpdateDailyMissionStatusDataToParse();
		}
		else
		{
			UpdateDailyMissionStatusDataToLocalStorage();
		}
	}

	// CoRoutine
	IEnumerator TimerCoroutine()
	{
		// Remaining time is turned into seconds once and then decreased by frame time, instead of
		// reading the clock every frame.
		remainTick = limitPhaseTick - DateTime.Now.Ticks;
		remainTickDouble = remainTick / (double)TimeSpan.TicksPerSecond;

		while (true)
		{
			remainTickDouble -= UnityEngine.Time.deltaTime;
			// The remaining seconds are converted to ticks before the cast, so fractions of a
			// second are kept. For example, 12.7 s becomes 127,000,000 ticks.
			remainTick = (long)(remainTickDouble * TimeSpan.TicksPerSecond);

			if (remainTick > 0)
			{
				DateTime remain = new DateTime(remainTick);
				// TimeOfDay drops whole days, so 3 hours 5 minutes left shows as 03:05:00 followed
				// by the fraction.
				reaminTimeStr = remain.TimeOfDay.ToString();
			}
			else
			{
				// Once the countdown reaches zero the next phase starts and listeners are told the
				// timer ended. This run then stops, and the new phase starts its own timer.
				CreateNewDailyMissionDataWithNewPhase();
				NotificationCenter.Instance.PostNotification(Message.DailyMissionManager_Timer_End);
				yield break;
			}

			yield return null;
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////
	// Event Observer
	void On_AimingManager_Player_Explosion_Start(Notification notification)
	{
		ExplosionActor actor = notification.userInfo["explosionActor"] as ExplosionActor;
		ExplosiveBlock explosiveBlock = actor.explosiveBlock;

		// Counts one use of a bomb, matched by the exploding block's name. This event does not
		// schedule a save.
		CheckTodayMission("use_bomb", explosiveBlock.name, string.Empty, string.Empty, 1);
	}

	void On_Block_Damaged(Notification notification)
	{
		Block block = notification.userInfo["block"] as Block;

		// Only blocks whose HP has reached 0 count as collected. Normal and carpet blocks are
		// matched by type and all others by object name, with the color as the second key.
		if (block.HP <= 0)
		{
			string typeStr = string.Empty;
			if (block is NormalBlock)
			{
				typeStr = "NormalBlock";
			}
			else if (block is CarpetBlock)
			{
				typeStr = "CarpetBlock";
			}
			else
			{
				typeStr = block.name;
			}

			CheckTodayMission("collect_block", typeStr, block.Color.ToString(), string.Empty, 1);
		}
	}

	void On_CharacterActor_Created(Notification notification)
	{
		// The event payload is not read; the character comes from CharacterManager's last played
		// index.
		int characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
		CheckTodayMission("use_character", characterIndex.ToString(), string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_CharacterActor_Skill_Ready(Notification notification)
	{
		int characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
		CheckTodayMission("use_skill", characterIndex.ToString(), string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_ItemManager_Item_Use_Finish(Notification notification)
	{
		EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
		string itemTypeStr = string.Empty;

		// Only these five in-game item types count toward use_item missions, but a delayed save is
		// scheduled after any item use.
		if (itemType == EItemUID.InGame_AddBlockCount)
		{
			itemTypeStr = itemType.ToString();
			CheckTodayMission("use_item", itemTypeStr, string.Empty, string.Empty, 1);
		}
		else if (itemType == EItemUID.InGame_Cross_Combo)
		{
			itemTypeStr = itemType.ToString();
			CheckTodayMission("use_item", itemTypeStr, string.Empty, string.Empty, 1);
		}
		else if (itemType == EItemUID.InGame_RemoveOneBlock)
		{
			itemTypeStr = itemType.ToString();
			CheckTodayMission("use_item", itemTypeStr, string.Empty, string.Empty, 1);
		}
		else if (itemType == EItemUID.InGame_RemoveOneColor)
		{
			itemTypeStr = itemType.ToString();
			CheckTodayMission("use_item", itemTypeStr, string.Empty, string.Empty, 1);
		}
		else if (itemType == EItemUID.InGame_Shuffle)
		{
			itemTypeStr = itemType.ToString();
			CheckTodayMission("use_item", itemTypeStr, string.Empty, string.Empty, 1);
		}

		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_InviteFriendPopup_SendInvite(Notification notification)
	{
		int count = (int)notification.userInfo["count"];
		// The invite count is passed as the object key, so a mission can require a specific number
		// of invites sent at once.
		if (count > 0)
		{
			CheckTodayMission("invite_friend", count.ToString(), string.Empty, string.Empty, 1);
			UpdateDailyMissionStatusDataToParseDealy();
		}
	}

	void On_OutGamePopup_Init(Notification notification)
	{
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_RoulettePanel_Roulette_Start(Notification notification)
	{
		Debug.Log("On_RoulettePanel_Roulette_Start");
		CheckTodayMission("use_roulette", string.Empty, string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_MissionManager_Complete_Mission(Notification notification)
	{
		MissionData missionData = notification.userInfo["missionData"] as MissionData;

		// Only a fully completed mission counts, and the mode is taken from the current map's
		// missionType.
		if (missionData.progress >= 1f)
		{
			string missionTypeStr = SceneSingleton<GameManager>.Instance.rawMapData.missionType;

			CheckTodayMission("clear_mode", missionTypeStr, string.Empty, string.Empty, 1);
			UpdateDailyMissionStatusDataToParseDealy();
		}
	}

	void On_MissionManager_Complete_Enemy(Notification notification)
	{
		Enemy enemy = (Enemy)notification.userInfo["enemy"];
		CheckTodayMission("clear_mode", "boss", string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_MissionManager_Complete_MissionMatch(Notification notification)
	{
		CheckTodayMission("clear_mode", "match", string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_ResultPopup_CollectStar(Notification notification)
	{
		int star = (int)notification.userInfo["star"];
		// Any result with at least one star counts once, whatever the number of stars.
		if (star > 0)
		{
			CheckTodayMission("collect_star", "match", string.Empty, string.Empty, 1);
		}

		UpdateDailyMissionStatusDataToParseDealy();
	}

	void On_StageRankItemCell_SendHeart(Notification notification)
	{
		// Each heart sent counts once, using the same "match" key as the star mission.
		CheckTodayMission("send_life", "match", string.Empty, string.Empty, 1);
		UpdateDailyMissionStatusDataToParseDealy();
	}
}

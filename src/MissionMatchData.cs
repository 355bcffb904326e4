/*
 * Pairs a mission match map string with a list of per-mission match requirements that are searched
 * by mission index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionMatchData
{
	public string missionMatchMap;
	public List<MissionMatchTypeData> missionMatchTypeList; 

	public MissionMatchData()
	{
		this.missionMatchMap = string.Empty;
		this.missionMatchTypeList = new List<MissionMatchTypeData>();;
	}

	public MissionMatchTypeData GetMissionMatchTypeData(int missionIndex)
	{
		// Linear search that returns the first entry whose index matches, or null if none does.
		for (int i = 0, j = this.missionMatchTypeList.Count; i < j; ++i)
		{
			if (this.missionMatchTypeList[i].index == missionIndex)
			{
				return this.missionMatchTypeList[i];
			}
		}
		return null;
	}
}

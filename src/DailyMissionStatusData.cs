/*
 * Serializable pair of a daily mission index and its current value.
 */
using UnityEngine;

[System.Serializable]
public class DailyMissionStatusData {
	public int index;
	public int value;

	public DailyMissionStatusData()
	{
	}
}

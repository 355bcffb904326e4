/*
 * A single mission objective: what to collect, how many are needed and how many have been
 * collected so far.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionObjectData
{
	public string uid;
	public string type;
	public List<BlockData> collectBlockList;
	public int color;
	public int maxCount;
	public int currentCount;

	public MissionObjectData()
	{
		this.uid = string.Empty;
		this.type = string.Empty;
		this.color = -1;
		this.maxCount = 0;
		this.currentCount = 0;
	}

	public string UID
	{
		get
		{
			// When uid is unset this falls back to type or type_colour; unlike MissionData.SetUID
			// it applies no type exemptions.
			if (string.IsNullOrEmpty(this.uid))
			{
				if (this.color == -1)
				{
					return this.type;
				}
				return string.Format("{0}_{1}", this.type, this.color);
			}
			return this.uid;
		}
	}

	public bool HasColor
	{
		get
		{
			if (this.color > -1)
			{
				return true;
			}
			return false;
		}
	}

	public float Progress
	{
		get
		{
			// A zero or negative maxCount gives 0; otherwise the ratio is clamped to 1, so 3 of 5
			// is 0.6 and 7 of 5 is 1.
			if (this.maxCount <= 0)
			{
				return 0;
			}
			float progress = (float)this.currentCount / (float)this.maxCount;
			if (progress >= 1)
			{
				progress = 1;
			}
			return progress;
		}
	}

}

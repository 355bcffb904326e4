/*
 * JSON catalogue entry for a mission uid, holding its sprite name, colour and the blocks that
 * count toward it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionSourceData
{
	public string uid;
	public string spriteName;
	public int color;
	public List<BlockData> collectBlockList;
	
	public MissionSourceData()
	{
	}
}

/*
 * Per-cell tile settings: coordinates, an effect name, lists of default and collect block names,
 * and a swamp block set. The constructor leaves no field null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RawTileSettingData
{
	public Vector2 coords;
	public string effect;
	public List<string> defaultBlockList;
	public List<string> collectBlockList;
	public string swampBlockSet;

	public RawTileSettingData()
	{
		coords = Vector2.zero;
		effect = string.Empty;
		defaultBlockList = new List<string>();
		collectBlockList = new List<string>();
		swampBlockSet = string.Empty;
	}
}

using System;
using UnityEngine;

[System.Serializable]
public class RawStarStageData
{
	public int index;          	// unique index
	public int chapter;        	// star chapter
	public string map1;        	// map name
	public string map2;
	public string map3;

	public string rewardType;  	// "gold", "beforeGameItem3",...
	public int rewardValue;    	// 100, 200, ...

	public int reqValue1;      	// req value to clear stage
	public int reqValue2;
	public int reqValue3;

	public int exMove1;        	// extra move number
	public int exMove2;
	public int exMove3;

	/// <summary>
	/// A new array each call with a fixed order: map1, map2, map3.
	/// </summary>
	public string[] MapDataNames{ get{ return new string[]{ map1, map2, map3 }; } }
	public int[] RequireValues{ get{ return new int[]{ reqValue1, reqValue2, reqValue3 }; } }
	/// <summary>
	/// Index i pairs with MapDataNames[i] and RequireValues[i].
	/// </summary>
	public int[] ExtraMoves{ get{ return new int[]{ exMove1, exMove2, exMove3 }; } }
}

/*
 * Tracks a stage's mission objectives and maps blocks to the objectives they count toward. A
 * static catalogue of MissionSourceData is loaded lazily from the Json/MissionSourceData resource
 * and indexed by uid and by block key. Add registers a MissionObjectData by uid and, through its
 * source entry's collectBlockList, under each block key. During play a block's name-and-colour key
 * finds the objectives it affects, and the progress properties aggregate over all registered
 * objectives.
 */
using UnityEngine;
using System.Collections.Generic;
using RenlavioJSON;

[System.Serializable]
public class MissionData
{
	public static List<MissionSourceData> missionSourceDataList;
	public static Dictionary<string, List<MissionSourceData>> missionSourceDataListDictByBlockKey;
	// missionSourceData 캐싱용.
	public static Dictionary<string, MissionSourceData> missionSourceDataDict = null;

	public float progress;
	/// <summary>
	/// missionDict holds one objective per uid; missionDictByBlockKey lists, for each block key,
	/// the objectives that collecting that block advances.
	/// </summary>
	public Dictionary<string, MissionObjectData> missionDict = new Dictionary<string, MissionObjectData>();
	public Dictionary<string, List<MissionObjectData>> missionDictByBlockKey = new Dictionary<string, List<MissionObjectData>>();

	/// <summary>
	/// Receives every objective passed to Add, including ones that replace an existing uid in
	/// missionDict.
	/// </summary>
	public List<MissionObjectData> debugList = new List<MissionObjectData>();

	public MissionData()
	{

	}

	public float Progress
	{
		get
		{
			// Takes the mean of the per-objective Progress values, each already clamped to 1, so
			// 0.5 and 1 give 0.75. With no objectives it computes 0f/0f, which is NaN. The result
			// is also cached in progress.
			float total = 0;
			foreach (MissionObjectData missionObjectData in missionDict.Values)
			{
				total += missionObjectData.Progress;
			}
			progress = total / missionDict.Count;
			return progress;
		}
	}

	public float StarRateProgress
	{
		get
		{
			// Ratio of the summed counts rather than of per-objective ratios, and not clamped: 3
			// of 4 plus 6 of 4 gives 9/8 = 1.125.
			float returnProgress = (float)TotalCurrentCount / (float)TotalMaxCount;
			return returnProgress;
		}
	}

	/// <summary>
	/// Gets the total max count.
	/// 
	/// 최고 수집 개수의 총합
	/// </summary>
	/// <value>The total max count.</value>
	public int TotalMaxCount
	{
		get
		{
			int total = 0;
			foreach (MissionObjectData missionObjectData in missionDict.Values)
			{
				total += missionObjectData.maxCount;
			}
			return total;
		}
	}

	/// <summary>
	/// Gets the total current count.
	/// 
	/// 현재 수집된 개수의 총합
	/// </summary>
	/// <value>The total current count.</value>
	public int TotalCurrentCount
	{
		get
		{
			int total = 0;
			foreach (MissionObjectData missionObjectData in missionDict.Values)
			{
				total += missionObjectData.currentCount;
			}
			return total;
		}
	}

	public MissionObjectData this[string uid]
	{
		get
		{
			return missionDict[uid];
		}
		set
		{
			missionDict[uid] = value;
		}
	}

	static Dictionary<string, string> spriteNameDict;
	public static string GetMissionSpriteName(string uid)
	{	
		InitMissionSourceData();
		if (missionSourceDataDict.ContainsKey(uid))
		{
			return missionSourceDataDict[uid].spriteName;
		}
		return null;
	}

	public static string SetUID(MissionObjectData missionObjectData)
	{
		// A colourless objective uses its type as uid, and the listed types use the bare type even
		// when they have a colour. Any other type gets type_colour, so type "t" with colour 3
		// becomes "t_3". The result is written into uid and the method returns null.
		if (missionObjectData.color == -1)
		{
			missionObjectData.uid = missionObjectData.type;
		}
		else if (missionObjectData.type.Equals("score") ||
		         missionObjectData.type.Equals("mirror") ||
		         missionObjectData.type.Equals("rock") ||
		         missionObjectData.type.Equals("dwarf") ||
		         missionObjectData.type.Equals("balloon") ||
		         missionObjectData.type.Equals("monster") ||
		         missionObjectData.type.Equals("barrel") ||
		         missionObjectData.type.Equals("egg"))
		{
			missionObjectData.uid = missionObjectData.type;
		}
		else
		{
			missionObjectData.uid = missionObjectData.type + "_" + missionObjectData.color;
		}
		return null;
	}

	public static MissionSourceData GetMissionSourceData(string uid)
	{
		InitMissionSourceData();
		if (missionSourceDataDict != null && missionSourceDataDict.ContainsKey(uid))
		{
			return missionSourceDataDict[uid];
		}
		return null;
	}

	public static List<MissionSourceData> GetMissionSourceDataList()
	{
		InitMissionSourceData();
		return missionSourceDataList;
	}

	public static List<MissionSourceData> GetMissionSourceDataList(Block block)
	{
		string blockKey = GetBlockKey(block);
		// This overload does not call InitMissionSourceData itself, so the block-key table must
		// already have been built by another static lookup or by Add.
		if (missionSourceDataListDictByBlockKey.ContainsKey(blockKey))
		{
			return missionSourceDataListDictByBlockKey[blockKey];
		}
		return null;
	}

	private static void InitMissionSourceData()
	{
		// Runs once, because missionSourceDataDict doubles as the loaded flag. Dictionary.Add
		// throws on a duplicate uid in the resource, and a source whose collectBlockList has
		// several blocks is listed under each of their keys.
		if (missionSourceDataDict == null)
		{

			string json = Resources.Load<TextAsset>( "Json/MissionSourceData" ).text ;
			missionSourceDataList = RenlavioJSON.Json.Deserialize<List<MissionSourceData>>(json);
			missionSourceDataDict = new Dictionary<string, MissionSourceData>();
			missionSourceDataListDictByBlockKey = new Dictionary<string, List<MissionSourceData>>();
			for (int i = 0; i < missionSourceDataList.Count; i++)
			{
				MissionSourceData data = missionSourceDataList[i];
				missionSourceDataDict.Add(data.uid, data);
				for (int j = 0; j < data.collectBlockList.Count; j++)
				{
					BlockData blockData = data.collectBlockList[j];
					string blockKey = GetBlockKey(blockData);
					if (missionSourceDataListDictByBlockKey.ContainsKey(blockKey) == false)
					{
						List<MissionSourceData> sourceDataList = new List<MissionSourceData>();
						sourceDataList.Add(data);
						missionSourceDataListDictByBlockKey.Add(blockKey, sourceDataList);
					}
					else
					{
						List<MissionSourceData> sourceDataList = missionSourceDataListDictByBlockKey[blockKey];
						sourceDataList.Add(data);		
					}
				}
			}
		}
	}

	public void Add(MissionObjectData missionObjectData)
	{

		if (missionObjectData.uid.Equals(string.Empty))
		{
			SetUID( missionObjectData );
		}
		// Uses indexer assignment, so a second objective with the same uid replaces the first in
		// missionDict.
		this.missionDict[missionObjectData.uid] = missionObjectData;
		this.debugList.Add(missionObjectData);
		// The catalogue must be loaded before the lookup below; an objective whose uid has no
		// source entry stays in missionDict but can never be reached by block key.
		InitMissionSourceData();
		// 미션 타입별 종류 추가.
		if (missionSourceDataDict.ContainsKey(missionObjectData.uid))
		{
			MissionSourceData sourceData = missionSourceDataDict[missionObjectData.uid];
			for (int i = 0; i < sourceData.collectBlockList.Count; i++)
			{
				BlockData blockData = sourceData.collectBlockList[i];
				string blockKey = GetBlockKey(blockData);
				if (missionDictByBlockKey.ContainsKey(blockKey) == false)
				{
					List<MissionObjectData> objectDataList = new List<MissionObjectData>();
					objectDataList.Add(missionObjectData);
					missionDictByBlockKey.Add(blockKey, objectDataList);
				}
				else
				{
					List<MissionObjectData> objectDataList = missionDictByBlockKey[blockKey];
					if (objectDataList.Contains(missionObjectData) == false)
					{
						objectDataList.Add(missionObjectData);						
					}
				}
			}
		}
	}

	public bool ContainsKey(string uid)
	{
		return missionDict.ContainsKey(uid);
	}
	
	public static string GetBlockKey(BlockData blockData)
	{
		// Both overloads must produce the same "{block}_{color}" text, because keys built from
		// BlockData at load time are looked up with keys built from live Block objects; block
		// "rock" with colour 2 gives "rock_2".
		return string.Format("{0}_{1}", blockData.block, blockData.color);
	}

	public static string GetBlockKey(Block block)
	{
		return string.Format("{0}_{1}", block.name, block.Color);
	}

	/// <summary>변경된 block이 MissionBlock인가?.</summary>
	/// <returns><c>true</c>, if the block is a mission block, <c>false</c> otherwise.</returns>
	/// <param name="block">Block.</param>
	public bool HasMission(Block block)
	{
		string blockKey = GetBlockKey(block);
		return missionDictByBlockKey.ContainsKey(blockKey);
	}
	/// <summary>MissionBlock의 데이터를 반환.</summary>
	public List<MissionObjectData> GetMissionObjectDataList(Block block)
	{
		string blockKey = GetBlockKey(block);
		if (missionDictByBlockKey.ContainsKey(blockKey))
		{
			return missionDictByBlockKey[blockKey];
		}
		return null;
	}
	/// <summary>
	/// Block이 MissionBlock이고 수집되지 않은 상태
	/// </summary>
	/// <returns><c>true</c>, if the block is a mission block not yet complete, <c>false</c> otherwise.</returns>
	/// <param name="block">Block.</param>
	public bool IsMissionBlockAndNotComplete(Block block)
	{
		List<MissionObjectData> missionObjectDataList = GetMissionObjectDataList(block);
		if (missionObjectDataList != null)
		{
			for (int i = 0; i < missionObjectDataList.Count; ++i)
			{
				MissionObjectData missionObjectData = missionObjectDataList[i];
				// Returns true as soon as any objective for this block key is below full progress;
				// returns false when the block has no mission or all of its missions are complete.
				if (missionObjectData.Progress < 1)
				{
					return true;
				}
			}
		}
		return false;
	}
}

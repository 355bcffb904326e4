using UnityEngine;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class MapData  
{
	[SerializeField] private int index;	
	[SerializeField] private int chapter;
	[SerializeField] private int level;
	[SerializeField] private int hardLevel;
	[SerializeField] private int stageType; 
	[SerializeField] private string mapName;
	[SerializeField] private int starScore1;
	[SerializeField] private int starScore2;
	[SerializeField] private int starScore3;

	private List<int> starScoreRateList;
	private int[] starScoreRates;

	private bool mIsLocked;

	/// <summary>
	/// 스테이지에 첫 도전시 활성화될 아이템 목록
	/// </summary>
	public List<EItemUID> itemBeforeGameList = new List<EItemUID>();

	public EItemUID recommandItem;
	
	/// <summary>
	///  인게임에서 활성화될 아이템 목록
	/// </summary>
	public List<EItemUID> itemInGameList = new List<EItemUID>();	

	/// <summary>
	/// index -1 marks a default map; GetUnlocked compares it against the reached stage number, so
	/// such a map counts as unlocked whenever that number is -1 or higher.
	/// </summary>
	public MapData() 
	{
		index = -1;
		chapter = 0;
		level = 0;
		mapName = "RawMapData";
		hardLevel = 0;
		starScoreRateList = null;
	}
	
	/// <summary>
	/// _count is not used; fields are set only by LoadFromXml.
	/// </summary>
	public MapData (XmlNode _n, int _count) 
	{
		LoadFromXml (_n);
	}


	void LoadFromXml (XmlNode _n)
	{
	}
	
	/// <summary> Data Key Index (GlobalID?) </summary>
	public int Index				{ get { return index; } 		}
	/// <summary> 챕터번호 : 챕터번호에 따른 배경 이미지 선택에 사용됨 </summary>
	public int Chapter				{ get { return chapter; }		}
	/// <summary> 레벨 : 챕터 내의 스테이지 번호 </summary>
	public int Level				{ get { return level; } 		}
	/// <summary> 스테이지 종류 : 일반/보스/보상 </summary>
	public EStageType StageType		{ get { return (EStageType)stageType; }	}
	
	/// <summary> RawMap에서 읽기 위한 파일명/// </summary>
	public string RawMapDataFileName{ 	get { return mapName; } 		}

	/// <summary> 어려움 </summary>
	public int HardLevel			{		get { return hardLevel; }	}
	
	public bool IsUnlocked {
		get {
			return GetUnlocked ();
		}
	}
	/// <summary>
	/// 라이프 감소량.
	/// </summary>
	/// <value>The life consumption.</value>
	public int LifeConsumption
	{
		get
		{
			return 1;
		}
	}
	
	/// <summary>
	/// Thresholds are checked from highest to lowest and assume starScore1 &lt;= starScore2 &lt;=
	/// starScore3; with 100/200/300, a rate of 250 gives 2 stars and 50 gives 0.
	/// </summary>
	public int GetStarCount(int _rate)
	{	
		// Zero or negative rates give no stars even if a threshold is zero.
		if( _rate <= 0 ) return 0;
		if (_rate >= starScore3) return 3;
		else if (_rate >= starScore2) return 2;
		else if (_rate >= starScore1) return 1;
		else return 0;
	}
	
	bool GetUnlocked ()
	{
		// A stage is open when its index is at or below the furthest reached stage, so unlocking
		// depends on index order.
		if (this.index <= UserDataManager.Instance.MaxReachedStageNumber) 
		{
			return true;
		}
		return false;
	}
	
	public List<int> GetStarScoreRateList()
	{
		// A new list is built on every call, so callers can change the result without touching the
		// thresholds.
		starScoreRateList = new List<int> ();

		starScoreRateList.Add (starScore1);
		starScoreRateList.Add (starScore2);
		starScoreRateList.Add (starScore3);

		return starScoreRateList;
	}
}

using System;
using UnityEngine;

/// <summary>
/// Character entry built from raw data; its collection type and value tell how it is obtained.
/// </summary>
public class CharacterData
{
    public enum ECharacterCollectionType
    {
        Hidden = -1, // 숨김 캐릭터 
        Default = 0, // 기본 지급 캐릭터 - 게임 시작 후 0stage 에서 획득
        StageReward = 1, // 스테이지 클리어 후 획득 캐릭터
        Gacha = 2, // 가챠 획득 캐릭터
        Buy = 3, // 젬으로 구매하는 캐릭터
        TokenBuy = 4, // 토큰으로 구매하는 캐릭터
        Achievement = 5, // 업적으로 획득하는 캐릭터
        DailyBonus = 6, // 데일리 보상으로 획득
	}

    [SerializeField]
    private int index;
    [SerializeField]
    private string rawCharacterDataFileName;

    private ECharacterCollectionType collectionType;
    private int collectionValue; // index of Stage, Achivement

	private bool mIsLocked;

	// from rawdata  
	private RawCharacterData rawCharacterData;

    /// <summary>
    /// The default constructor only sets a file name; index and collection fields stay at defaults.
    /// </summary>
    public CharacterData()
    {
        this.rawCharacterDataFileName = "TempCharacterData";
    }
    public CharacterData(RawCharacterData rawCharacterData)
    {
        this.rawCharacterData = rawCharacterData;
        this.index = rawCharacterData.index;
        this.collectionType = rawCharacterData.CollectionType;
        this.collectionValue = rawCharacterData.collectionValue;
    }

    public RawCharacterData RawCharacterData
    {
        get
        {
            return this.rawCharacterData;
        }
    }

	/// <summary>
	/// This always returns false whatever mIsLocked holds.
	/// </summary>
	public bool IsUnlocked {
		get {
			return false;
		}
	}
	

    public int Index
    {
        get
        {
            return this.index;
        }
    }

    public string RawCharacterDataFileName
    {
        get
        {
            return this.rawCharacterDataFileName;
        }
    }

    public ECharacterCollectionType CollectionType
    {
        get
        {
            return this.collectionType;
        }
    }

    public int CollectionValue
    {
        get
        {
            return this.collectionValue;
        }
    }
}

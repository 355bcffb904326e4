/*
 * Loads the game's static tables from CSV resources in Awake and serves them through lookup
 * methods. Each loader reads a list with CSVReader.Read, then builds one or more dictionaries over
 * it. These are keyed by index, UID, SKU, chapter or map, or group rows into lists per chapter,
 * phase or map. Awake also triggers the CSV loads of the achievement, character and ticket
 * managers, and it sets the loading type last. The getters return the stored lists and
 * dictionaries themselves, so a caller that edits them changes what every later caller sees.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GameDataManager : Singleton<GameDataManager> {
	/// <summary>
	/// Keyed by chapter and level together and filled by LoadMapDataFromCSV, where a repeated
	/// chapter-level pair throws on Add.
	/// </summary>
	Dictionary<MapKey, MapData> mapDataDict = new Dictionary<MapKey, MapData>();
	/// <summary>
	/// Maps each chapter number to that chapter's maps, in the row order of the map CSV.
	/// </summary>
	Dictionary<int, List<MapData>> mapDataWithChapterDict = new Dictionary<int, List<MapData>>();
	List<MapData> mapDataList;
	int mapCount = 0;
	/// <summary>
	/// Holds every item row whatever its category; the three category dictionaries below hold
	/// subsets of the same objects.
	/// </summary>
	Dictionary<EItemUID, ItemMetaData> itemMetaDataDict = new Dictionary<EItemUID, ItemMetaData>();
	Dictionary<EItemUID, ItemMetaData> itemBeforeGameDic = new Dictionary<EItemUID, ItemMetaData>();
	Dictionary<EItemUID, ItemMetaData> itemInGameDic = new Dictionary<EItemUID, ItemMetaData>();
	Dictionary<EItemUID, ItemMetaData> itemAfterGameDic = new Dictionary<EItemUID, ItemMetaData>();
	List<ItemMetaData> itemMetaDataList;

	Dictionary<string, ItemGemData> itemCurrencyGemDict = new Dictionary<string, ItemGemData>();
	List<ItemGemData> itemGemDataList;

	Dictionary<int, ItemCoinData> itemCurrencyCoinDict = new Dictionary<int, ItemCoinData>();
	List<ItemCoinData> itemCoinDataList;

	/// <summary>
	/// Holds the same AfterGame items as itemAfterGameDic but keyed by their Index;
	/// GetAllEtcItemDatas walks this one.
	/// </summary>
	Dictionary<int, ItemMetaData> itemAfterGameDictByIndex = new Dictionary<int, ItemMetaData>();
	/// <summary>
	/// Holds the enum's default value until Awake reaches its last line.
	/// </summary>
	EGameDataLoadingType dataLoadingType;

	bool mIsDataLoaded = false;

	public GameDataManager() : base() { }

	public EGameDataLoadingType GameDataLoadingType
	{
		get { return dataLoadingType; }
	}

	public Dictionary<string, ItemGemData> GemDataDict
	{
		get { return itemCurrencyGemDict; }
	}

	public List<ItemCoinData> TotalCoinDataList
	{
		get { return itemCoinDataList; }
	}
	
	List<ItemStaminaData> itemStaminaDataList;
	Dictionary<int, ItemStaminaData> itemStaminaDataDict = new Dictionary<int, ItemStaminaData>();

	List<ItemTokenShopData> itemTokenShopDataList;
	Dictionary<int, ItemTokenShopData> itemTokenShopDict = new Dictionary<int, ItemTokenShopData>();

	List<DailyBonusData> dailyBonusDataList = new List<DailyBonusData>();
	Dictionary<int, List<DailyBonusData>> dailyBonusDataDictByPhase = new Dictionary<int, List<DailyBonusData>>();

	Dictionary<int, List<TutorialData>> tutorialDataListDict = new Dictionary<int, List<TutorialData>>();

	List<RawStarStageData> rawStarStageDataList = new List<RawStarStageData>();
	Dictionary<int, RawStarStageData> rawStarStageDataDict = new Dictionary<int, RawStarStageData>();
	List<EventPopupData> stageEventPopupDataList = null;
	Dictionary<int, EventPopupData> stageEventPopupDataDict = new Dictionary<int, EventPopupData>();

	public List<EventPopupData> StageEventPopupDataList
	{
		get { return stageEventPopupDataList; }
	}

	/// <summary>
	/// Every table is read synchronously here, so the lookups below return data only after this
	/// Awake has run. A load that throws, for example on a duplicate key, stops the remaining loads
	/// and leaves the loading type unset.
	/// </summary>
	void Awake()
	{
        Config.Init();
		LoadItemDataFromCSV();
		LoadItemGemDataFromCSV();
        LoadItemCoinDataFromCSV();
        LoadItemStaminaDataFromCSV();
        LoadItemTokenShopDataFromCSV();
        LoadMapDataFromCSV();
		LoadRawStarStageDataList();
		LoadAllDailyBonusDataFromCSV();
		LoadTutorialDataFromCSV();
		LoadStageEventPopupData();

		// Other managers' tables are loaded after this manager's own, and the collected character
		// data is migrated only after the character tables have been read.
		Singleton<AchievementExManager>.Instance.LoadAchievementDataFromCSV();
		Singleton<CharacterManager>.Instance.LoadRawCharacterUpgradeCostData();
		Singleton<CharacterManager>.Instance.LoadRawCharacterSkillData();
		Singleton<CharacterManager>.Instance.LoadCharacterDataFromCSV();
		Singleton<CharacterManager>.Instance.MigrateCollectedCharacterData();
		Singleton<TicketManager>.Instance.LoadAllTicketDataFromCSV();

        // Set last, so it is reached only when every load above returned without throwing.
        dataLoadingType = EGameDataLoadingType.InResource;
    }

	/// <summary>
	/// When two rows share an IAPProductSKUID, the first is kept and later ones are skipped rather
	/// than throwing.
	/// </summary>
	void LoadItemGemDataFromCSV()
	{
        itemGemDataList = CSVReader.Read<ItemGemData>("CSV/itemGemData");
		for (int i = 0; i < itemGemDataList.Count; i++)
		{
			var itemGemData = itemGemDataList[i];
			if (!itemCurrencyGemDict.ContainsKey(itemGemData.IAPProductSKUID))
			{
				itemCurrencyGemDict.Add(itemGemData.IAPProductSKUID, itemGemData);
			} 
		}
	}

	/// <summary>
	/// Rows with a repeated Index are skipped and the first one is kept, as in the gem loader.
	/// </summary>
	void LoadItemCoinDataFromCSV()
	{
        itemCoinDataList = CSVReader.Read<ItemCoinData>("CSV/itemCoinData");
		for (int i = 0; i < itemCoinDataList.Count; i++)
		{
			var itemCoinData = itemCoinDataList[i];
			if (!itemCurrencyCoinDict.ContainsKey(itemCoinData.Index))
			{
				itemCurrencyCoinDict.Add(itemCoinData.Index, itemCoinData);
			} 
		}
	}

	/// <summary>
	/// Rows with a repeated Index are skipped and the first one is kept.
	/// </summary>
	void LoadItemTokenShopDataFromCSV()
	{
        itemTokenShopDataList = CSVReader.Read<ItemTokenShopData>("CSV/itemTokenShopData");
		for (int i = 0; i < itemTokenShopDataList.Count; i++)
		{
			var itemTokenShopData = itemTokenShopDataList[i];
			if (!itemTokenShopDict.ContainsKey(itemTokenShopData.Index))
			{
				itemTokenShopDict.Add(itemTokenShopData.Index, itemTokenShopData);
			}
		}
	}

    /// <summary>
    /// Builds the chapter-level lookup and the per-chapter lists in one pass over the rows.
    /// </summary>
    void LoadMapDataFromCSV()
	{
		mapDataList = CSVReader.Read<MapData>("CSV/mapDataList");
		mapCount = 0;
        mapDataDict.Clear();
        mapCount = mapDataList.Count;

		for (int i = 0; i < mapDataList.Count; i++)
		{
			MapData mapData = mapDataList[i];
            MapKey mapKey = new MapKey(mapData.Chapter, mapData.Level);
			mapDataDict.Add(mapKey, mapData);

			int chapterNumber = mapData.Chapter;
			List<MapData> mapDataListByChapter = null;
			// The first map of a chapter creates its list and later maps append to it, so rows
			// (1,1), (1,2), (2,1) give chapter 1 two maps and chapter 2 one.
			if (!mapDataWithChapterDict.ContainsKey(chapterNumber))
			{
				mapDataListByChapter = new List<MapData>();
				mapDataWithChapterDict.Add(chapterNumber, mapDataListByChapter);
			}
			else
			{
				mapDataListByChapter = mapDataWithChapterDict[chapterNumber];
			}
			mapDataListByChapter.Add(mapData);
		}
	}

	/// <summary>
	/// Replaces the dictionary with a new one keyed by chapter; a chapter listed twice throws on
	/// Add.
	/// </summary>
	void LoadRawStarStageDataList()
    {
        rawStarStageDataList = CSVReader.Read<RawStarStageData>("CSV/rawStarStageDataList");
        // The null case is reported through the Unity error log.
        if (rawStarStageDataList == null)
        {
            Debug.LogError("CSV/rawStarStageDataList == null");
        }
        rawStarStageDataDict = new Dictionary<int, RawStarStageData>();
        for (int i = 0; i < rawStarStageDataList.Count; i++)
        {
            var rawStarData = rawStarStageDataList[i];
            rawStarStageDataDict.Add(rawStarData.chapter, rawStarData);
        }
    }

	/// <summary>
	/// Keys popups by MapID, the value GetStageEventPopupData looks them up by; a repeated MapID
	/// throws.
	/// </summary>
	void LoadStageEventPopupData()
    {
		stageEventPopupDataList = CSVReader.Read<EventPopupData>("CSV/stageEventPopupData");
		for (int i = 0; i < stageEventPopupDataList.Count; i++)
		{
			var popupEventData = StageEventPopupDataList[i];
            stageEventPopupDataDict.Add(popupEventData.MapID, popupEventData);
        }
    }

	/// <summary>
	/// Every row goes into itemMetaDataDict by UID. Rows in the three listed categories also go
	/// into their category dictionary, while rows of any other category go only into the main one.
	/// A UID repeated in the CSV throws on Add.
	/// </summary>
	void LoadItemDataFromCSV()
	{
        itemMetaDataList = CSVReader.Read<ItemMetaData>("CSV/itemMetaData");
		for (int i = 0; i < itemMetaDataList.Count; i++)
		{
			var itemMetaData = itemMetaDataList[i];
			if (itemMetaData.ItemCategory == EItemCategory.BeforeGame )
			{
				itemBeforeGameDic.Add(itemMetaData.UID, itemMetaData);
			}
			else if (itemMetaData.ItemCategory == EItemCategory.InGame)
			{
				itemInGameDic.Add(itemMetaData.UID, itemMetaData);
			}
			else if (itemMetaData.ItemCategory == EItemCategory.AfterGame)
			{
				// AfterGame rows are indexed twice, by Index and by UID, and a repeat of either
				// throws.
				itemAfterGameDictByIndex.Add(itemMetaData.Index, itemMetaData);
				itemAfterGameDic.Add(itemMetaData.UID, itemMetaData);
			}
			itemMetaDataDict.Add(itemMetaData.UID, itemMetaData);
        }
	}

    /// <summary>
    /// Keyed by Index with no duplicate check, unlike the gem, coin and token shop loaders, so a
    /// repeated Index throws.
    /// </summary>
    void LoadItemStaminaDataFromCSV()
    {
        itemStaminaDataList = CSVReader.Read<ItemStaminaData>("CSV/itemStaminaData");
        for (int i = 0; i < itemStaminaDataList.Count; i++)
        {
            var itemStaminaData = itemStaminaDataList[i]; 
            itemStaminaDataDict.Add(itemStaminaData.Index, itemStaminaData);  
        }
    }

    /// <summary>
    /// Groups rows into one list per Phase, keeping CSV order within each phase; the dictionary is
    /// rebuilt from scratch on each call.
    /// </summary>
    void LoadAllDailyBonusDataFromCSV()
    {
        dailyBonusDataList = CSVReader.Read<DailyBonusData>("CSV/dailyBonusDataList");
        dailyBonusDataDictByPhase = new Dictionary<int, List<DailyBonusData>>();
        for (int i = 0; i < dailyBonusDataList.Count; i++)
        {
            var dailyBonusData = dailyBonusDataList[i];
            if (!dailyBonusDataDictByPhase.ContainsKey(dailyBonusData.Phase))
            {
                var dailyBonusDataListPhase = new List<DailyBonusData>();
                dailyBonusDataListPhase.Add(dailyBonusData);
                dailyBonusDataDictByPhase.Add(dailyBonusData.Phase, dailyBonusDataListPhase);
            }
            else
            {
                var dailyBonusDataListPhase = dailyBonusDataDictByPhase[dailyBonusData.Phase];
                dailyBonusDataListPhase.Add(dailyBonusData);
            }
        }
    }

	/// <summary>
	/// Clears and regroups tutorial rows per MapIndex, keeping CSV order within a map, so one map
	/// can have several tutorial rows.
	/// </summary>
	void LoadTutorialDataFromCSV()
	{
        List<TutorialData> allTutorialDataList = CSVReader.Read<TutorialData>("CSV/tutorialData");
		tutorialDataListDict.Clear();
		for (int i = 0; i < allTutorialDataList.Count; i++)
		{
			var tutorialData = allTutorialDataList[i];
			if (!tutorialDataListDict.ContainsKey(tutorialData.MapIndex))
			{
				var tutorialDataList = new List<TutorialData>();
				tutorialDataList.Add(tutorialData);
				tutorialDataListDict.Add(tutorialData.MapIndex, tutorialDataList);
			}
			else
			{
				var tutorialDataList = tutorialDataListDict[tutorialData.MapIndex];
				tutorialDataList.Add(tutorialData);
			}
		}
	}

	/// <summary>
	/// Counts distinct chapter-level keys, which equals the row count because a duplicate key
	/// throws during loading.
	/// </summary>
	public int MapDataCount
	{
		get { return mapDataDict.Count; }
	}

	/// <summary>
	/// Returns null and writes a log line when no row has this chapter and level.
	/// </summary>
	public MapData GetMapData(int _chapter, int _level)
	{
        MapKey key = new MapKey(_chapter, _level);
        if (!mapDataDict.ContainsKey(key))
        {
			Debug.Log("Cannot find map data in chapter " + _chapter + " and level " + _level);
			return null;
        }
		
        MapData mapData = mapDataDict[key];
        return mapData;
	}

    /// <summary>
    /// Scans all maps linearly by their Index field and returns the first match, or null when none
    /// matches.
    /// </summary>
    public MapData GetMapData(int _index)
    {
		foreach (var mapData in mapDataDict.Values)
		{
			if (mapData.Index == _index)
			{
				return mapData;
			}
		}
		return null;
    }

	/// <summary>
	/// Resolves chapter and level to the map's Index and hands it to the index overload, so the
	/// next map is the one at Index plus one, which can lie in the following chapter.
	/// </summary>
	public MapData GetNextMapData(int _chapter, int _level)
	{
        MapKey key = new MapKey(_chapter, _level);
        if (!mapDataDict.ContainsKey(key))
        {
			Debug.Log("Input Correct Chapter " + _chapter + "-" + _level);
			
			return null;
        }
     
        MapData mapData = mapDataDict[key];
        return GetNextMapData(mapData.Index);
	}

    /// <summary>
    /// Searches for Index plus one: for a map with Index 12 it returns the map whose Index is 13,
    /// or null with a log line when no such map exists.
    /// </summary>
    public MapData GetNextMapData(int _index)
    {
		foreach (var mapData in mapDataDict.Values)
		{
			if (mapData.Index == _index + 1)
			{
				return mapData;
			}
		}
		Debug.Log("Cannot find mapdata by index " + _index);
		return null;
    }

    public List<MapData> GetAllMapDataList()
    {
        return mapDataList;
    }

    /// <summary>
    /// Unknown chapters fall back to chapter 1's list, so chapter 1 must exist in the data, because
    /// the fallback calls this method again with 1.
    /// </summary>
    public List<MapData> GetMapDataListByChapter(int chapter) {
        if (mapDataWithChapterDict.ContainsKey(chapter)) {
            return mapDataWithChapterDict[chapter];
        }
        return GetMapDataListByChapter(1);
    }

    /// <summary>
    /// Writes both results through ref: current is the player's stars summed over the chapter's
    /// maps, and max is three per map. For a chapter of 15 maps where the player has 2 stars on
    /// each of 10 maps, current is 20 and max is 45.
    /// </summary>
    public void GetChapterStarCount(int chapter, ref int current, ref int max) {
        List<MapData> mapDataListByChapter = null;
        if (mapDataWithChapterDict.ContainsKey(chapter)) {
            mapDataListByChapter = mapDataWithChapterDict[chapter];
        }
        else {
            // Uses the same chapter 1 fallback as GetMapDataListByChapter.
            mapDataListByChapter = GetMapDataListByChapter(1);
        }

        var userDataManager = UserDataManager.Instance;
        current = 0;
        max = 3 * mapDataListByChapter.Count;

        foreach(var mapData in mapDataListByChapter) {
            int starCount = userDataManager.StageStarCount(mapData.Index);
            current += starCount;
        }
    }

	public ItemMetaData GetItemData(EItemUID itemUID)
	{
		if (itemMetaDataDict.ContainsKey(itemUID))
		{
			return itemMetaDataDict[itemUID];
		}
		return null;
	}

    public RawStarStageData GetRawStarStageData(int chapterNumber)
    {
        if (rawStarStageDataDict.ContainsKey(chapterNumber))
        {
            return rawStarStageDataDict[chapterNumber];
        }
        return null;
    }

	public ItemCoinData GetCoinData(int _index)
	{
		if (!itemCurrencyCoinDict.ContainsKey(_index))
		{
			return null;
		}
		return itemCurrencyCoinDict[_index];
	}

	/// <summary>
	/// Builds a new list on each call from the AfterGame items whose EtcItemType matches, and
	/// returns an empty list, not null, when none match.
	/// </summary>
	public List<ItemMetaData> GetAllEtcItemDatas(EAfterItemType _etcType)
	{
		List<ItemMetaData> etcItemList = new List<ItemMetaData>();
		foreach (var etcItemData in itemAfterGameDictByIndex.Values)
		{
			if (etcItemData.EtcItemType == _etcType)
			{
				etcItemList.Add(etcItemData);
			}
		}
        return etcItemList;
	}

    /// <summary>
    /// Reads the stamina CSV if the list has not been loaded yet, for example when this is called
    /// before Awake.
    /// </summary>
    public List<ItemStaminaData> GetAllStaminaItemDataList() {
        if (itemStaminaDataList == null) {
			LoadItemStaminaDataFromCSV();
		}
        return itemStaminaDataList;
    }

	public List<ItemTokenShopData> GetAllTokenShopItemData()
    {
        return itemTokenShopDataList;
    }

	public EventPopupData GetStageEventPopupData(int mapIndex)
    {
        if (stageEventPopupDataDict.ContainsKey(mapIndex))
        {
            return stageEventPopupDataDict[mapIndex];
        }
        return null;
    }

    /// <summary>
    /// Returns null, not an empty list, for a phase with no rows.
    /// </summary>
    public List<DailyBonusData> GetDailyBonusDataListWithPhase(int _phase)
    {
        if (dailyBonusDataDictByPhase.ContainsKey(_phase))
        {
            return dailyBonusDataDictByPhase[_phase];
        }
        return null;
    }

	/// <summary>
	/// Returns null, not an empty list, for a map index with no tutorial rows.
	/// </summary>
	public List<TutorialData> GetTutorialDataList(int mapIndex)
	{
        if (!tutorialDataListDict.ContainsKey(mapIndex))
        {
            return null;
        }
		return tutorialDataListDict[mapIndex];
	}
}

/*
 * Tracks which tickets are unlocked, plus two per-ticket counters. Ticket rows come from a CSV
 * into a list and into a dictionary keyed by map ID. Unlocked ticket indexes, first popup open
 * times and ad view counts are loaded from saved files in Awake and written back whenever they
 * change. A ticket counts as unlocked when its index is in the saved list or the player's furthest
 * stage is past its map. Server progress can rebuild that list or trigger an upload, and finished
 * ads in one zone raise the ad count for the current stage's ticket.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class TicketManager : Singleton<TicketManager> {
	private static string FIRST_TICKET_OPEN_TIME_FILENAME = "ticket_first_PopupOpenTime";
	private static string TICKET_ADS_VIEW_COUNT_FILENAME = "ticket_AdsViewCount";
	private static string TICKET_UNLOCKED_INDEX_FILENAME = "unlocked_ticket_index";
	// main data structure
	public List<TicketData> ticketDataList;
	/// <summary>
	/// Keyed by MapID; the ticket index is a separate field, so lookups by index have to scan the
	/// values.
	/// </summary>
	public Dictionary<int,TicketData> ticketDataDict = new Dictionary <int,TicketData>();

	// for saved data for easier loading
	List<int> unlockedTicketIndexList = null;
	/// <summary>
	/// Null until loaded; each accessor substitutes an empty dictionary if the load left it null.
	/// </summary>
	Dictionary<int,DateTime> firstPopupOpenTimeDict = null;
	Dictionary<int,int> adsViewCountDict = null;

	// for optimization
	TicketData currentTicketData = null;
	NotificationCenter center = null;
	
	/// <summary>
	/// Only saved state is loaded here; ticket lookups return null until LoadAllTicketDataFromCSV
	/// has filled the dictionary.
	/// </summary>
	void Awake() {	
		LoadUnlockTicketIDList() ;
		LoadPopupOpenTimeDict();
		LoadAdsViewCountDict();
	}

	void OnLevelWasLoaded(int level){
		AddObserver ();
	}

	/// <summary>
	/// The notification center belongs to the scene, so after each level load the handler is
	/// registered again only when the instance has changed, never twice on the same center.
	/// </summary>
	void AddObserver(){
		if( center != SceneSingleton<NotificationCenter>.Instance ){
			center = SceneSingleton<NotificationCenter>.Instance;
			center.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished, null, -100);
		}
	}
	
	public void LoadAllTicketDataFromCSV () {
		if( ticketDataDict != null ){
			ticketDataDict = new Dictionary <int,TicketData>();
		}
		ticketDataDict.Clear();
		ticketDataList = CSVReader.Read<TicketData>("CSV/rawTicketData");
		// When rows share a MapID, the dictionary keeps the first one, while the list still holds
		// every row.
		for(int i = 0 ; i < ticketDataList.Count ; i ++ ){
			TicketData tData = ticketDataList[i];
			if ( !ticketDataDict.ContainsKey(tData.MapID) ){
				ticketDataDict.Add(tData.MapID ,tData ) ;
			}
		}
	}

	/// <summary>
	/// Yields one ticket per MapID, so rows dropped as duplicates at load are absent here but
	/// present in ticketDataList.
	/// </summary>
	public List<TicketData> GetAllTicketDatas() {
		return ticketDataDict.Values.ToList<TicketData>();
	}

	void LoadUnlockTicketIDList() {
		unlockedTicketIndexList = Utility.loadList<int>(TICKET_UNLOCKED_INDEX_FILENAME);
	}

	void LoadPopupOpenTimeDict(){
		firstPopupOpenTimeDict = Utility.LoadDataFromJSON<Dictionary<int,DateTime>>(FIRST_TICKET_OPEN_TIME_FILENAME);
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key; the caller checks the key first.
	/// </summary>
	DateTime SavePopupOpenTime( int ticketIndex ){
		if (firstPopupOpenTimeDict == null) firstPopupOpenTimeDict = new Dictionary <int,DateTime>();
		DateTime newdt = DateTime.UtcNow;
		firstPopupOpenTimeDict.Add (ticketIndex , newdt);
		Utility.SaveDataToJSON( FIRST_TICKET_OPEN_TIME_FILENAME, firstPopupOpenTimeDict );
		return newdt;
	}
	
	/// <summary>
	/// The first call for an index stores the current UTC time and later calls return that same
	/// stored value.
	/// </summary>
	public DateTime GetLastPopupOpenTime( int ticketIndex ){
		if (firstPopupOpenTimeDict == null) firstPopupOpenTimeDict = new Dictionary <int,DateTime>();
		if( firstPopupOpenTimeDict.ContainsKey(ticketIndex) ){
			return firstPopupOpenTimeDict[ticketIndex];
		}
		return SavePopupOpenTime( ticketIndex );
	}
	
	void LoadAdsViewCountDict(){
		adsViewCountDict = Utility.LoadDataFromJSON<Dictionary <int,int>>(TICKET_ADS_VIEW_COUNT_FILENAME);
	}
	
	void SaveAdsViewCountDict(){
		Utility.SaveDataToJSON(TICKET_ADS_VIEW_COUNT_FILENAME, adsViewCountDict);
	}
	
	/// <summary>
	/// Reads are capped at 3 even though IncreaseAdsViewCount can store more; an unseen index is
	/// stored as 0 and saved.
	/// </summary>
	public int GetAdsViewCount( int ticketIndex ){
		if (adsViewCountDict == null) adsViewCountDict = new Dictionary <int,int>();
		if( adsViewCountDict.ContainsKey(ticketIndex) ){
			int cnt = adsViewCountDict[ticketIndex];
			if( cnt > 3 ) cnt = 3; // safe
			return cnt;
		}
		adsViewCountDict.Add(ticketIndex , 0 );
		SaveAdsViewCountDict();
		return 0;
	}
	
	/// <summary>
	/// Returns the uncapped count, e.g. a stored 3 becomes 4 and 4 is returned, while
	/// GetAdsViewCount would report 3.
	/// </summary>
	public int IncreaseAdsViewCount( int ticketIndex ){
		if (adsViewCountDict == null) adsViewCountDict = new Dictionary <int,int>();
		if( adsViewCountDict.ContainsKey(ticketIndex) ){
			int cnt = ++ adsViewCountDict[ticketIndex];
			SaveAdsViewCountDict();
			return cnt;
		}
		adsViewCountDict.Add(ticketIndex , 1 );
		SaveAdsViewCountDict();
		return 1;
	}
	
	/// validate
	public bool IsLockedTicketRemained (int _mapID) {
		for (int i = _mapID; i >= 0; i -- ) {
			TicketData tdata = GetTicketData(i);
			if( tdata != null ) {
				if( !IsTicketUnlocked(tdata) ) return true;
			}
		}
		return false;
	}
	
	public TicketData GetTicketData(int _mapNumber) {
		if( !ticketDataDict.ContainsKey(_mapNumber) ){
			currentTicketData = null;
			return null;
		}
		return ticketDataDict[_mapNumber];
	}
	
	/// <summary>
	/// Looks up the map after the given one, e.g. Index 9 gives key 10.
	/// </summary>
	public TicketData GetTicketData(MapData lastMapData) {
		int nextStageIndex = lastMapData.Index + 1; //input the last unlocked stage.
		if( !ticketDataDict.ContainsKey(nextStageIndex) ){
			currentTicketData = null;
			return null;
		}
		return ticketDataDict[nextStageIndex];
	}
	
	/// <summary>
	/// Takes the chapter's last map, so the result is the ticket on the first map of the next
	/// chapter; an empty map list throws at index -1.
	/// </summary>
	public TicketData GetTicketDataByChapterNumber(int chapterNumber) {
		List<MapData> mapDatas = GameDataManager.Instance.GetMapDataListByChapter(chapterNumber);
		MapData lastMapOfChapter = mapDatas[mapDatas.Count-1];
		return GetTicketData(lastMapOfChapter);
	}

	public TicketData GetTicketDataWithTicketIndex(int _ticketIndex){	
		foreach( KeyValuePair<int, TicketData> kv in ticketDataDict ){
			if( kv.Value.Index == _ticketIndex ) return kv.Value;
		}
		return null;
	}

	/// <summary>
	/// Also unlocked implicitly once MaxReachedStageNumber exceeds MapID, e.g. MapID 10 opens at 11
	/// but not at 10.
	/// </summary>
	public bool IsTicketUnlocked(TicketData _tData) {
		if(unlockedTicketIndexList.Contains(_tData.Index) ){
			return true ;
		}else {
			if( UserDataManager.Instance.MaxReachedStageNumber > _tData.MapID){
				return true;
			}
		}
		return false;
	}

	public void SetTicketUnlocked(int _ticketID) {
		if( !(unlockedTicketIndexList.Contains(_ticketID) )){
			unlockedTicketIndexList.Add(_ticketID);
			Utility.saveList<int>(TICKET_UNLOCKED_INDEX_FILENAME, unlockedTicketIndexList);
		}
	}

	/// <summary>
	/// Rebuilds the list from scratch; e.g. _ticketId 3 and clear stage 20 unlock tickets 0 to 2
	/// whose maps are at most 21.
	/// </summary>
	public void SetCurrentTicketFromParse(int _ticketId, int clearStageFromServer) {
		unlockedTicketIndexList.Clear();
		foreach(TicketData tdata in GetAllTicketDatas() ){
			if( tdata.Index < _ticketId  && tdata.MapID <= clearStageFromServer + 1 ){
				if( !unlockedTicketIndexList.Contains(tdata.Index) ) {
					unlockedTicketIndexList.Add( tdata.Index );
				}
			}
		}
		Utility.saveList<int>(TICKET_UNLOCKED_INDEX_FILENAME, unlockedTicketIndexList);
	}

	/// <summary>
	/// Returns -1 when nothing is unlocked, so adding 1 gives ticket 0.
	/// </summary>
	public int GetLastUnlockedTicketIndex() {
		int max = -1;
		foreach( int n in unlockedTicketIndexList ){
			if( n > max ) max = n ;
		}
		return max ;
	}

	public void ResetTicketUnlocked() {
		Utility.resetSavedData(TICKET_UNLOCKED_INDEX_FILENAME);
		unlockedTicketIndexList.Clear();
	}
	
	/// <summary>
	/// If the server's chapter is ahead of the next local ticket, the list is rebuilt from it; if
	/// local is ahead on tickets or stage, the larger values go up with TotalStarCount. E.g. last
	/// ticket 2 gives 3, and server chapter 5 rebuilds to tickets below 5.
	/// </summary>
	public void MergeUnlockTickData( int serverChapter, int serverClearStage ){
		int ticketIndex =  GetLastUnlockedTicketIndex() + 1;
		// Lowered by one before comparing with the server's clear stage, so reached 12 matches
		// server 11.
		int localClearStageMinusOne = UserDataManager.Instance.MaxReachedStageNumber - 1;
		int maxValueOfTicketAndStage = Mathf.Max( localClearStageMinusOne , serverClearStage );
		
		int maxOfServerAndLocal = Mathf.Max(ticketIndex , serverChapter );
		bool dataNeedToSend = false;
		if( serverChapter > ticketIndex ){
			SetCurrentTicketFromParse(serverChapter,maxValueOfTicketAndStage);
		}else if( serverChapter < ticketIndex ){
			dataNeedToSend = true;
		}
		
		if( serverClearStage < localClearStageMinusOne ){
			dataNeedToSend = true;
		}
		
		if( dataNeedToSend ){
			int gold = UserDataManager.Instance.TotalStarCount;
			NetworkHandler.Instance.updateStageProgressForMobile( FacebookManager.Instance.fb_id , maxValueOfTicketAndStage, maxOfServerAndLocal , gold, r => NetworkHandlerCallback.onUpdateStageProgressForMobile(r) );
		}
	}
	
	
	void On_AdsManager_Ads_WatchFinished(Notification notification) {
		EAdsResult result = (EAdsResult) notification.userInfo["result"];
		string zoneId = (string) notification.userInfo["zoneId"];
		Dictionary<string,int> AdsWatchCountDict = (Dictionary<string,int>) notification.userInfo["watchCountDict"];
	
		// Only finished views in this zone count, credited to the ticket on the player's furthest
		// reached map.
		if( zoneId == "EpisodeUnlockVideo" ){
			if( result == EAdsResult.Finished ){
				int stageNumber = UserDataManager.Instance.MaxReachedStageNumber;
				TicketData tdata = GetTicketData( stageNumber );
				if( tdata != null ) IncreaseAdsViewCount( tdata.Index );
			}
		}
	}
}

/*
 * Loads the character, upgrade-cost and skill tables from CSV files into lookup dictionaries, and
 * tracks which characters the player has collected and at what level, saving those levels locally
 * through Utility. Skill rows must be loaded before LoadCharacterDataFromCSV, because each
 * character picks up its skills while it is built. That load also sets the save key, so it has to
 * run before any method here that saves levels. In the canvas build, collecting and upgrading go
 * through server requests. In other builds they change local state directly and push the result to
 * the server when a Facebook login is active. Changes are announced through NotificationCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class CharacterManager : Singleton<CharacterManager>
{	
	/// <summary>
	/// Built character objects keyed by index, filled in the same pass as the two raw dictionaries
	/// below.
	/// </summary>
	private Dictionary<int, CharacterData> characterDataDic = new Dictionary<int, CharacterData>();
	private Dictionary<int, RawCharacterData> rawCharacterDataDict = new Dictionary<int, RawCharacterData>();
	private Dictionary<string, RawCharacterData> rawCharacterDataDictByName = new Dictionary<string, RawCharacterData>();
	
	private List<RawCharacterUpgradeCostData> rawCharacterUpgradeCostDataList = new List<RawCharacterUpgradeCostData>();
	/// <summary>
	/// Keyed by character_index; a repeated index in the CSV makes Add throw.
	/// </summary>
	private Dictionary<int, RawCharacterUpgradeCostData> rawCharacterUpgradeCostDataDict = new Dictionary<int, RawCharacterUpgradeCostData>();
	
	private List<RawSkillData> rawCharacterSkillDataList = new List<RawSkillData>();

	private List<int> collectedCharacterIndexList; // 그동안 얻었던 캐릭터
	private string collectedCharacterIndexFilePath;

	/// <summary>
	/// Character index to current level; a key being present is what makes a character count as
	/// collected.
	/// </summary>
	private Dictionary<int, int>collectedCharacterIndexLevelDict;
	/// <summary>
	/// Assigned only inside LoadCharacterDataFromCSV.
	/// </summary>
	private string COLLECTED_CHARACTER_LEVEL_INDEX_PATH;

	
	private string lastPlayedCharacterIndexFilePath;
	private int lastPlayedCharacterIndex = 0;	
	/// <summary>
	/// The setter writes the value to storage on every assignment, unlike the plain field write in
	/// SelectCharacter.
	/// </summary>
	public int LastPlayedCharacterIndex
	{
		get
		{
			return lastPlayedCharacterIndex;
		}
		set
		{
			lastPlayedCharacterIndex = value;
		    Utility.saveValue<int>(lastPlayedCharacterIndexFilePath, lastPlayedCharacterIndex);
		}
	}
	
	public List<CharacterData> AllCharacterData
	{
		get
		{
			// Builds a new list on each call, in the dictionary's enumeration order.
			return characterDataDic.Values.ToList<CharacterData>();
		}
	}
	
	public CharacterManager()
	{
		
	}
	
	void Awake()
	{
		lastPlayedCharacterIndexFilePath = "last_played_character_index";
		
		if (Utility.isValueStored(lastPlayedCharacterIndexFilePath))
		{
			lastPlayedCharacterIndex = Utility.loadValue<int>(lastPlayedCharacterIndexFilePath);	
		}
		else
		{
			// -1 marks that no character has been played or stored yet.
			lastPlayedCharacterIndex = -1;
		}
	}
	
	// Loading CSV
	public void LoadCharacterDataFromCSV()
	{
		if (collectedCharacterIndexLevelDict == null)
		{
			collectedCharacterIndexLevelDict = new Dictionary<int, int>();
		}
		
		// Once the collected dictionary has entries, later calls return here and do not load the
		// tables again.
		if (collectedCharacterIndexLevelDict.Count > 0)
		{
			return;
		}

		List<RawCharacterData> loadedRawCharacterData = CSVReader.Read<RawCharacterData>("CSV/rawCharacterData");
		for (int i = 0; i < loadedRawCharacterData.Count; i++)
		{
			// SetRawSkillData below reads rawCharacterSkillDataList, so LoadRawCharacterSkillData
			// must already have run, or characters get no skill data.
			RawCharacterData rawCharacterData = loadedRawCharacterData[i];
			// Hidden rows are removed and i is stepped back so the row that shifts into slot i is
			// not skipped; hidden characters never enter any dictionary.
			if (rawCharacterData.CollectionType == CharacterData.ECharacterCollectionType.Hidden)
			{
				loadedRawCharacterData.RemoveAt(i);
				i--;
				continue;
			}
			
			// 기본 캐릭은 초기 데이터리스트에 넣음.
			if (rawCharacterData.CollectionType == CharacterData.ECharacterCollectionType.Default)
			{
				// Default characters count as collected from the start, at their base grade.
				if (!collectedCharacterIndexLevelDict.ContainsKey(rawCharacterData.index))
				{
					collectedCharacterIndexLevelDict.Add(rawCharacterData.index, rawCharacterData.grade);
				}
			}
			
			// 스킬 RawData 셋팅
			SetRawSkillData(rawCharacterData.index, ref rawCharacterData);
			
			// RawData 리스트 셋팅
			rawCharacterDataDict.Add(rawCharacterData.index, rawCharacterData);
			// Names must be unique across non-hidden rows, or this Add throws.
			rawCharacterDataDictByName.Add(rawCharacterData.name, rawCharacterData);
			
			// CharacterData 리스트 셋팅
			CharacterData characterData = new CharacterData(rawCharacterData);
			characterDataDic.Add(characterData.Index, characterData);
		}
		
		if (collectedCharacterIndexLevelDict == null)
		{
			collectedCharacterIndexLevelDict = new Dictionary<int, int>();
		}
		
		COLLECTED_CHARACTER_LEVEL_INDEX_PATH = "collect_character_level_list";
		// Levels saved on the device are read back here and merged with the defaults collected
		// above.
		Dictionary<int, int> _collectedCharacterIndexLevelDict = Utility.loadDictionary<int, int>(COLLECTED_CHARACTER_LEVEL_INDEX_PATH);
		
		// Locally saved levels are merged by keeping the higher value, so a Default character
		// saved at level 3 stays 3 rather than dropping to its base grade.
		foreach (KeyValuePair<int, int> _pair in _collectedCharacterIndexLevelDict)
		{
			if (!collectedCharacterIndexLevelDict.ContainsKey(_pair.Key))
			{
				collectedCharacterIndexLevelDict.Add(_pair.Key, _pair.Value);
			}
			else if (collectedCharacterIndexLevelDict[_pair.Key] < _pair.Value)
			{
				collectedCharacterIndexLevelDict[_pair.Key] = _pair.Value;
			}
			
		}
		
		// 캐릭터 인덱스의 최대 레벨 셋팅, 최초에 로드했을 때 최대 레벨을 넘는 경우는 최대 레벨로 내려줌.
		foreach (KeyValuePair<int, int> _pair in new List<KeyValuePair<int, int>>(collectedCharacterIndexLevelDict))
		{
			// The loop runs over a copied list so that values can be written back into the
			// dictionary while it iterates. For example, a saved level of 7 with maxGrade 5
			// becomes 5. Indices that have no character data are left unclamped.
			CharacterData data = GetCharacterData(_pair.Key);
						
			if (data != null && _pair.Value > data.RawCharacterData.maxGrade)
			{
				collectedCharacterIndexLevelDict[_pair.Key] = data.RawCharacterData.maxGrade;
			}
				
		}
	}
	
	// Loading CSV
	public void LoadRawCharacterUpgradeCostData()
	{
		// Rebuilds the cost dictionary from scratch on each call.
		rawCharacterUpgradeCostDataList = CSVReader.Read<RawCharacterUpgradeCostData>("CSV/rawCharacterUpgradeCostData");
		if (rawCharacterUpgradeCostDataList == null)
		{
			Debug.LogError("CSV/rawCharacterUpgradeCostDataList == null");
		}
		
		rawCharacterUpgradeCostDataDict = new Dictionary<int, RawCharacterUpgradeCostData>();
		for (int i = 0; i < rawCharacterUpgradeCostDataList.Count; i++)
		{
			RawCharacterUpgradeCostData rawCharacterUpgradeCostData = rawCharacterUpgradeCostDataList[i];
			rawCharacterUpgradeCostDataDict.Add(rawCharacterUpgradeCostData.character_index, rawCharacterUpgradeCostData);
		}
	}
	
	// Loading CSV
	public void LoadRawCharacterSkillData()
	{
		// Has to run before LoadCharacterDataFromCSV, which copies skills out of this list.
		rawCharacterSkillDataList = CSVReader.Read<RawSkillData>("CSV/rawCharacterSkillData");
		if (rawCharacterSkillDataList == null)
		{
			Debug.LogError("CSV/rawCharacterSkillDataList == null");
		}
	}
	
	// rawCharacterSkillDataList 에서 skill 데이터를 가져와 rawCharacterData 의 PassSkillData, ActiveSkillData 에 셋팅함.
	public void SetRawSkillData(int characterIndex, ref RawCharacterData rawCharacterData)
	{
		// Scans every skill row. If several rows of the same kind match a character, the last one
		// wins. Rows whose skillType is neither "p" nor "a" are ignored.
		for (int i = 0; i < rawCharacterSkillDataList.Count; i++)
		{
			RawSkillData rawSkillData = rawCharacterSkillDataList[i];
			if ( rawSkillData.character_index == characterIndex )
			{
				if (rawSkillData.skillType == "p")
				{
					rawCharacterData.passiveSkillData = rawSkillData;
				}
				else if (rawSkillData.skillType == "a")
				{
					rawCharacterData.activeSkillData = rawSkillData;
				}
			}
		}
	}
	
	
	// 캐릭터 수집 : 레벨 업할 때도 수집(collect)패킷으로 통신함.
	// 게스트 유저는 최종 레벨만 업뎃.
	public void CollectCharacter(int _index)
	{
		CharacterData characterData = GetCharacterData(_index);
		RawCharacterData rawCharacterData = GetRawCharacterData(_index);

		if (characterData != null && rawCharacterData != null)
		{
			// A character that is already collected keeps its current level; only a new one is
			// added, at its base grade, and saved straight away.
			if (!collectedCharacterIndexLevelDict.ContainsKey(_index))
			{
				collectedCharacterIndexLevelDict.Add(_index, rawCharacterData.grade);
				Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);
			}

			if (Utility.IS_CANVAS_VERSION) {
				LoadingPanel.Show();
				LoadingPanel.Status(Localization.Get("loading"));

				// In the canvas build, the local entry is already written before this request is
				// sent. On success the code marks the character as last played, saves again and
				// sends Character_Selected.
				SceneSingleton<NetworkHandler>.Instance.collectCharacter(_index, rawCharacterData.grade, (NetworkResult t)=>{
					LoadingPanel.Hide();

					if ( NetworkHandlerCallback.onCollectCharacter( t ) )
					{
						// Assigning through the property also saves the last-played index; the
						// notification then carries this same index.
						Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex = _index;
						Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);

						Dictionary<string, object> userInfoDic = new Dictionary<string, object>();
						userInfoDic.Add("characterIndex", lastPlayedCharacterIndex);
						
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Selected, userInfoDic);
					}
				} );
			}
			else {
				Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex = _index;
				Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);

				Dictionary<string, object> userInfoDic = new Dictionary<string, object>();
				userInfoDic.Add("characterIndex", lastPlayedCharacterIndex);
				
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Selected, userInfoDic);

				// Sends the character as "index;grade", for example "12;1", using the base grade
				// rather than any higher stored level.
				if (FacebookManager.Instance.IsLogin()) {
					// 서버에 합쳐진 내역을 저장함.
					List<string> charactersUpdateList = new List<string>();
					int character = _index;
					int level = rawCharacterData.grade;
					string characterString = String.Format("{0};{1}", character, level);
					charactersUpdateList.Add(characterString);

					// DT을 갱신하는 로직
					SceneSingleton< NetworkHandler >.Instance.updateCharactersForMobile( FacebookManager.Instance.fb_id, charactersUpdateList, (NetworkResult t)=> {
						NetworkHandlerCallback.onUpdateCharactersForMobile( t );
					} );
				}
			}
		}
	}
	
	// 수집한 캐릭터인지 // 레벨 관계없이 얻은 캐릭터인지
	public bool IsCollectedCharacter(int _index)
	{
		// True for any collected character, whatever its level.
		return collectedCharacterIndexLevelDict.ContainsKey(_index);
	}
	
	public bool IsCollectAllCharacter()
	{
		// Compares counts only, not keys.
		if (collectedCharacterIndexLevelDict.Count == rawCharacterDataDict.Count)
		{
			return true;
		}
		return false;
	}
	
	// 수집한 캐릭터 중 업그레이드 가능한게 있는지 확인
	public bool HasUpgradeableCharacter()
	{
		// With no coins at all, no upgrade can be afforded, so the loop is skipped.
		int money = UserDataManager.Instance.Coin;
		
		if (money <= 0)
		{
			return false;
		}
		
		if (collectedCharacterIndexLevelDict == null)
		{
			return false;
		}
		
		foreach (KeyValuePair<int, int> pair in collectedCharacterIndexLevelDict)
		{
			int characterIndex = pair.Key;
			int level = pair.Value;
			
			if (!rawCharacterDataDict.ContainsKey(characterIndex))
			{
				continue;
			}
			
			RawCharacterData rawCharacterData = rawCharacterDataDict[characterIndex];
			if(level == rawCharacterData.maxGrade)
			{
				continue;
			}
			
			RawCharacterUpgradeCostData rawCharacterUpgradeCostData = GetRawCharacterUpgradeCoseData(characterIndex);
			if (rawCharacterUpgradeCostData == null)
			{
				continue;
			}
			
			// UpgradeCosts is indexed by the current level. With level 2 and costs
			// {0,100,250,500}, the cost is 250, and 300 coins returns true. Levels at maxGrade or
			// past the end of the array are skipped.
			int[] upgradeCost = rawCharacterUpgradeCostData.UpgradeCosts;

			if (level < upgradeCost.Length)
			{
				int cost = upgradeCost[level];

				if (cost <= money)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	// 캐릭터 레벨 업 전체 완료...?
	public bool IsAllCollectedCharacterLevelMax()
	{
		// Returns true when nothing is collected, and false as soon as any collected character is
		// below its maxGrade.
		foreach (KeyValuePair<int, int> _pair in collectedCharacterIndexLevelDict)
		{
			int index = _pair.Key; 
			int level = _pair.Value; 
			
			RawCharacterData data = rawCharacterDataDict[index];
	
			if (level < data.maxGrade)
			{
				return false;
			}
			
		}
		
		return true;
	}
	
	// 수집한 캐릭터의 레벨 가져오기
	public int GetCollectedCharacterLevel(int _index)
	{
		// Collected characters return their stored level, uncollected ones their base grade, and
		// unknown indices -1.
		if (this.IsCollectedCharacter(_index))
		{
			// 수집한 경우는 딕셔너리에서 가져옴
			return (int)collectedCharacterIndexLevelDict[_index];
		}
		
		// 수집하지 않은 경우는 로우 데이터에서 가져옴
		
		RawCharacterData rawData = GetRawCharacterData(_index);
		if(rawData == null)
		{
			return -1;
		}

		return rawData.grade;
	}
	
	// 그동안 수집한 캐릭터 숫자
	public int GetCollectedCharacterCount()
	{
		return collectedCharacterIndexLevelDict.Count;
	}
	
	// 캐릭터 리스트 셋팅
	public void SetCollectedCharacterListFromServer(List<object> characterlog)
	{
		Debug.Log("SetCollectedCharacterListFromServer : ");

		// The server list replaces local progress entirely. Entries with an unknown index are
		// skipped, a missing "level" falls back to the base grade, levels above maxGrade are
		// clamped, and for a repeated index the first entry wins.
		collectedCharacterIndexLevelDict.Clear();
		foreach (Dictionary<string,object> _dict in characterlog)
		{
			int index = Convert.ToInt32(_dict["index"]);
					
			RawCharacterData rawCharacterData = GetRawCharacterData(index);
			if (rawCharacterData == null)
			{
				continue;
			}
			
			int level = rawCharacterData.grade;
			if (_dict.ContainsKey("level"))
			{
				level = Convert.ToInt32(_dict["level"]);
			}
			
			CharacterData characterData = GetCharacterData(index);
			if (characterData != null)
			{
				if (level > characterData.RawCharacterData.maxGrade)
				{
					// 최대레벨을 넘어서서 서버에 저장되어진 경우는 최대 레벨로 강제 조정함.
					level = characterData.RawCharacterData.maxGrade;
				}
				
				if (!collectedCharacterIndexLevelDict.ContainsKey(index))
				{
					collectedCharacterIndexLevelDict.Add(index, level);
				}
			}							
		}

		// The result is saved and Character_Selected is sent with the unchanged last-played index.
		Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);

		Dictionary<string, object> userInfoDic = new Dictionary<string, object>();
		userInfoDic.Add("characterIndex", lastPlayedCharacterIndex);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Selected, userInfoDic);		
	}
	
	public void MigrateCollectedCharacterData()
	{
		// Reads a plain list of indices stored under its own key and adds each known index that is
		// not yet collected, at its base grade. Nothing is saved here, and the collected
		// dictionary must already exist from LoadCharacterDataFromCSV.
		collectedCharacterIndexFilePath = "collect_character_list";

		if (Utility.isValueStored(collectedCharacterIndexFilePath))	
		{
			collectedCharacterIndexList = Utility.loadList<int>(collectedCharacterIndexFilePath);
			for (int i = 0; i < collectedCharacterIndexList.Count; i++)
			{
				int index = collectedCharacterIndexList[i];
				if (!collectedCharacterIndexLevelDict.ContainsKey(index))
				{
					RawCharacterData rawData = GetRawCharacterData(index);		
					if (rawData != null)
					{
						collectedCharacterIndexLevelDict.Add(index, rawData.grade);
					}
				}
			}
		}
	}
	
	// 캐릭터 레벨업 cost 가져오기
	public RawCharacterUpgradeCostData GetRawCharacterUpgradeCoseData(int characterIndex)
	{
		// Returns null when the character has no cost row.
		if (rawCharacterUpgradeCostDataDict.ContainsKey(characterIndex))
		{
			return rawCharacterUpgradeCostDataDict[characterIndex];
		}
		
		return null;
	}

	// CharacterDataList 에 저장된 캐릭터 숫자(총 캐릭터 숫자)
	public int GetCharacterCount()
	{
		if (characterDataDic == null)
		{
			return 0;
		}
		
		return characterDataDic.Count;
	}
	
	// CharacterDataList에서 index에 맞는 캐릭터 데이터 가져오기
	public CharacterData GetCharacterData(int _index)
	{
		if(!characterDataDic.ContainsKey(_index))
		{
			return null;
		}
		
		return characterDataDic[_index];
	}
	
	// RawCharacterDataList에서 index에 맞는 로우 캐릭터 데이터 가져오기(by Index)
	public RawCharacterData GetRawCharacterData(int _index)
	{
		if(!rawCharacterDataDict.ContainsKey(_index))
		{
			return null;
		}
		
		return rawCharacterDataDict[_index];
	}
	
	// RawCharacterDataList에서 index에 맞는 로우 캐릭터 데이터 가져오기(by Name)
	public  RawCharacterData GetRawCharacterData(string name)
	{
		if(!rawCharacterDataDictByName.ContainsKey(name))
		{
			return null;
		}
		
		return rawCharacterDataDictByName[name];
	}
	

	// 캐릭터 선택
	public bool SelectCharacter(int _index)
	{
		// Unknown indices are rejected; whether the character is collected is not checked here.
		if (!this.characterDataDic.ContainsKey(_index))
		{
			return false;
		}
		
		// Reselecting the current character returns true without saving or sending a notification.
		if (lastPlayedCharacterIndex == _index)
		{
			return true;
		}
		
		lastPlayedCharacterIndex = _index;
		Utility.saveValue<int>(lastPlayedCharacterIndexFilePath, lastPlayedCharacterIndex);
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("characterIndex", _index);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Selected, dict);
		
		return true;
	}
	
	
	public static string GetSkillSpriteName(RawCharacterData rawCharacterData)
	{
		// When a level-1 sprite is defined, the sprite for the character's current level is used;
		// otherwise the sprite name falls back to one chosen by the active skill type.
		if (!string.IsNullOrEmpty(rawCharacterData.activeSkillData.GetSkillSprite(1)))
		{
			int level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(rawCharacterData.index);
			return rawCharacterData.activeSkillData.GetSkillSprite(level);			
		}
		
		if (rawCharacterData.activeSkillData.type == "block")
		{
			return "skill_carpet";
		}		
		else if (rawCharacterData.activeSkillData.type == "missionBlock")
		{
			return "skill_block";
		}
		else if (rawCharacterData.activeSkillData.type == "blockScore")
		{
			return "skill_stack";
		}
		else if (rawCharacterData.activeSkillData.type == "blockAddon")
		{
			return "skill_moveplus";
		}
		
		return string.Empty;
	}
	
	public static string GetSkillName(RawSkillData rawSkillData)
	{
		// An explicit name key from the CSV takes priority; otherwise the key is chosen by skill
		// type, and an unknown type gives an empty string.
		if (!string.IsNullOrEmpty(rawSkillData.skillNameKey))
		{
			return rawSkillData.skillNameKey;
		}
		
		if (rawSkillData.type == "block")
		{
			return "character_skill_ac_2";
		}		
		else if (rawSkillData.type == "missionBlock")
		{
			return "character_skill_ac_4";
		}
		else if (rawSkillData.type == "blockScore")
		{
			return "character_skill_ac_0";
		}
		else if (rawSkillData.type == "blockAddon")
		{
			return "character_skill_ac_1";
		}
		
		return string.Empty;
	}
	
	public static string GetSkillDescription(RawSkillData rawSkillData)
	{
		// Same fallback as GetSkillName, using the description keys.
		if (!string.IsNullOrEmpty(rawSkillData.skillDescriptionKey))
		{
			return rawSkillData.skillDescriptionKey;
		}

		if (rawSkillData.type == "block")
		{
			return "character_skill_ac_desc_2";
		}		
		else if (rawSkillData.type == "missionBlock")
		{
			return "character_skill_ac_desc_4";
		}
		else if (rawSkillData.type == "blockScore")
		{
			return "character_skill_ac_desc_0";
		}
		else if (rawSkillData.type == "blockAddon")
		{
			return "character_skill_ac_desc_1";
		}
		
		return string.Empty;
	}
	
	public void MergeCollectedCharacterListFromServer(List<object> serverCharacters)
	{		
		bool isUserDataChanged = false;
		Dictionary<int, int> changedCharacterDic = new Dictionary<int, int>();
		
		// 서버에 저장된 데이터 a;b;c;d -> 서버 데이터 
		Dictionary<int, int> serverCharacterDic = new Dictionary<int, int>();
		// Server entries are parsed into index and level pairs. Unknown indices are dropped and a
		// missing "level" uses the base grade; these levels are not clamped to maxGrade.
		foreach (Dictionary<string,object> _dict in serverCharacters)
		{
			int index = Convert.ToInt32(_dict["index"]);
			RawCharacterData rawCharacterData = GetRawCharacterData(index);
			if (rawCharacterData == null)
			{
				continue;
			}
			
			int level = rawCharacterData.grade;
			if (_dict.ContainsKey("level"))
			{
				level = Convert.ToInt32(_dict["level"]);
			}

			serverCharacterDic.Add(index, level);
		}
		
		// 게스트 데이터와 서버 데이터를 비교하여 더 높은 레벨로 맞춘 뒤 변경되었음을 알림.
		foreach( KeyValuePair<int, int> _pair in collectedCharacterIndexLevelDict )
		{
			int character = _pair.Key;
			int level = _pair.Value;
			
			if (!serverCharacterDic.ContainsKey(character))
			{
				changedCharacterDic.Add(character, level);
				isUserDataChanged = true;
			}
			else if (level > serverCharacterDic[character])
			{
				changedCharacterDic[character] = level;
				isUserDataChanged = true;
			}
		}
		
		// 서버에 보관된 데이터 중 클라이언트 데이터보다 높은 레벨은 갱신
		bool guestCharacterDataChanged = false;
		foreach( KeyValuePair<int, int> _pair in serverCharacterDic )
		{
			int character = _pair.Key;
			int level = _pair.Value;
			
			CharacterData data = GetCharacterData(character);
			if (data != null)
			{
				if (!collectedCharacterIndexLevelDict.ContainsKey(character))
				{
					collectedCharacterIndexLevelDict.Add(character, level);
					guestCharacterDataChanged = true;
				}
				else if (level > collectedCharacterIndexLevelDict[character])
				{
					collectedCharacterIndexLevelDict[character] = level;
					guestCharacterDataChanged = true;
				}			
			}
		}
		
		// Local storage is written only when the server added or raised something.
		if (guestCharacterDataChanged)
		{
			Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);
		}
		
		if (isUserDataChanged)
		{
			// 서버에 합쳐진 내역을 저장함.
			List<string> charactersUpdateList = new List<string>();
			foreach( KeyValuePair<int, int> _pair in changedCharacterDic )
			{
				int character = _pair.Key;
				int level = _pair.Value;
				string characterString = String.Format("{0};{1}", character, level);
				charactersUpdateList.Add(characterString);			
			}
			
			if (charactersUpdateList.Count > 0)	
			{
				// DT을 갱신하는 로직
				SceneSingleton< NetworkHandler >.Instance.updateCharactersForMobile( FacebookManager.Instance.fb_id, charactersUpdateList, delegate(NetworkResult t){
					NetworkHandlerCallback.onUpdateCharactersForMobile( t );
				} );
			}
		}
		
		// The achievement value is the sum of (level − 1) over all collected characters. For {3:4,
		// 5:1, 7:1} that gives 3 + 0 + 0 = 3.
		int str_level = 0;
		foreach( KeyValuePair<int, int> _pair in collectedCharacterIndexLevelDict )
		{
			int level = _pair.Value;
			
			str_level += level;
			str_level -= 1;
		}

		Singleton<AchievementExManager>.Instance.SetValue(AchievementExManager.ACHIV_CATEGORY_CHARACTER_LEVELUP, str_level);
	}
	
	// 캐릭터 업
	public bool UpgradeCharacter(int _index)
	{
		if (!characterDataDic.ContainsKey(_index) )
		{
			return false;
		}
		
		// Only known, collected characters can be upgraded.
		if (!IsCollectedCharacter(_index))
		{
			return false;
		}

		int level = GetCollectedCharacterLevel(_index);
		
		RawCharacterUpgradeCostData rawData = GetRawCharacterUpgradeCoseData(_index);
		// The cost row must exist and have an entry at the current level for this lookup to
		// succeed. Neither the coin balance nor maxGrade is checked here.
		int cost = rawData.UpgradeCosts[level];
		
		// 서버에서는 패킷 전송일 때만 이벤트를 받아 로직을 실행하도록 한다.
		if (Utility.IS_CANVAS_VERSION) {
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			// The canvas build asks the server for level + 1 at this cost. The local dictionary is
			// not touched here, and Character_Upgraded is sent only when the callback reports
			// success.
			SceneSingleton<NetworkHandler>.Instance.upgradeCharacter( _index, level + 1, cost, (NetworkResult t)=>{
				LoadingPanel.Hide();
				
				if ( NetworkHandlerCallback.onUpgradeCharacter( t ) )
				{
					Dictionary<string, object> userInfoDic = new Dictionary<string, object>();
					userInfoDic.Add("characterIndex", _index);
					
					SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Upgraded, userInfoDic);
				}
			} );
		}

	 	// 게스트 유저인 경우 아래와 같이 랭크업 로직
		else {
			// Outside the canvas build, coins are deducted and the level raised and saved at once.
			// For example, level 2 becomes 3, and with a Facebook login "index;3" is sent along
			// with the current gem, coin and token totals.
			UserDataManager.Instance.AddMoney(ECurrencyType.Coin, -cost, ELogPlace.CharacterUpgrade);
			SoundManager.PlayCoinSound();

			collectedCharacterIndexLevelDict[_index] = level+1;
			Utility.saveDictionary(COLLECTED_CHARACTER_LEVEL_INDEX_PATH, collectedCharacterIndexLevelDict);
			
			Dictionary<string, object> userInfoDic = new Dictionary<string, object>();
			userInfoDic.Add("characterIndex", _index);	
			
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Upgraded, userInfoDic);
			
			if (FacebookManager.Instance.IsLogin()) {
				List<string> charactersUpdateList = new List<string>();
				int character = _index;
				int nextLevel = level+1;
				string characterString = String.Format("{0};{1}", character, nextLevel);
				charactersUpdateList.Add(characterString);
			
				SceneSingleton<NetworkHandler>.Instance.updateCharactersForMobile( FacebookManager.Instance.fb_id, charactersUpdateList, (NetworkResult t)=>{
					NetworkHandlerCallback.onUpdateCharactersForMobile( t );
				} );
			
				SceneSingleton< NetworkHandler >.Instance.updatePropertyForMobile( FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, ( NetworkResult t ) => {
					NetworkHandlerCallback.onUpdatePropertyForMobile( t );
				} );
			}
		}
		// Returns true once the upgrade is started, even before the server answers in the canvas
		// build.
		return true;
	}
}

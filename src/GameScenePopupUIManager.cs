/*
 * Turns game-scene notifications into popups. Awake subscribes every handler to the scene's
 * NotificationCenter and picks this stage's guide entry from a CSV. Each handler clones a prefab
 * under popupParentObject with NGUITools.AddChild, and most of them record the clone in
 * currentAppearedPopup. A few handlers also keep the clone in a private field so that a later
 * close notification can destroy it. A failed stage offers more moves first, and a cancel or a
 * missing item list leads to the result-status popup, whose close notification opens the result
 * and rank popups; star stages and hard maps use their own prefab variants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public partial class GameScenePopupUIManager : SceneSingleton<GameScenePopupUIManager>
{
	// Popup 컨테이너
	public GameObject popupParentObject;

	// 인게임 미션 결과 팝업 샘플
	public GameObject gameMissionPopupSample;
	/// <summary>
	/// Set by OnGameSceneInitializeFinish and read by OnPopupActionClosedGameMissionPopup to
	/// destroy the shown mission popup.
	/// </summary>
	private GameMissionPopup gameMissionPopup = null;

	// 게임 결과 팝업 샘플
	public OutGamePopup outGamePopupSample;
	/// <summary>
	/// Star-stage variant of the exit popup, picked over outGamePopupSample when IsStarStage is
	/// true.
	/// </summary>
	public OutGamePopup outGameStarStagePopupPrefab;
	/// <summary>
	/// Result popup for maps whose HardLevel is 0; any other HardLevel uses
	/// gameResultHardPopupSample.
	/// </summary>
	public ResultPopup gameResultPopupSample;
	public ResultPopup gameResultHardPopupSample;
	/// <summary>
	/// Star-stage result popup; the result handler looks for a ResultPopup component on its clone
	/// and stops early if there is none.
	/// </summary>
	public StarStageResultPopup starStageResultPopupPrefab;
	/// <summary>
	/// Used on retry; like the result popups, the hard variant below is chosen when the map's
	/// HardLevel is not 0.
	/// </summary>
	public GameStartPopup gameStartPopupSample;
	public GameStartPopup gameStartHardPopupSample;

	/// <summary>
	/// Its mainPopup is assigned on this sample object right before each clone is made in the
	/// result and retry handlers.
	/// </summary>
	public StageRankPopup stageRankPopupSample;

	/// <summary>
	/// Which of these two is cloned on stage failure depends on IsStarStage; item data is only
	/// passed when the clone has a BuyMoreChancePopup component.
	/// </summary>
	public BuyMoreChancePopup buyMoreChancePopupSample;
	public StarStageBuyMoreChancePopup starStageBuyMoreChancePopupSample;

	// 아템 구매 완료 팝업 샘플
	public GameObject buyCompletePopupSample;
	/// <summary>
	/// Set by OnItemBuyCompleted and destroyed when the buy-complete close notification arrives.
	/// </summary>
	private BuyCompletePopup buyCompletePopup;

	// 게임 결과 상태 보여주는 팝업 샘플
	public GameObject gameResultStatusPopupSample;
	/// <summary>
	/// Set by CreateGameResultStatusPopup; its close notification destroys it and opens the result
	/// popup.
	/// </summary>
	private GameResultStatusPopup gameResultStatusPopup;

	// 아이템 구매 팝업 샘플
	public ItemBuyComponent itemBuyComponentSample;
	/// <summary>
	/// Created on the first click on an item the user lacks; later clicks reuse it and only swap in
	/// the new item's data.
	/// </summary>
	private ItemBuyComponent itemBuyComponent = null;

	// 캐릭터 선택(변경) 팝업
	public CharacterSelectPopup characterSelectPopupSample;
	/// <summary>
	/// Cloned by On_Character_Unlocked, which queues the popup that was showing before it.
	/// </summary>
	public CharacterCollectPopup characterCollectPopupSample;

	// 스킬 구매 팝업 - 초기 한번만
	public BuyCharacterSkillPopup buyCharacterSkillPopupSample;

	/// <summary>
	/// Shared shop popup; the life, gem and coin shortage handlers open it on a different section.
	/// </summary>
	public GeneralShopPopup generalShopPopupPrefab;
	public GuidePopup guidePopupPrefab;

	/// <summary>
	/// The most recently cloned popup; On_Character_Unlocked hands it to PopupManager's queue
	/// before replacing it.
	/// </summary>
	public PopupBase currentAppearedPopup;
	/// <summary>
	/// Optional; both free-life paths check it for null before opening it.
	/// </summary>
	public FreeLifePopup freeLifePopupPrefab;
	public InviteFriendsPopup inviteFriendPopupPrefab;

	// 가이드 팝업 데이터
	private List<GuidePopupData> guidePopupDataList;
	/// <summary>
	/// Guide row for the last played stage, or null when no row matches. It is set back to null
	/// once shown, so the guide appears at most once per scene.
	/// </summary>
	public GuidePopupData guidePopupData;


	/// <summary>
	/// Registers the observers, then scans the guide CSV for the first row whose StageNumber equals
	/// LastPlayedStageNumber. For example, with rows for stages 1, 3 and 3 and a last played stage
	/// of 3, the first stage-3 row is kept and the scan stops.
	/// </summary>
	private void Awake()
	{
		///< notification center from SceneSigleton
		var notificationCenter = SceneSingleton<NotificationCenter>.Instance;

		notificationCenter.AddObserver(OnGameSceneInitializeFinish, Message.GameScene_Initialize_Finish);
		notificationCenter.AddObserver(OnPopupActionClosedGameMissionPopup, Message.PopupAction_Closed_GameMissionPopup);
		notificationCenter.AddObserver(OnPopupActionClosedBuyCompletePopup, Message.PopupAction_Closed_BuyCompletePopup);
		notificationCenter.AddObserver(OnPopupActionClosedGameResultStatusPopup, Message.PopupAction_Closed_GameResultStatusPopup);
		notificationCenter.AddObserver(OnPopupActionCancelBuyMoreChancePopup, Message.PopupAction_Cancel_BuyMoreChancePopup);

		notificationCenter.AddObserver(OnGameScenePopupManagerExitStage, Message.GameScenePopupManager_ExitStage);
		notificationCenter.AddObserver(OnGameScenePopupManagerClearStage, Message.GameScenePopupManager_ClearStage);
		notificationCenter.AddObserver(OnGameScenePopupManagerFailStage, Message.GameScenePopupManager_FailStage);
		notificationCenter.AddObserver(OnGameScenePopupManagerRetryStage, Message.GameScenePopupManager_RetryStage);

		notificationCenter.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
		notificationCenter.AddObserver(OnItemBuyCompleted, Message.Item_Buy_Completed);
		notificationCenter.AddObserver(On_Item_Button_Clicked_Not_Have_Item, Message.Item_Button_Clicked_Not_Have_Item);
		notificationCenter.AddObserver(On_Character_Button_Clicked, Message.Character_Button_Clicked);
		notificationCenter.AddObserver(On_Character_Unlocked, Message.Character_Unlocked);
		notificationCenter.AddObserver(On_Character_Skill_Button_Clicked, Message.Character_Skill_Button_Clicked);
		notificationCenter.AddObserver(On_Out_Of_Life, Message.Out_Of_Life);
		notificationCenter.AddObserver(On_Out_Of_Gem, Message.Out_Of_Gem);
		notificationCenter.AddObserver(On_Out_Of_Coin, Message.Out_Of_Coin);
		notificationCenter.AddObserver(On_StageRankPopup_InviteFriendButton_Clicked, Message.StageRankPopup_InviteFriendButton_Clicked);

		// A failed shuffle ends play as a loss through the same status popup used for failed
		// stages.
		notificationCenter.AddObserver(On_TileManager_Shffle_Fail, Message.TileManager_Shuffle_Fail);


		guidePopupDataList = CSVReader.Read<GuidePopupData>("CSV/guidePopupdata");
		int currentStageIndex = UserDataManager.Instance.LastPlayedStageNumber;

		guidePopupData = null;
		for (int i = 0; i < guidePopupDataList.Count; ++i ) {
			GuidePopupData p = guidePopupDataList[i];
			if(p.StageNumber == currentStageIndex) {
				guidePopupData = p;
				break;
			}
		}
	}

	//------------------------------------------------------------------------ state
	void Start () {
	}
	
	void Update () {
	}

	/// <summary>
	/// Called by name through Invoke in the result handler, so renaming it would stop that delayed
	/// call without any compile error.
	/// </summary>
	private void CreateFreeLifePopup()
	{
		GameObject go = NGUITools.AddChild(popupParentObject, freeLifePopupPrefab.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
	}

	/// <summary>
	/// Shared end-of-play popup: true for a cleared stage, false for a stage failure with no
	/// extra-move items, a cancelled extra-move offer or a failed shuffle. It calls Init, then
	/// SetGameEnded, then StartAnimation, mutes the BGM and plays the success or fail sound.
	/// </summary>
	private void CreateGameResultStatusPopup(bool succeedMode)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, gameResultStatusPopupSample);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
			gameResultStatusPopup = go.GetComponent<GameResultStatusPopup>();
			if(gameResultStatusPopup != null) {
				gameResultStatusPopup.Init();
				gameResultStatusPopup.SetGameEnded( succeedMode );
				gameResultStatusPopup.StartAnimation();

				BgmSoundManager.MuteBGM();
				if(succeedMode == true) {
					GameSceneSound.Instance.PlaySound(EGameSceneSound.ResultSuccess);
				}
				else {
					GameSceneSound.Instance.PlaySound(EGameSceneSound.ResultFail);
				}
			}
		}
	}


//	---------------------------------------------------------------
	void OnGameSceneInitializeFinish(Notification notification)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, gameMissionPopupSample);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
			gameMissionPopup = go.GetComponent<GameMissionPopup>();
			if(gameMissionPopup != null) {
				gameMissionPopup.Init();
				gameMissionPopup.StartAnimation();

				GameSceneSound.Instance.PlaySound(EGameSceneSound.BarAppear);
			}
		}
	}

	void OnPopupActionClosedGameMissionPopup(Notification notification)
	{
		if(gameMissionPopup != null) {
			Destroy(gameMissionPopup.gameObject);
		}
	}

	void OnPopupActionClosedBuyCompletePopup(Notification notification)
	{
		if(buyCompletePopup != null) {
			Destroy(buyCompletePopup.gameObject);
		}
	}

	/// <summary>
	/// Replaces the closed status popup with the result popup for the stage type and difficulty.
	/// Non-star stages also get a rank popup, and stage 2 can queue a free-life offer.
	/// </summary>
	void OnPopupActionClosedGameResultStatusPopup(Notification notification)
	{
		BgmSoundManager.MuteBGM();

		if(gameResultStatusPopup != null) {
			Destroy(gameResultStatusPopup.gameObject);
		}

		// The status popup must send a bool under "isSucceed"; the cast throws if the key is
		// missing or holds another type.
		bool isSucceed = (bool)notification.userInfo["isSucceed"];

		RawMapData rawMapData = SceneSingleton<GameManager>.Instance.rawMapData;
		// Map data is looked up through the GameManager's raw map index; its HardLevel picks
		// normal or hard prefabs.
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(rawMapData.index);
		
		GameObject go;
		
		if(UserDataManager.Instance.IsStarStage == true) {
			go = NGUITools.AddChild(popupParentObject, starStageResultPopupPrefab.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		} 
		else {
			if(mapData.HardLevel == 0) {
				go = NGUITools.AddChild(popupParentObject, gameResultPopupSample.gameObject);
				currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
			} 
			else {
				go = NGUITools.AddChild(popupParentObject, gameResultHardPopupSample.gameObject);
				currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
			}
		}
		
		ResultPopup resultPopup = go.GetComponent<ResultPopup>();
		// Without a ResultPopup component the handler returns, skipping both the rank popup and
		// the free-life offer.
		if(resultPopup == null) {
			return;
		}
		resultPopup.SetPopup(isSucceed);

		// Rank popup only for regular stages; it is cloned after the result popup and linked to it
		// through mainPopup.
		if(UserDataManager.Instance.IsStarStage == false) {
			stageRankPopupSample.mainPopup = resultPopup;
			GameObject g = NGUITools.AddChild(popupParentObject, stageRankPopupSample.gameObject);
			NGUITools.SetLayer(g.gameObject, LayerMask.NameToLayer("UI"));
			
			StageRankPopup stageRankPopup = g.GetComponent<StageRankPopup>();
			if(stageRankPopup != null) {
				stageRankPopup.SetStageIndex( mapData.Index );
			}
		}

		int freeUnlimitedCount = UserDataManager.Instance.FreeUnlimitLifeCount;
		int lastPlayedStageNumber = UserDataManager.Instance.LastPlayedStageNumber;
		// For example, after stage 2 with FreeUnlimitLifeCount 0, IsUsedUnlimitedLife false, a
		// free-life prefab set and not the canvas version, the offer appears after 0.5 seconds; at
		// stage 3, or with a count of 1, it does not.
		if(lastPlayedStageNumber == 2 && freeUnlimitedCount < 1 && UserDataManager.Instance.IsUsedUnlimitedLife == false && freeLifePopupPrefab != null && (Utility.IS_CANVAS_VERSION==false) ) {
			Invoke("CreateFreeLifePopup", 0.5f);
		}
	}

	void OnGameScenePopupManagerExitStage(Notification notification)
	{
		GameObject go = null;

		if(UserDataManager.Instance.IsStarStage == true) {
			go = NGUITools.AddChild(popupParentObject, outGameStarStagePopupPrefab.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		} 
		else {
			go = NGUITools.AddChild(popupParentObject, outGamePopupSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		}
		// NGUITools.SetLayer applies the "UI" layer to the clone and all of its children.
		NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

		
		OutGamePopup outGamePopup = go.GetComponent<OutGamePopup>();
		if(outGamePopup == null) {
			return;
		}
	}

	void OnGameScenePopupManagerClearStage(Notification notification)
	{
		int StageIndex = UserDataManager.Instance.LastPlayedStageNumber;

		// A cleared stage skips the extra-move offer and goes straight to the success status
		// popup.
		CreateGameResultStatusPopup(true);
	}

	/// <summary>
	/// Offers extra moves on failure, priced from the AddMoreMoveWhenFail item list according to
	/// how many times the game has been lost.
	/// </summary>
	void OnGameScenePopupManagerFailStage(Notification notification)
	{
		GameObject go = null;
		if(UserDataManager.Instance.IsStarStage == true) {
			go = NGUITools.AddChild(popupParentObject, starStageBuyMoreChancePopupSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		} 
		else {
			go = NGUITools.AddChild(popupParentObject, buyMoreChancePopupSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		}
		NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

		BuyMoreChancePopup buyMoreChancePopup = go.GetComponent<BuyMoreChancePopup>();
		if(buyMoreChancePopup != null) {
			List<ItemMetaData> dataList = Singleton<GameDataManager>.Instance.GetAllEtcItemDatas( EAfterItemType.AddMoreMoveWhenFail );
			// With no extra-move items configured, the fail status popup is also opened.
			if( dataList == null || dataList.Count <= 0 ) {
				CreateGameResultStatusPopup(false);
				return;
			}

			// The game-over count picks the list entry, clamped at both ends. With 3 entries,
			// gameOverCount 1 gives index 0, 5 gives 2, and 0 gives -1, which is raised to 0.
			int index = GameStatusManager.Instance.gameOverCount - 1;
			if( index > dataList.Count - 1 ) {
				index = dataList.Count - 1;
			}
			if( index < 0 ) {
				index = 0;
			}

			ItemMetaData dataMeta = dataList[index];
			buyMoreChancePopup.setEtcData(dataMeta);
		}
	}

	/// <summary>
	/// Reopens the start popup for the current map on retry, paired with a rank popup in the same
	/// way the result handler pairs them.
	/// </summary>
	void OnGameScenePopupManagerRetryStage(Notification notification)
	{
		RawMapData rawMapData = SceneSingleton<GameManager>.Instance.rawMapData;
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(rawMapData.index);
		
		GameObject go;

		if(mapData.HardLevel == 0) {
			go = NGUITools.AddChild(popupParentObject, gameStartPopupSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		} 
		else {
			go = NGUITools.AddChild(popupParentObject, gameStartHardPopupSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		}
		NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

		GameStartPopup startPopup = go.GetComponent<GameStartPopup>();
		if(startPopup != null) {
			startPopup.setMapData(mapData);
		}

		stageRankPopupSample.mainPopup = startPopup;
		GameObject g = NGUITools.AddChild(popupParentObject, stageRankPopupSample.gameObject);
		NGUITools.SetLayer(g.gameObject, LayerMask.NameToLayer("UI"));

		StageRankPopup stageRankPopup = g.GetComponent<StageRankPopup>();
		if(stageRankPopup != null) {
			stageRankPopup.SetStageIndex( mapData.Index );
		}
	}

//	---------------------------------------------------------------
	void On_GameManager_State_Changed(Notification notification)
	{
		// With no guide row, or one already shown, state changes are ignored.
		if(guidePopupData == null) {
			return;
		}

		// The sender must put a GameManager.GameState under "current".
		GameManager.GameState newState = (GameManager.GameState)notification.userInfo["current"];

		switch (newState)
		{
		// The guide is shown on entering Input, the state in which the player can act; clearing
		// guidePopupData keeps later Input states from showing it again.
		case GameManager.GameState.Input:
				if(guidePopupData != null) {
					GameObject go = NGUITools.AddChild(popupParentObject, guidePopupPrefab.gameObject);
					if(go!=null) {
						GuidePopup guidePopup = go.GetComponent<GuidePopup>();
						guidePopup.Set(guidePopupData);
						guidePopupData = null;
					}
				}
			break;

		default:
			break;
		}
	}

	void OnItemBuyCompleted(Notification notification)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, buyCompletePopupSample);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

			buyCompletePopup = go.GetComponent<BuyCompletePopup>();
			
			if(buyCompletePopup != null) {
				// The popup text comes from the "purchase_completed" localization key.
				string text = Localization.Get("purchase_completed");
				buyCompletePopup.ShowPopup( text );
			}
		}
	}

	void OnPopupActionCancelBuyMoreChancePopup(Notification notification)
	{
		CreateGameResultStatusPopup(false);
	}

	/// <summary>
	/// Opens or retargets the item-buy component for the clicked item; "itemType" must hold an
	/// EItemUID.
	/// </summary>
	void On_Item_Button_Clicked_Not_Have_Item(Notification notification)
	{
		EItemUID itemType = (EItemUID)notification.userInfo["itemType"];
		ItemMetaData itemMetaData = Singleton<GameDataManager>.Instance.GetItemData(itemType);

		if(itemBuyComponent == null) {
			GameObject go = NGUITools.AddChild(popupParentObject, itemBuyComponentSample.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

			if(go != null) {
				NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
				itemBuyComponent = go.GetComponent<ItemBuyComponent>();
				
				if(itemBuyComponent != null) {
					itemBuyComponent.SetItemData(itemMetaData);
					itemBuyComponent.ItemImageSrc = itemMetaData.IconSpriteName;
				}
			}
		}
		else {
			itemBuyComponent.SetItemData(itemMetaData);
			itemBuyComponent.ItemImageSrc = itemMetaData.IconSpriteName;
		}
	}

	/// <summary>
	/// Opens character selection; apart from the layer, the popup is left to set itself up.
	/// </summary>
	void On_Character_Button_Clicked(Notification notification)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, characterSelectPopupSample.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
			
			CharacterSelectPopup characterSelectPopup = go.GetComponent<CharacterSelectPopup>();
			
			if(characterSelectPopup != null) {
			}
		}
	}

	/// <summary>
	/// Shows the collect popup for the unlocked character. Any popup that was showing is queued in
	/// PopupManager, and the new popup becomes the current one.
	/// </summary>
	void On_Character_Unlocked(Notification notification)
	{
		int characterIndex = (int)notification.userInfo["characterIndex"];

		GameObject go = NGUITools.AddChild(popupParentObject, characterCollectPopupSample.gameObject);
		if(go != null) {
			if(currentAppearedPopup != null) {
				PopupManager.Instance.AddPopupInQueue(currentAppearedPopup);
			}
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

			CharacterCollectPopup characterCollectPopup = go.GetComponent<CharacterCollectPopup>();

			if(characterCollectPopup != null) {
				CharacterData characterData = Singleton<CharacterManager>.Instance.GetCharacterData(characterIndex);
				// The raw data is looked up through the CharacterData's own Index, while the popup
				// receives the notification's characterIndex.
				RawCharacterData rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(characterData.Index);
				characterCollectPopup.SetRawCharacterData(characterIndex, rawCharacterData);
			}
		}
	}

	/// <summary>
	/// Offers free life instead of the shop while MaxReachedStageNumber is below
	/// Config.FREE_UNLIMIT_LIFE_STAGE, fewer than 2 free offers are used, life is 0, a prefab
	/// exists and this is not the canvas version. For example, count 1 with 0 life still gets the
	/// offer, while count 2 opens the shop on the life section.
	/// </summary>
	void On_Out_Of_Life(Notification notification)
	{
		int lastUnlockWhenStageOvered = UserDataManager.Instance.MaxReachedStageNumber;
		int freeUnlimitedCount = UserDataManager.Instance.FreeUnlimitLifeCount;
		int currentLife = UserDataManager.Instance.CurrentLife;

		if(lastUnlockWhenStageOvered < Config.FREE_UNLIMIT_LIFE_STAGE && freeUnlimitedCount < 2 && currentLife == 0 && freeLifePopupPrefab != null && (Utility.IS_CANVAS_VERSION==false) ) {
			CreateFreeLifePopup();
		} 
		else {
			GameObject go = NGUITools.AddChild(popupParentObject, generalShopPopupPrefab.gameObject);
			currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

			if(go != null) {
				NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
				
				GeneralShopPopup generalShopPopup = go.GetComponent<GeneralShopPopup>();
				
				if(generalShopPopup != null) {
					generalShopPopup.ShowLife();
				}
			}
		}
	}

	/// <summary>
	/// Opens the shared shop on its gem section.
	/// </summary>
	void On_Out_Of_Gem(Notification notification)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, generalShopPopupPrefab.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
			
			GeneralShopPopup generalShopPopup = go.GetComponent<GeneralShopPopup>();
			
			if(generalShopPopup != null) {
				generalShopPopup.ShowGem();
			}
		}
	}

	/// <summary>
	/// Opens the shared shop on its coin section.
	/// </summary>
	void On_Out_Of_Coin(Notification notification)
	{
		GameObject go = NGUITools.AddChild(popupParentObject, generalShopPopupPrefab.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
			
			GeneralShopPopup generalShopPopup = go.GetComponent<GeneralShopPopup>();
			
			if(generalShopPopup != null) {
				generalShopPopup.ShowCoin();
			}
		}
	}

	/// <summary>
	/// Does nothing when no invite prefab is set.
	/// </summary>
	private void On_StageRankPopup_InviteFriendButton_Clicked(Notification notification)
	{
		if(inviteFriendPopupPrefab == null) {
			return;
		}

		GameObject go = NGUITools.AddChild(popupParentObject, inviteFriendPopupPrefab.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;
		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));
		}
	}

	/// <summary>
	/// Handles a failed tile shuffle by showing the failed-game status popup.
	/// </summary>
	private void On_TileManager_Shffle_Fail(Notification notification)
	{
		CreateGameResultStatusPopup(false);
	}

}

/*
 * Side-appearing popup shown when leaving a stage. InitPopup fills a row of target icons by the
 * current map's stage type (boss, match or mission), posts an init notification and syncs the BGM
 * and SFX toggle sprites with OptionManager. Retry and OK both end in StageFail tracking and
 * GameStatusManager.ExitGame; retry then asks GameScenePopupManager, by notification, to restart
 * the stage, while OK loads the map scene. In the canvas build those steps wait for the server
 * afterGame call to succeed, and a failure is only logged. Outside the canvas build, the
 * star-stage variants credit the collected tokens before leaving.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutGamePopup : PopupSideAppear {

	public UISprite modeSprite;

	/// <summary>
	/// Target icons and the check marks beside them. The result list is indexed with the same
	/// positions as the target list, so it needs at least as many entries.
	/// </summary>
	public GameObject uiTagetSpriteGroup;
	public List<UISprite> uiMissionTargetSpriteList;
	public List<UISprite> uiMissionTargetResultSpriteList;


	/// <summary>
	/// Icon and background sprites of the BGM and SFX toggles, renamed by ResetBanSprites to match
	/// the current options.
	/// </summary>
	public UISprite bgmIconSprite;
	public UISprite bgmBgSprite;
	public UISprite sfxIconSprite;
	public UISprite sfxBgSprite;

	
	protected override void InitPopup()
	{
		base.InitPopup();
		
		// The stage type comes from GameDataManager's MapData, looked up by the raw map index,
		// while the target lists themselves are read from the raw map data.
		RawMapData rawMapData = SceneSingleton<GameManager>.Instance.rawMapData;
		MapData mapData = Singleton<GameDataManager>.Instance.GetMapData(rawMapData.index);

		//스테이지 목표 정보
		if(mapData.StageType == EStageType.Boss){
			//보스스테이지
			SetEnemyData(SceneSingleton<GameManager>.Instance.rawMapData.enemyData);
		}else if(mapData.StageType == EStageType.Match) {
			//매치형스테이지
			SetMissionMatchData(SceneSingleton<GameManager>.Instance.rawMapData.missionMatchDataList);
		}else{
			//미션형스테이지
			SetMissionData(SceneSingleton<GameManager>.Instance.rawMapData.missionObjectDataList);

		}
		

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.OutGamePopup_Init);

		ResetBanSprites();

	}
	/// <summary>
	/// Picks on or off sprite names from the current BGM and SFX flags, and both toggles share the
	/// same on/off background sprites. Runs at init and after each toggle, so the icons follow the
	/// stored option.
	/// </summary>
	private void ResetBanSprites(){

		bool isBGM = OptionManager.Instance.BGM;
		bool isSFX = OptionManager.Instance.SFX;
		
		string bgmSpriteName = isBGM? "icon_option_bgm_on":"icon_option_bgm_off";
		bgmIconSprite.spriteName = bgmSpriteName;

		string bgmBgName = isBGM? "btn_option_bg_on":"btn_option_bg_off";
		bgmBgSprite.spriteName = bgmBgName;
		
		string sfxSpriteName = isSFX? "icon_option_sound_on":"icon_option_sound_off";
		sfxIconSprite.spriteName = sfxSpriteName;
		
		string sfxBgName = isSFX? "btn_option_bg_on":"btn_option_bg_off";
		sfxBgSprite.spriteName = sfxBgName;
	}
	
	/// <summary>
	/// In the canvas build the stage is first reported to the server as a loss (gameClear false,
	/// playTime 1, zero coin and gem). retryGame runs only inside the callback, when onAfterPlay
	/// reports success, and the loading panel is hidden either way. Other builds retry immediately.
	/// </summary>
	public void popupRetryClicked()
	{
		int stageIndex = SceneSingleton<GameManager>.Instance.rawMapData.index + 1;
		int characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
		
		if(Utility.IS_CANVAS_VERSION)
		{	
			Debug.Log("AfterPlay");
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			
			bool gameClear = false;
			int playTime = 1;
			bool isMovePortal = false;
			bool isPlaySelectedStage = true;
			int curCoin = 0;
			int curGem = 0;
			
			
			SceneSingleton<NetworkHandler>.Instance.afterGame(
				isMovePortal, 
				isPlaySelectedStage, 
				SceneSingleton<GameManager>.Instance.rawMapData.index, 
				curCoin, 
				curGem, 
				gameClear, 
				playTime, 
				
				delegate(NetworkResult t) {
				
				LoadingPanel.Hide();
				
				bool success = NetworkHandlerCallback.onAfterPlay(t);
				if(success){
					Debug.Log("After Play Success");
					retryGame();
				}else{
					Debug.Log("After Play Fail!");
				}
			});

		}
		else
		{
			retryGame();
		}
		
	}
	
	/// <summary>
	/// Same server report as popupRetryClicked, but success leads to exitGame instead of retryGame.
	/// </summary>
	public void popupOKClicked()
	{
		int stageIndex = SceneSingleton<GameManager>.Instance.rawMapData.index + 1;
		int characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
		
		if(Utility.IS_CANVAS_VERSION)
		{
			Debug.Log("AfterPlay");
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			
			bool gameClear = false;
			int playTime = 1;
			bool isMovePortal = false;
			bool isPlaySelectedStage = true;
			int curCoin = 0;
			int curGem = 0;
			
			
			SceneSingleton<NetworkHandler>.Instance.afterGame(
				isMovePortal, 
				isPlaySelectedStage, 
				SceneSingleton<GameManager>.Instance.rawMapData.index, 
				curCoin, 
				curGem, 
				gameClear, 
				playTime, 
				
				delegate(NetworkResult t) {
				LoadingPanel.Hide();
				
				bool success = NetworkHandlerCallback.onAfterPlay(t);
				if(success){
					Debug.Log("After Play Success");
					exitGame();
				}else{
					Debug.Log("After Play Fail!");
				}
			});
		}
		else
		{
			exitGame();
		}
		
	}
	
	public void closeButtonClicked()
	{
		MoveOut(true);
	}
	
	
	/// <summary>
	/// Records a stage failure, ends the running game and marks the popup to be destroyed on its
	/// next MoveOutAuto. The restart itself is left to the notified GameScenePopupManager.
	/// </summary>
	private void retryGame(){
		SceneSingleton<UserDataTrackingManager>.Instance.StageFail(SceneSingleton<GameManager>.Instance.rawMapData.index);
		
		GameStatusManager.Instance.ExitGame();

		willBeDestroyed= true;
		
		//기존 팝업이 종료된 후 재시작하게 GameScenePopupManager에 메세지를 보낸다.
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameScenePopupManager_RetryStage);

	}
	
	/// <summary>
	/// Records a stage failure, ends the game and switches straight to the Mobile_Map scene.
	/// </summary>
	private void exitGame(){
		SceneSingleton<UserDataTrackingManager>.Instance.StageFail(SceneSingleton<GameManager>.Instance.rawMapData.index);
		
		GameStatusManager.Instance.ExitGame();
		SceneTransformManager.MoveScene( "Mobile_Map" );
		
	}

	/// <summary>
	/// Hides every target and result slot, then copies the mission objects into a fresh MissionData
	/// and shows one icon per entry of its missionDict.
	/// </summary>
	public void SetMissionData(List<MissionObjectData> missionObjectDataList)
	{
		UnityEngine.Debug.Log("SetMissionData()");

		for(int i = 0; i < uiMissionTargetSpriteList.Count; i++){
			uiMissionTargetSpriteList[i].gameObject.SetActive(false);
			uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
		}

		MissionData missionData = new MissionData();
		
		for(int i = 0; i < missionObjectDataList.Count; i++)
		{
			MissionObjectData cloneMissionObjectData = missionObjectDataList[i];
			missionData.Add(cloneMissionObjectData);
		}
		
		int missionSpriteIndex = 0;
		
		foreach(MissionObjectData missionObjectData in missionData.missionDict.Values)
		{
			// Each icon is set to its native pixel size and then scaled to 75%; for example, 64x64
			// becomes 48x48, and the int cast truncates any fraction.
			uiMissionTargetSpriteList[missionSpriteIndex].spriteName = MissionData.GetMissionSpriteName(missionObjectData.uid);
			uiMissionTargetSpriteList[missionSpriteIndex].gameObject.SetActive(true);
			uiMissionTargetSpriteList[missionSpriteIndex].MakePixelPerfect();
			uiMissionTargetSpriteList[missionSpriteIndex].width = (int) (uiMissionTargetSpriteList[missionSpriteIndex].width * 0.75f);
			uiMissionTargetSpriteList[missionSpriteIndex].height = (int) (uiMissionTargetSpriteList[missionSpriteIndex].height * 0.75f);

			// Progress is read by uid from MissionManager's live mission data, not from the copy
			// built above. A check shows once currentCount reaches maxCount, and a red check shows
			// otherwise.
			int successCount = SceneSingleton<MissionManager>.Instance.GetMissionData().missionDict[missionObjectData.uid].currentCount;
			int targetCount = SceneSingleton<MissionManager>.Instance.GetMissionData().missionDict[missionObjectData.uid].maxCount;
			
			uiMissionTargetResultSpriteList[missionSpriteIndex].gameObject.SetActive(true);
			
			if(successCount >= targetCount){
				uiMissionTargetResultSpriteList[missionSpriteIndex].spriteName = "check";
			}else{
				uiMissionTargetResultSpriteList[missionSpriteIndex].spriteName = "check_red";
			}
			
		
			uiMissionTargetResultSpriteList[missionSpriteIndex].MakePixelPerfect();
			uiMissionTargetResultSpriteList[missionSpriteIndex].width = (int) (uiMissionTargetSpriteList[missionSpriteIndex].width * 0.75f);
			uiMissionTargetResultSpriteList[missionSpriteIndex].height = (int) (uiMissionTargetSpriteList[missionSpriteIndex].height * 0.75f);
			
			missionSpriteIndex++;
		}
		
		
		//미션카운트 수에 따라 재배열
		if(missionSpriteIndex > 0){
			// Every slot shifts right by half the gap between the first two slots for each unused
			// slot, which centers the visible icons. Example: 4 slots at x 0, 100, 200, 300 with 2
			// missions gives diff 2 and gap 50, so all move 100 right, and the visible icons sit
			// at 100 and 200 around the same center of 150.
			int diff = uiMissionTargetSpriteList.Count - missionSpriteIndex;
			
			float spriteGap = uiMissionTargetSpriteList[1].transform.localPosition.x - uiMissionTargetSpriteList[0].transform.localPosition.x;
			spriteGap = spriteGap/2;
		
			//sprite 갯수가 줄어든만큼 위치를 오른쪽으로 옮겨준다.
			for(int i = 0; i < uiMissionTargetSpriteList.Count;i++)
			{
				uiMissionTargetSpriteList[i].transform.localPosition += Vector3.right * spriteGap * (float) diff;
			}
			
		}
		
		
		
	}
	
	
	
	/// <summary>
	/// Boss-stage variant: one icon per block uid in the enemy's missionBlockList, with the same
	/// 75% sizing and centering shift as SetMissionData.
	/// </summary>
	public void SetEnemyData(EnemyData enemyData)
	{
		
		int missionSpriteIndex = 0;
		
		for(int i = 0; i < uiMissionTargetSpriteList.Count; i++){
			uiMissionTargetSpriteList[i].gameObject.SetActive(false);
			uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
		}
		
		for(int i = 0 ; i < enemyData.missionBlockList.Count; ++i)
		{
			string missionBlockUID = enemyData.missionBlockList[i];
			
			uiMissionTargetSpriteList[missionSpriteIndex].spriteName = MissionData.GetMissionSpriteName(missionBlockUID);
			uiMissionTargetSpriteList[missionSpriteIndex].gameObject.SetActive(true);
			uiMissionTargetSpriteList[missionSpriteIndex].MakePixelPerfect();
			uiMissionTargetSpriteList[missionSpriteIndex].width = (int) (uiMissionTargetSpriteList[missionSpriteIndex].width * 0.75f);
			uiMissionTargetSpriteList[missionSpriteIndex].height = (int) (uiMissionTargetSpriteList[missionSpriteIndex].height * 0.75f);
			
			//enemydata에서는 몇개 잡는지 정보를 주지 않는다. 클리어조건 체크가 안되므로 표시를 비 활성화. 
			uiMissionTargetResultSpriteList[missionSpriteIndex].gameObject.SetActive(false);
			
			missionSpriteIndex++;
		}
		
		//미션카운트 수에 따라 재배열
		if(missionSpriteIndex > 0){
			int diff = uiMissionTargetSpriteList.Count - missionSpriteIndex;
			
			float spriteGap = uiMissionTargetSpriteList[1].transform.localPosition.x - uiMissionTargetSpriteList[0].transform.localPosition.x;
			spriteGap = spriteGap/2;
			
			//sprite 갯수가 줄어든만큼 위치를 오른쪽으로 옮겨준다.
			for(int i = 0; i < uiMissionTargetSpriteList.Count;i++)
			{
				uiMissionTargetSpriteList[i].transform.localPosition += Vector3.right * spriteGap * (float) diff;
			}	
		}
	}
	
	
	/// <summary>
	/// Match stages show a single book icon in the first slot, placed at the local origin (index 0
	/// times the 70 spacing). A check appears when MissionMatchManager's current match index has
	/// reached the number of match entries; for example, 3 entries and index 3 give a check, while
	/// index 2 gives a red one.
	/// </summary>
	public void SetMissionMatchData(List<MissionMatchData> missionMatchDataList)
	{
		UnityEngine.Debug.Log("SetMissionMatchData()");
		
		for(int i = 0; i < uiMissionTargetSpriteList.Count; i++){
			uiMissionTargetSpriteList[i].gameObject.SetActive(false);
			uiMissionTargetResultSpriteList[i].gameObject.SetActive(false);
		}
		
		int missionMatchSpriteIndex = 0;
		float spriteX = 70f; // 스프라이트 간격
		
		uiMissionTargetSpriteList[missionMatchSpriteIndex].spriteName = "book_" + "0";
		uiMissionTargetSpriteList[missionMatchSpriteIndex].gameObject.SetActive(true);
		uiMissionTargetSpriteList[missionMatchSpriteIndex].MakePixelPerfect();
		uiMissionTargetSpriteList[missionMatchSpriteIndex].width = (int) (uiMissionTargetSpriteList[missionMatchSpriteIndex].width * 0.75f);
		uiMissionTargetSpriteList[missionMatchSpriteIndex].height = (int) (uiMissionTargetSpriteList[missionMatchSpriteIndex].height * 0.75f);
		uiMissionTargetSpriteList[missionMatchSpriteIndex].transform.localPosition = new Vector3(missionMatchSpriteIndex * spriteX,0,0);
		
		int successCount = SceneSingleton<MissionMatchManager>.Instance.currentMissionMatchDataIndex;
		int targetCount = missionMatchDataList.Count;
		
		uiMissionTargetResultSpriteList[missionMatchSpriteIndex].gameObject.SetActive(true);
		
		if(successCount >= targetCount){
			uiMissionTargetResultSpriteList[missionMatchSpriteIndex].spriteName = "check";
		}else{
			uiMissionTargetResultSpriteList[missionMatchSpriteIndex].spriteName = "check_red";
		}
		
		
		uiMissionTargetResultSpriteList[missionMatchSpriteIndex].MakePixelPerfect();
		
	}
	
	
	
	
	public void popupRetryClickedForStarStage()
	{
		if(Utility.IS_CANVAS_VERSION)
		{
			Debug.Log("AfterPlayForStarStage");
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			int playTime = SceneSingleton<MissionManager>.Instance.collectedToken;
		}
		else
		{
			// Outside the canvas build, this run's collected tokens are added to the user's token
			// balance before retrying. The gem, coin and token totals go to the server only when
			// FacebookManager reports a login.
			int currentEarnedToken = SceneSingleton<MissionManager>.Instance.collectedToken;
			UserDataManager.Instance.AddMoney(ECurrencyType.Token,currentEarnedToken);
			retryGame();
			
			if(FacebookManager.Instance.IsLogin())
			{
				SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(
					FacebookManager.Instance.fb_id, 
					UserDataManager.Instance.Gem,
					UserDataManager.Instance.Coin,
					UserDataManager.Instance.Token,
					delegate(NetworkResult t) {
						NetworkHandlerCallback.onUpdatePropertyForMobile(t);
					});
			}
			
		}

		
	}
	
	public void popupOKClickedForStarStage()
	{
		if(Utility.IS_CANVAS_VERSION)
		{
			Debug.Log("AfterPlayForStarStage");
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			int playTime = SceneSingleton<MissionManager>.Instance.collectedToken;

		}
		else
		{
			// Same token credit as the retry variant, but the property update is sent without a
			// login check, and exitGame runs right after issuing it without waiting for the
			// callback.
			int currentEarnedToken = SceneSingleton<MissionManager>.Instance.collectedToken;
			UserDataManager.Instance.AddMoney(ECurrencyType.Token, currentEarnedToken);
			SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(
				FacebookManager.Instance.fb_id, 
				UserDataManager.Instance.Gem,
				UserDataManager.Instance.Coin,
				UserDataManager.Instance.Token,
				delegate(NetworkResult t) {
					NetworkHandlerCallback.onUpdatePropertyForMobile(t);
				});
			
			exitGame();
		}

	}


	/// <summary>
	/// Each toggle flips the stored option and then redraws both toggles' sprites.
	/// </summary>
	public void sfxButtonClicked()
	{
		OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
		
		ResetBanSprites();
	}
	
	public void bgmButtonClicked()
	{
		
		OptionManager.Instance.BGM = !OptionManager.Instance.BGM;
		
		ResetBanSprites();
	}
}

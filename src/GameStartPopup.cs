/*
 * Drives the stage start popup. setMapData loads the stage's raw map, fills the target icons
 * according to stage type, animates the earned stars and shows the last played character.
 * Character selection reaches the popup through NotificationCenter observers: a collected
 * character enables the start button and fills the level and skill display, and a locked one hides
 * the button. startGame checks lives, records the chapter's star total and either asks the server
 * to start the stage or saves locally. It then reaches the game scene through move2GameScene,
 * which may first run the life-use animation coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStartPopup : PopupNormalBig {
	public UILocalizeValue stageLabelLocal;
	public UISprite goalSprite;
	public UISprite[] starSprite;
    public UILabel labelTagertText;
    public ItemUIComponent itemComponent;

	/// <summary>
	/// Set only by setMapData; startGame, delaySetStage and move2GameScene read it, so they need
	/// setMapData to have run first.
	/// </summary>
	MapData mData;
	RawMapData mRawMapData;

	public UIButton closeButton;

    public GameObject uiTagetSpriteGroup;
    public List<UISprite> uiMissionTargetSpriteList;

	public UISprite spriteCharacterImage;
	public GameObject objectCharacterUnlock;

	public UISprite spriteTitleBg;
	public UISprite spritePopupBg;

    public UIButton startButton;
    public GameObject lockedObject;

    public GameObject lifeUseEffect;

    public UILabel selectedCharacterLevelNameLabel;
    public GameObject selectedCharacterSkillObject;
    public UISprite skillSourceSprite;
    public UILabel skillSourceLabel;

    public UISprite skillTargetSprite;

    public MapData MapData {
        get {
            return mData;
        }
    }

    public RawMapData RawMapData {
        get {
            return mRawMapData;
        }
    }

    /// <summary>
    /// Observers added here are removed in OnDestroy; both handlers stay registered while the
    /// object exists, even while it is disabled.
    /// </summary>
    protected new void Awake() {
        base.Awake();

        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        nc.AddObserver(On_Character_Selected, Message.Character_Selected);
        nc.AddObserver(On_CharacterSelectItem_Selected, Message.CharacterSelectItem_Selected);

        selectedCharacterSkillObject.SetActive(false);
    }

    /// <summary>
    /// Each time the popup is shown, the start button and its locked overlay are hidden and the
    /// title prompts for a character, until a selection notification arrives.
    /// </summary>
    void OnEnable() {
        if ( startButton != null ) {
            startButton.gameObject.SetActive(false);
            lockedObject.SetActive(false);
        }

        selectedCharacterLevelNameLabel.text = Localization.Get("select_character_title");
    }
    
    public void OnDestroy() {
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;

        // The NotificationCenter instance is null-checked because it may already be gone when this
        // object is destroyed.
        if ( nc != null ) {
            nc.RemoveObserver(On_Character_Selected);
            nc.RemoveObserver(On_CharacterSelectItem_Selected);
        }
    }

    protected override void InitPopup() {
        Vector3 popupPosition = popupObject.transform.localPosition;
        // Shifts the popup up by 55 units before the base setup runs.
        popupObject.transform.localPosition = new Vector3(popupPosition.x, popupPosition.y + 55f, popupPosition.z);
        base.InitPopup();
    }

    /// <summary>
    /// Runs the base setup directly, without the 55-unit shift applied by the parameterless
    /// override.
    /// </summary>
    protected void InitPopup(bool isStarStage) {
        base.InitPopup();
    }

    public void setMapData(MapData _m) {
        mData = _m;
        mRawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(mData.RawMapDataFileName);
        itemComponent.SetRawData(mRawMapData);

        // Target icons depend on stage type: Boss uses the enemy's mission block list, Match shows
        // one fixed icon, and Normal, Monster and any other type use the mission object list.
        if( _m.StageType == EStageType.Normal ) {
            SetMissionData(mRawMapData.missionObjectDataList);
        } else if( _m.StageType == EStageType.Monster ) {
            SetMissionData(mRawMapData.missionObjectDataList);
        } else if( _m.StageType == EStageType.Boss ) {
            SetEnemyData(mRawMapData.enemyData);
        } else if( _m.StageType == EStageType.Match ) {
            SetMissionMatchData(mRawMapData.missionMatchDataList);
        } else {
            SetMissionData(mRawMapData.missionObjectDataList);
        }

        ///////// star

        int maxScore = UserDataManager.Instance.maxScore(_m.Index);
        int starCount = _m.GetStarCount(maxScore);

        // Stars are visited from index 2 down to 0, and a star is shown only when starCount
        // exceeds its index. For example, starCount 2 shows stars 0 and 1 and leaves star 2
        // transparent.
        for( int i = 0; i < 3; ++i ) {

            int iTemp = 2 - i;
            UISprite star = starSprite[iTemp];
            star.alpha = 0f;

            if( starCount > iTemp ) {

                int origWidth = star.width;
                int origHeight = star.height;

                // The star is shrunk to 1x1 and then grown back to its original size over 0.8
                // seconds.
                star.width = 1;
                star.height = 1;

                star.alpha = 1f;

                TweenSize.Begin(star, 0.8f, origWidth, origHeight);
            }
        }
        
        

        UpdateCharacterImage();

        // The stage label is set after a 0.06 second delay through Invoke by name, so
        // delaySetStage must keep that name.
        Invoke("delaySetStage", 0.06f);
    }

    public void SetMissionData(List<MissionObjectData> missionObjectDataList) {
        Debug.Log("SetMissionData()");
        // All slots are hidden first, so slots left over from an earlier stage with more targets
        // don't stay visible.
        for (int i = 0; i < uiMissionTargetSpriteList.Count; ++i)
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);

        MissionData missionData = new MissionData();

        for (int i = 0; i < missionObjectDataList.Count; ++i) {
            MissionObjectData missionObjectData = missionObjectDataList[i];
            missionData.Add(missionObjectData);
        }

        int count = 0;
        // One icon is shown per value in missionDict, not per raw list entry. The sprite list
        // needs at least that many slots.
        foreach (var missionObjectData in missionData.missionDict.Values) {

            uiMissionTargetSpriteList[count].spriteName = MissionData.GetMissionSpriteName(missionObjectData.uid);
            uiMissionTargetSpriteList[count].gameObject.SetActive(true);
            uiMissionTargetSpriteList[count].transform.localPosition = new Vector3(count * 40, 0, 0);
            count++;
        }
        // Centres the icon row: icons sit at x = 0, 40, 80 for three targets, and the group moves
        // to 3 / 2 * -40 + 20 = -40, so the icons end up at -40, 0 and 40.
        uiTagetSpriteGroup.transform.localPosition = new Vector3(missionData.missionDict.Count / 2f * -40f + 20, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }

    public void SetEnemyData(EnemyData enemyData) {
        int count = 0;
        for (int i = 0; i < uiMissionTargetSpriteList.Count; ++i)
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);

        for (int i = 0; i < enemyData.missionBlockList.Count; ++i) {
            string missionUID = enemyData.missionBlockList[i];
            uiMissionTargetSpriteList[count].spriteName = MissionData.GetMissionSpriteName(missionUID);
            uiMissionTargetSpriteList[count].gameObject.SetActive(true);
            uiMissionTargetSpriteList[count].transform.localPosition = new Vector3(count * 40, 0, 0);
            count++;
        }
        // Same centring rule as SetMissionData, based on the count of enemy mission blocks.
        uiTagetSpriteGroup.transform.localPosition = new Vector3(enemyData.missionBlockList.Count / 2f * -40f + 20, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }

    public void SetMissionMatchData(List<MissionMatchData> missionMatchDataList) {
        Debug.Log("SetMissionMatchData()");

        for (int i = 0; i < uiMissionTargetSpriteList.Count; ++i)
            uiMissionTargetSpriteList[i].gameObject.SetActive(false);

        int count = 0;
        // Match stages always show the single "book_0" icon at the centre, whatever the list
        // holds.
        uiMissionTargetSpriteList[count].spriteName = "book_0";
        uiMissionTargetSpriteList[count].gameObject.SetActive(true);
        uiMissionTargetSpriteList[count].MakePixelPerfect();
        uiMissionTargetSpriteList[count].transform.localPosition = new Vector3(count * 40, 0, 0);

        uiTagetSpriteGroup.transform.localPosition = new Vector3(0f, uiTagetSpriteGroup.transform.localPosition.y, uiTagetSpriteGroup.transform.localPosition.z);
    }

    protected void UpdateCharacterImage() {
        int characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
        // An index of -1 shows the character image in black with the unlock marker. An index with
        // no data is reset to character 0, and that character is shown instead.
        if( characterIndex != -1 ) {
            RawCharacterData data = Singleton<CharacterManager>.Instance.GetRawCharacterData(characterIndex);

            if (data == null) {
                Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex = 0;

                data = Singleton<CharacterManager>.Instance.GetRawCharacterData(0);
            }

            spriteCharacterImage.spriteName = data.full_image;
            spriteCharacterImage.color = Color.white;
            objectCharacterUnlock.SetActive(false);
        }
        else {
            spriteCharacterImage.color = Color.black;
            objectCharacterUnlock.SetActive(true);
        }
    }

	void delaySetStage() {
		// The label shows a 1-based stage number, so Index 0 displays as 1.
		stageLabelLocal.setStringWithValue(mData.Index + 1);
	}

    protected void move2GameScene() {
        // While lifeUseEffect is set, the coroutine runs first. It clears the field and calls this
        // method again, and the second call takes the else branch and loads the game scene.
        if (lifeUseEffect != null) {
            StartCoroutine("LifeUseEffectAnimationCoroutine");
        } else {
            int myStarCount = UserDataManager.Instance.maxScore(mData.Index);
            int starCount = mData.GetStarCount(myStarCount);
            int characterID = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
            MoveOut(true);

            GameStatusManager.Instance.StartGame();
            SceneTransformManager.MoveScene("Mobile_Game");
        }
    }

    void startGame() {
        MapSceneManager msm = SceneSingleton<MapSceneManager>.Instance;

        SoundManager.PlayMapSceneSound(EMapSceneSound.StartPopup_StartButton);

        // Play is allowed when lives stay non-negative after paying the stage cost, or when
        // unlimited life is active. For example, 1 life against a cost of 1 leaves 0, which is
        // allowed.
        bool isPossibleToPlay = (UserDataManager.Instance.CurrentLife - mData.LifeConsumption) >= 0 || UserDataManager.Instance.IsUsedUnlimitedLife;
        if( isPossibleToPlay ) {
            int stageIndex = mData.Index;
            List<MapData> mapDataList = Singleton<GameDataManager>.Instance.GetMapDataListByChapter(UserDataManager.Instance.CurrentChapterNumber);

            int prevStarNum = 0;
            UserDataManager USM = UserDataManager.Instance;
            // Adds up the stars of every stage in the current chapter and stores the total as both
            // the previous and the new chapter star count.
            foreach (var md in mapDataList) {
                int eachStarNum = USM.StageStarCount(md.Index);
                prevStarNum += eachStarNum;
            }
            UserDataManager.Instance.currentChapterPrevStarCount = prevStarNum;
            UserDataManager.Instance.currentChapterNewStarCount = prevStarNum;

            if (Utility.IS_CANVAS_VERSION) {
                LoadingPanel.Show();
                LoadingPanel.Status(Localization.Get("loading"));

                // One heart is used; beforeGame sends the selected character itself.
                int useHeartCount = 1;

                // The stage number is saved and the game started only when onBeforePlay accepts
                // the result. On an InvalidSessionToken code the popup is flagged for destruction
                // and a duplicate-login error is shown. Other failures only hide the loading
                // panel.
                SceneSingleton<NetworkHandler>.Instance.beforeGame(useHeartCount, stageIndex, result => {
                    LoadingPanel.Hide();

                    if (NetworkHandlerCallback.onBeforePlay(result)) {
                        // The saved stage number is 1-based (index + 1), the same as on the
                        // non-network path.
                        UserDataManager.Instance.SaveStageNumber(stageIndex + 1, false);
                        move2GameScene();
                    }
                    else {
                        if (result.code != null && result.code.Equals("InvalidSessionToken")) {
                            willBeDestroyed = true;

                            LoadingPanel.ErrorPopup("Duplicate login",
                                "You have an active login with the same facebook account from another browser, browser tab or computer./Refresh browser.");
                        }
                    }
                });
            } else {
                // Without the network step, the life-use animation runs directly and then moves to
                // the game scene.
                UserDataManager.Instance.SaveStageNumber(stageIndex + 1, false);
                StartCoroutine("LifeUseEffectAnimationCoroutine");
            }

        } else {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Life);
        }
    }

    void cancelButtonClicked() {
        MoveOut(true);

        MapSceneManager msm = SceneSingleton<MapSceneManager>.Instance;
        // Inside the map scene the plate is resumed; without a MapSceneManager instance the map
        // scene is loaded instead.
        if (msm != null) {
            msm.plate.gameResume();
        } else {
            SceneTransformManager.MoveScene("Mobile_Map");
        }
    }

    public void CharacterChangeButtonClicked() {
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Button_Clicked);
    }

    IEnumerator LifeUseEffectAnimationCoroutine() {
        // Looks up the life icon by object name. If it isn't found, the animation is skipped and
        // the scene change happens at once.
        GameObject energyButton = GameObject.Find("LifeIconSprite");
        MapSceneManager msm = SceneSingleton<MapSceneManager>.Instance;

        if (energyButton == null) {
            lifeUseEffect = null;
            move2GameScene();
            yield break;
        }

        lifeUseEffect.gameObject.SetActive(true);

        if (MoneyAniManager.Instance != null) {
            MoneyAniManager.Instance.ShowAndHideAnimation();
        }

        // A 2000 by 4000 collider is added to the effect object while it animates.
        BoxCollider col = lifeUseEffect.AddComponent<BoxCollider>();
        col.size = new Vector3(2000, 4000, 1);

        Vector3 startPosition = energyButton.transform.position;
        Vector3 originPosition = lifeUseEffect.transform.position;

        TransformBehaviour tb = lifeUseEffect.AddComponent<TransformBehaviour>();
        // Moves the effect from the life icon's world position back to its own starting position
        // over 0.8 seconds, then waits 1.5 seconds in total before loading the game scene.
        tb.PlayAnimation(tb.moveWorldFunc, TransformData<Vector3>.Init(startPosition, originPosition, 0.8f, TransformMethod.EaseOut));

        yield return new WaitForSeconds(1.5f);
        // Clearing the field makes the next move2GameScene call load the scene instead of starting
        // this coroutine again.
        lifeUseEffect = null;

        move2GameScene();
    }

    void On_Character_Selected(Notification notification) {
        UpdateCharacterImage();
    }

    void On_CharacterSelectItem_Selected(Notification notification) {
        // The payload is read from the "characterSelectItem" key of userInfo and cast; a null item
        // is ignored.
        CharacterSelectItem characterSelectItem = (CharacterSelectItem)notification.userInfo["characterSelectItem"];
        if (characterSelectItem != null) {

            if (characterSelectItem.isCollected) {
                // Selecting a collected character makes it the last played one, which
                // UpdateCharacterImage and the game start later use.
                Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex = characterSelectItem.characterData.Index;

                if (startButton != null) {
                    startButton.gameObject.SetActive(true);
                    // lockedObject always shows the opposite of the start button: hidden here,
                    // shown in the locked branch below.
                    lockedObject.SetActive(!startButton.gameObject.activeSelf);
                }

                selectedCharacterLevelNameLabel.text = string.Format("Lv.{0} {1}", characterSelectItem.level, characterSelectItem.characterName);
                selectedCharacterSkillObject.SetActive(true);
                skillSourceSprite.spriteName = characterSelectItem.sourceSkillSpriteName;
                skillSourceLabel.text = string.Format("x{0}", characterSelectItem.sourceSkillCount);

                skillTargetSprite.spriteName = characterSelectItem.targetSkillSpriteName;
            }
            else {
                if (startButton != null) {
                    startButton.gameObject.SetActive(false);
                    lockedObject.SetActive(!startButton.gameObject.activeSelf);
                }

                selectedCharacterLevelNameLabel.text = Localization.Get("character_locked_at_name");
                selectedCharacterSkillObject.SetActive(false);
            }
        }
    }
}

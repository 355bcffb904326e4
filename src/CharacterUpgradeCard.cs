using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Character Upgrade 카드 스크립트
/// </summary>
public class CharacterUpgradeCard : MonoBehaviour 
{

	/// <summary>
	/// 캐릭터의 정보
	/// </summary>
	protected RawCharacterData mRawCharacterData;

	/// <summary>
	/// Index of this character in CharacterManager; every lookup and the Character_Card_Clicked
	/// payload use it, not the raw data.
	/// </summary>
	protected int mCharacterIndex;
	// 캐릭터명 라벨
	public UILabel labelChracterName;
	// 캐릭터 이미지 스프라이트
	public UISprite spriteCharacterImage;
	// 캐릭터 그레이드 스프라이트
	public List<UISprite> listCharacterGradeSprite;

	public UILabel labelCharacterGrade;

	// 액티브 스킬 스프라이트
	public UISprite spriteActiveSkill;
	// 액티브 스킬 값 라벨
	public UILabel labelActiveSkillValue;


	// 액티브 스킬 스프라이트
	public UISprite spriteCurActiveSkill;
	public UISprite spriteCurActiveSkillCondition;
	public UILabel labelCurActiveSkillCondition;
	public UISprite spriteNextActiveSkill;
	public UISprite spriteNextActiveSkillCondition;
	public UILabel labelNextActiveSkillCondition;



	// 선택 버튼 배경 이미지
	public UISprite spriteSelectButtonBG;
	// 캐릭터 선택 버튼 콜라이더
	public Collider colliderButton;



	// 캐릭터 업그레이드 버튼을 나타나게 하는 오브젝트
	public GameObject objectUpgradeDesc;
	// 골드 이미지 스프라이트
	public UISprite spriteCoinIcon;
	// 업그레이드 비용을 표시하는 라벨
	public UILabel labelUpgradePrice;
	// 업그레이드 버튼 라벨
	public UILabel labelUpgradeButton;

	
	
	// 업그레이드할 수 없을 때 나타나는 오브젝트
	public GameObject objectNotUpgradeDesc;
	// 업그레이드 버튼 라벨
	public UILabel labelNotUpgradeButton;

	/// <summary>
	/// 스테이지 잠금 오브젝트Text
	/// </summary>
	public GameObject objectUnlockStage;
	public UILabel labelUnlockStage;

	/// <summary>
	/// 업적 잠금 오브젝트 text
	/// </summary>
	public GameObject objectUnlockAchievement;
	public UILabel labelUnlockAchiement;

	/// <summary>
	/// 데일리 보너스 잠금 오브젝트 text
	/// </summary>
	public GameObject objectUnlockDailyBonus;
	public UILabel labelUnlockDailyBonus;

	/// <summary>
	/// 업그레이드 할 수 있다는 알림.
	/// </summary>
	public UISprite upgradeSprite;
	public bool isUpgradeable;

	void Awake()
	{
		// Each card subscribes for its own lifetime, so every card in the list refreshes itself
		// when any character is upgraded or any popup closes.
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			// 캐릭터 업그레이드 했다는 노티
			notificationCenter.AddObserver(On_Character_Upgraded, Message.Character_Upgraded);

			// 팝업이 닫혔다는 노티
			notificationCenter.AddObserver(On_PopupWindowClosed, Message.PopupWindowClosed);
		}

		// All three unlock hints start hidden; SetRawCharacterData turns on at most one of them.
		objectUnlockStage.SetActive(false);
		objectUnlockAchievement.SetActive(false);
		objectUnlockDailyBonus.SetActive(false);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Removes both observers so the notification center does not call back into a destroyed card.
	/// </summary>
	void OnDestroy()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			// 캐릭터 업그레이드 했다는 노티
			notificationCenter.RemoveObserver(On_Character_Upgraded);
			
			// 팝업이 닫혔다는 노티
			notificationCenter.RemoveObserver(On_PopupWindowClosed);
		}
	}

	/// <summary>
	/// Rebuilds the whole card from the current level and coin balance; safe to call repeatedly,
	/// which the notification handlers rely on.
	/// </summary>
	public virtual void SetRawCharacterData(int index, RawCharacterData rawCharacterData)
	{
		mRawCharacterData = rawCharacterData;
		mCharacterIndex = index;
		
		// 캐릭터명 라벨
		labelChracterName.text = Localization.Get(mRawCharacterData.name);

		// 캐릭터 이미지 스프라이트
		spriteCharacterImage.spriteName = rawCharacterData.full_image;

		// 캐릭터의 레벨
		int characterLevel = CharacterManager.Instance.GetCollectedCharacterLevel(index);

		//업그레이드가 가능하지 않음.
		isUpgradeable = false;

		// 캐릭터 레벨 라벨
		labelCharacterGrade.text = string.Format("Lv {0}", characterLevel);

		////////////////액티브 스킬////////////////
		// 액티브 스킬 스프라이트
		if (spriteCurActiveSkill != null)
		{
			// Current level and level+1 are both looked up, so skill data must cover one level
			// past the current one.
			spriteCurActiveSkill.spriteName = mRawCharacterData.activeSkillData.GetSkillSprite(characterLevel);
			spriteCurActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(mRawCharacterData.activeSkillData.condition_uid);
			labelCurActiveSkillCondition.text = mRawCharacterData.activeSkillData.BlockMaxCount.ToString();
		}

		if (spriteNextActiveSkill != null)
		{
			// At max grade this asks for maxGrade+1; the detail popup hides the next-level widgets
			// afterwards, but the lookup still runs.
			spriteNextActiveSkill.spriteName = mRawCharacterData.activeSkillData.GetSkillSprite(characterLevel+1);
			spriteNextActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(mRawCharacterData.activeSkillData.condition_uid);
			labelNextActiveSkillCondition.text = ((int)mRawCharacterData.activeSkillData.GetValue(characterLevel+1)).ToString();
		}

		// 액티브 스킬 스프라이트
		spriteActiveSkill.spriteName = CharacterManager.GetSkillSpriteName(mRawCharacterData);
		// 액티브 스킬 값 라벨
		labelActiveSkillValue.text = string.Format("x{0}", mRawCharacterData.activeSkillData.value2);
		

		// 부대에 추가되었는지 여부
		if (CharacterManager.Instance.IsCollectedCharacter(mCharacterIndex))
		{
			objectUnlockStage.SetActive(false);

			// 선택 버튼 활성화
			objectUpgradeDesc.SetActive(true);
			objectNotUpgradeDesc.SetActive(false);


			// 만렙이 아니면 가격이랑 출력
			if (characterLevel < mRawCharacterData.maxGrade)
			{
				// 업그레이드 비용
				RawCharacterUpgradeCostData costData = CharacterManager.Instance.GetRawCharacterUpgradeCoseData(mCharacterIndex);
				// UpgradeCosts is indexed by current level, so the cost to go from Lv 2 to Lv 3 is
				// UpgradeCosts[2]; the array needs maxGrade entries.
				int cost = costData.UpgradeCosts[characterLevel];

				// 캐릭터 가격 라벨
				labelUpgradePrice.text = string.Format("{0}", cost);
				
				// Only marks the notice sprite; no coins are spent here.
				if (cost <= UserDataManager.Instance.Coin)
				{
					isUpgradeable = true;
				}
			}
			
		}
		else
		{
			objectUpgradeDesc.SetActive(false);
			objectNotUpgradeDesc.SetActive(true);

			CharacterData characterData = CharacterManager.Instance.GetCharacterData(mCharacterIndex);
			if (characterData != null)
			{
				// Stage-reward characters show the stage number taken straight from
				// CollectionValue.
				if (characterData.CollectionType == CharacterData.ECharacterCollectionType.StageReward)
				{
					objectUnlockStage.SetActive(true);
					
					// 잠금 해제 스테이지 라벨
					labelUnlockStage.text = characterData.CollectionValue.ToString();
				}
				else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Achievement)
				{
					// For achievement unlocks CollectionValue is an achievement uid, and "##" in
					// its localized name is replaced by the achievement step.
					int achievmentUid = characterData.CollectionValue;
					RawAchievementData achievementData = AchievementExManager.Instance.GetRawAchievementData(achievmentUid);
					string text = Localization.Get(achievementData.Name);
					text = text.Replace("##", achievementData.Step.ToString());

					objectUnlockAchievement.SetActive(true);
					labelUnlockAchiement.text = text;
				}
				else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.DailyBonus)
				{
					objectUnlockDailyBonus.SetActive(true);

					//"Dialy bonus 7days unlock"
					labelUnlockDailyBonus.text = Localization.Get("character_unlock_dailybonus_7days");
				}
				else
				{
					objectUnlockStage.SetActive(false);
					objectUnlockAchievement.SetActive(false);
					objectUnlockDailyBonus.SetActive(false);
				}
			}
			else
			{
				Debug.LogError("characterData null!!");
			}
		}


		// 업그레이드 가능 여부 표시
		if (upgradeSprite != null)
		{
			upgradeSprite.gameObject.SetActive(isUpgradeable);
		}



		// 캐릭터 선택 버튼 상태
		UpdateSelectButtonStatus(mCharacterIndex);

	}
	
	/// <summary>
	/// 캐릭터 선택 버튼 회색/빨간색
	/// </summary>
	/// <param name="index"></param>
	private void UpdateSelectButtonStatus(int index)
	{
		// Level is read by mCharacterIndex while the collected check uses the index argument; both
		// are the same in the shown caller.
		int characterLevel = CharacterManager.Instance.GetCollectedCharacterLevel(mCharacterIndex);

		// Upgrade button only while collected and below max grade; everything else falls to the
		// not-upgradeable button.
		if (CharacterManager.Instance.IsCollectedCharacter(index) && characterLevel < mRawCharacterData.maxGrade)
		{
			objectUpgradeDesc.SetActive(true);
			objectNotUpgradeDesc.SetActive(false);

			// 선택 버튼 배경 이미지
			spriteSelectButtonBG.spriteName = "btn_large_green";

			labelUpgradeButton.text = Localization.Get("character_upgrade");
		}
		else
		{
			objectUpgradeDesc.SetActive(false);
			objectNotUpgradeDesc.SetActive(true);


			CharacterData characterData = CharacterManager.Instance.GetCharacterData(index);
			// 선택 버튼 배경 이미지
			if (characterLevel == mRawCharacterData.maxGrade)
			{
				spriteSelectButtonBG.spriteName = "btn_large_orange";
				labelNotUpgradeButton.text = Localization.Get("level_max");
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.StageReward)
			{
				spriteSelectButtonBG.spriteName = "btn_large_gray";
				labelNotUpgradeButton.text = Localization.Get("character_locked");

				// 캐릭터 선택 버튼 콜라이더
				colliderButton.enabled = false;
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
			{
				spriteSelectButtonBG.spriteName = "btn_large_blue";
				labelNotUpgradeButton.text = Localization.Get("character_gotcha");
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
			{
				spriteSelectButtonBG.spriteName = "btn_large_blue";
				labelNotUpgradeButton.text = Localization.Get("buy");
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
			{
				spriteSelectButtonBG.spriteName = "btn_large_blue";
				labelNotUpgradeButton.text = Localization.Get("buy");
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Achievement)
			{
				spriteSelectButtonBG.spriteName = "btn_large_gray";
				labelNotUpgradeButton.text = Localization.Get("character_locked");

				// 캐릭터 선택 버튼 콜라이더
				colliderButton.enabled = false;
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.DailyBonus)
			{
				spriteSelectButtonBG.spriteName = "btn_large_gray";
				labelNotUpgradeButton.text = Localization.Get("character_locked");

				// 캐릭터 선택 버튼 콜라이더
				colliderButton.enabled = false;
			}
		}
	}

	/// <summary>
	/// 캐릭터 선택 버튼을 누른 경우의 처리.
	/// </summary>
	public void OnUpgradeButttonClicked()
	{
		// 캐릭터 업그레이드
		if (CharacterManager.Instance.IsCollectedCharacter(mCharacterIndex))
		{
			// Collected characters open the detail popup through the Character_Card_Clicked
			// notification.
			OnClick();
		}
		// 캐릭터 지불
		else 
		{
			CharacterData characterData = CharacterManager.Instance.GetCharacterData(mCharacterIndex);
			
			if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
			{

			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
			{
				// 젬으로 사는 캐릭터면 바로 오픈.
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Package_Item_Button_Clicked);
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
			{
				// 토큰으로 사는 캐릭터면 바로 오픈.
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Button_Clicked);
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.StageReward)
			{
				
			}
		}
	}



	/// <summary>
	/// 버튼 눌려짐.
	/// </summary>
	public void OnClick()
	{
		Debug.Log("Clicked Character card!!!");
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("rawCharacterData", mRawCharacterData);
		userInfo.Add("characterIndex", mCharacterIndex);
		// SendNotification is used here; the detail popup is built by whoever observes this
		// message.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Card_Clicked, userInfo);
	}
	
	/// <summary>
	/// 캐릭터 선택 버튼을 누른 경우의 처리.
	/// </summary>
	public void OnSelectButttonClickedAtDetailPopup()
	{
		// 캐릭터 업그레이드
		if (CharacterManager.Instance.IsCollectedCharacter(mCharacterIndex))
		{
			// 캐릭터의 레벨
			int characterLevel = CharacterManager.Instance.GetCollectedCharacterLevel(mCharacterIndex);

			// 현재 레벨이 만렙이라면 아무것도 하지않고 창 닫기.
			if (characterLevel == mRawCharacterData.maxGrade)
			{
				// Nothing to upgrade at max grade, so only the popup is closed.
				OnCloseButttonClicked();
				return;
			}


			// 업그레이드 비용
			RawCharacterUpgradeCostData costData = CharacterManager.Instance.GetRawCharacterUpgradeCoseData(mCharacterIndex);
			
			// Same indexing as on the card: cost for the next level is UpgradeCosts[current
			// level].
			int cost = costData.UpgradeCosts[characterLevel];
			
			// 캐릭터 가격 라벨
			// 코인이 충분한 경우
			if (UserDataManager.Instance.CanUseMoney(ECurrencyType.Coin, cost, ELogPlace.CharacterUpgrade))
			{
				// 실제 캐릭터 업그레이드.
				CharacterManager.Instance.UpgradeCharacter(mCharacterIndex);
				// UpgradeCharacter comes first, so observers of the upgrade run before this popup
				// destroys itself.
				OnCloseButttonClicked();
			}
			// 코인 부족시
			else
			{
				// 코인 구매창 출력
				ShowBuyCoinPopup();
			}
		}
		// 캐릭터 지불
		else 
		{
			CharacterData characterData = CharacterManager.Instance.GetCharacterData(mCharacterIndex);
			
			if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
			{
				OnCloseButttonClicked();
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
			{
				// 젬으로 사는 캐릭터면 바로 오픈.
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Package_Item_Button_Clicked);
				OnCloseButttonClicked();
			}
			else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
			{
				// 토큰으로 사는 캐릭터면 바로 오픈.
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Button_Clicked);
				OnCloseButttonClicked();
			}
		}
	}

	/// <summary>
	/// Only a CharacterUpgradeDetailPopup that is active and parented destroys itself; on a plain
	/// card this returns false and does nothing.
	/// </summary>
	public bool OnCloseButttonClicked()
	{
		Debug.Log(this.gameObject);
		Debug.Log(this.gameObject.transform.parent);
		// detail popup 일때만 실제 직업을 한다.
		if (this is CharacterUpgradeDetailPopup
		    && gameObject.activeSelf && gameObject.transform.parent != null)
		{
			Destroy(gameObject);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 코인 구매창 출력
	/// </summary>
	private void ShowBuyCoinPopup()
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Out_Of_Coin);
	}
	
	//////////////////////////////////////////////////////////////////////////
	#region NotificatonCenter
	private void On_Character_Upgraded(Notification notification)
	{
		// update
		SetRawCharacterData(mCharacterIndex, mRawCharacterData);
	}
	
	/// <summary>
	/// 뭔가 팝업이 닫혔다.
	/// </summary>
	/// <param name="notification"></param>
	private void On_PopupWindowClosed(Notification notification)
	{
		// update
		SetRawCharacterData(mCharacterIndex, mRawCharacterData);
	}
	#endregion
}

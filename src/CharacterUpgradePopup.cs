/*
 * Builds the character upgrade list and opens child popups in response to notifications. InitPopup
 * registers two observers, lets the base popup initialise, and then creates one card per character
 * in the grid. A card-click notification hands its raw data and index to a new detail popup. An
 * upgrade notification opens a level-up popup for the upgraded index. MoveOut also asks the latest
 * detail and level-up popups to close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterUpgradePopup : PopupNormalBig 
{
	/// <summary>
	/// 스크롤 뷰
	/// </summary>
	public UIScrollView scrollview;
	
	/// <summary>
	/// 그리드
	/// </summary>
	public UIGrid grid;

	/// <summary>
	/// 카드 샘플
	/// </summary>
	public GameObject characterCardSample;
	public GameObject characterDetailPopupSample;
	public GameObject characterLevelUpPopupSample;

	/// <summary>
	/// Holds only the most recently opened detail popup, because each click replaces it.
	/// </summary>
	public CharacterUpgradeDetailPopup characterDetailPopup;
	public CharacterLevelUpPopup characterLevelUpPopup;
	
	protected override void InitPopup()
	{
		// 노티 등록
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		// Both handlers are removed in OnDestroy, and the keys they read from userInfo must match
		// the ones their senders add.
		notificationCenter.AddObserver(On_Character_Card_Clicked, Message.Character_Card_Clicked);
		notificationCenter.AddObserver(On_Character_Upgraded, Message.Character_Upgraded);

		base.InitPopup();
		
		InitItem();
	}

	private void OnDestroy()
	{
		// 노티 제거.
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Card_Clicked);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Upgraded);
		}
	}
	
	/// <summary>
	/// 닫기 버튼
	/// </summary>
	public void CloseButtonClicked()
	{
		MoveOut(true);
	}

	public override void MoveOut (bool _destroy)
	{
		base.MoveOut(_destroy);

		if (characterDetailPopup != null)
		{
			// A detail popup that has already been destroyed compares equal to null under Unity's
			// overloaded operator, so this call is skipped for it.
			characterDetailPopup.OnCloseButttonClicked();
		}

		if (characterLevelUpPopup != null)
		{
			characterLevelUpPopup.OnCloseButtonClicked();
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	#region initialize
	/// <summary>
	/// 아이템 정보 초기화
	/// </summary>
	private void InitItem()
	{
		if (grid == null)
		{
			CGLog.Warning("grid object is not assign.");
			return;
		}

		// 캐릭터 데이터 클래스 목록.
		List<CharacterData> datas = CharacterManager.Instance.AllCharacterData;
		
		// 각 캐릭터일 정보 초기화
		for (int i = 0; i < datas.Count; i++)
		{
			CharacterData data = datas[i];
			
			GameObject obj = Instantiate(characterCardSample, new Vector3(0.0f, 0.0f, 1.0f), Quaternion.identity) as GameObject;

			// Setting transform.parent keeps the world position and scale, so the card is then
			// placed at the world origin and given a scale of 1 before the grid lays it out.
			obj.transform.parent = grid.transform;
			obj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			
			// The sample must carry a CharacterUpgradeCard component. The card's index is
			// CharacterData.Index, not the loop counter.
			CharacterUpgradeCard cuc = obj.GetComponent<CharacterUpgradeCard>();
			
			// 캐릭터 데가 어떻게 정의되어 있나.
			RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(data.Index);
			
			cuc.SetRawCharacterData(data.Index, rawCharacterData);
		}

		// Reposition runs once, after every card is parented, to lay them all out.
		grid.Reposition();
	}
	#endregion
	
	//////////////////////////////////////////////////////////////////////////
	#region NotificatonCenter
	/// <summary>
	/// 캐릭터 카드를 누름.
	/// </summary>
	/// <param name="notification"></param>
	private void On_Character_Card_Clicked(Notification notification)
	{
		// userInfo에서 캐릭터 정보 추출
		RawCharacterData rawCharacterData = (RawCharacterData)notification.userInfo["rawCharacterData"];
		// These casts rely on the "rawCharacterData" and "characterIndex" entries holding a
		// RawCharacterData and a boxed int.
		int characterIndex = (int)notification.userInfo["characterIndex"];

		if (characterDetailPopupSample != null)
		{
			// AddChild parents the new popup under this list's object, so destroying the list also
			// destroys it.
			GameObject newItemObject = NGUITools.AddChild(gameObject, characterDetailPopupSample.gameObject);
			characterDetailPopup = newItemObject.GetComponent<CharacterUpgradeDetailPopup>();
			if (characterDetailPopup != null)
			{
				characterDetailPopup.SetRawCharacterData(characterIndex, rawCharacterData);
			}
		}
	}

	/// <summary>
	/// 캐릭터가 업그레이드됨.
	/// </summary>
	/// <param name="notification"></param>
	private void On_Character_Upgraded(Notification notification)
	{
		// userInfo에서 캐릭터 인덱스 추출
		int characterIndex = (int)notification.userInfo["characterIndex"];
		
		if (characterLevelUpPopupSample != null)
		{
			GameObject newItemObject = NGUITools.AddChild(gameObject, characterLevelUpPopupSample.gameObject);
			characterLevelUpPopup = newItemObject.GetComponent<CharacterLevelUpPopup>();

			// Only the index comes from the notification, and the raw data is looked up fresh from
			// CharacterManager.
			RawCharacterData rawCharacterData = CharacterManager.Instance.GetRawCharacterData(characterIndex);

			if (characterLevelUpPopup != null)
			{
				characterLevelUpPopup.SetRawCharacterData(characterIndex, rawCharacterData);
			}
		}
	}
	#endregion
}

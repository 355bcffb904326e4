/*
 * Controls the map's top menu panel and its notification badges. Showing and hiding tween the
 * container and a dim overlay; child colliders stay off during the tween and are turned back on by
 * the tween-finished callbacks, and isTopMenuShow records the state last requested. Popup,
 * roulette and event notifications hide or reopen the menu. When an event popup closes with the
 * action "showTopButton", a coroutine opens the menu, grows the named button into view with the
 * received light effect and keeps pulsing it until the menu is hidden. Badges are rebuilt on
 * Start, on each hide and after a popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapSceneUIButtonHandler : MonoBehaviour
{
	private UIPanel panel;

	public GameObject objectTopMenuContainer;

	public UISprite topMenuContainerDimm;

	public GameObject facebookNativeAds;

	/// <summary>
	/// Fallback hide position; Awake replaces it with the container's placed position so hiding
	/// returns it there.
	/// </summary>
	private Vector3 disappearPos = new Vector3(0f, 200f, 0f);

	public bool isTopMenuShow;

	public UISprite spriteAlert;

	public UISprite[] notifySprites;

	private GameObject lightAnimation;

	/// <summary>
	/// Set while the event button's intro runs; HideTopMenuContainer does nothing then.
	/// </summary>
	private bool lightAnimationPlaying;

	public Collider[] colliders;

	private void Awake()
	{
		panel = UIPanelFinder.Panel;
		if (facebookNativeAds != null)
		{
			facebookNativeAds.SetActive(false);
		}
		NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
		instance.AddObserver(On_DailyMissionManager_Reward_Complete, Message.DailyMissionManager_Reward_Complete, null);
		instance.AddObserver(OnPopupCreated, Message.PopupWindowCreated, null, -100);
		instance.AddObserver(OnPopupClosed, Message.PopupWindowClosed, null, -100);
		instance.AddObserver(On_RoulettePanel_Enabled, Message.RoulettePanel_Enabled, null);
		instance.AddObserver(On_RoulettePanel_Disabled, Message.RoulettePanel_Disabled, null);
		instance.AddObserver(On_Update_NotificationAlert, Message.UpdateNotificationAlert, null);
		instance.AddObserver(On_NotiEvnetPopup_Closed, Message.NotiEventPopup_Closed, null);
		if (objectTopMenuContainer != null)
		{
			disappearPos = objectTopMenuContainer.transform.localPosition;
		}
		// Collected once here, so colliders added later are not toggled.
		colliders = base.transform.GetComponentsInChildren<Collider>();
	}

	private void Start()
	{
		CheckNewNotifcationAlert();
	}

	private void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			NotificationCenter instance = SceneSingleton<NotificationCenter>.Instance;
			instance.RemoveObserver(On_DailyMissionManager_Reward_Complete);
			instance.RemoveObserver(OnPopupCreated);
			instance.RemoveObserver(OnPopupClosed);
			instance.RemoveObserver(On_RoulettePanel_Enabled);
			instance.RemoveObserver(On_RoulettePanel_Disabled);
			instance.RemoveObserver(On_Update_NotificationAlert);
			instance.RemoveObserver(On_NotiEvnetPopup_Closed);
		}
	}

	private void ChiledrenColliderEnalbed(bool enabled)
	{
		// Entries are null-checked because a child may have been destroyed since Awake.
		if (colliders != null)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i] != null)
				{
					colliders[i].enabled = enabled;
				}
			}
		}
	}

	public void ShowTopMenuContainer()
	{
		// Colliders stay off until TopMenuContainerMoveInAnimationEnded, so taps during the slide
		// are ignored.
		ChiledrenColliderEnalbed(false);
		isTopMenuShow = true;
		float duration = 0.8f;
		Vector3 to = new Vector3(0f, 0f, 0f);
		objectTopMenuContainer.gameObject.SetActive(false);
		objectTopMenuContainer.gameObject.SetActive(true);
		// Slides to local origin; OnTopMenuContainerDimmClicked only acts once y reaches exactly
		// 0.
		TweenPosition tweenPosition = TweenPosition.Begin(objectTopMenuContainer, duration, to);
		tweenPosition.steeperCurves = true;
		tweenPosition.method = UITweener.Method.BounceIn;
		topMenuContainerDimm.gameObject.SetActive(true);
		topMenuContainerDimm.alpha = 0f;
		// The dim fades from 0 to 0.5 over the same 0.8 seconds, and its end triggers the callback
		// that re-enables colliders.
		TweenAlpha tweenAlpha = TweenAlpha.Begin(topMenuContainerDimm.gameObject, duration, 0.5f, 0f);
		tweenAlpha.method = UITweener.Method.EaseOut;
		tweenAlpha.steeperCurves = true;
		tweenAlpha.callWhenFinished = "TopMenuContainerMoveInAnimationEnded";
		tweenAlpha.eventReceiver = base.gameObject;
		if (facebookNativeAds != null)
		{
			facebookNativeAds.SetActive(true);
		}
		// Badges are hidden while the menu is open and rebuilt by CheckNewNotifcationAlert when it
		// hides.
		for (int i = 0; i < notifySprites.Length; i++)
		{
			notifySprites[i].gameObject.SetActive(false);
		}
		SoundManager.PlayMapSceneSound(EMapSceneSound.RollDown);
	}

	public void HideTopMenuContainer()
	{
		// Blocks hiding for about two seconds while EventPopupClosedActionCoroutine plays the
		// button's intro.
		if (lightAnimationPlaying)
		{
			return;
		}
		ChiledrenColliderEnalbed(false);
		isTopMenuShow = false;
		float duration = 0.4f;
		TweenPosition tweenPosition = TweenPosition.Begin(objectTopMenuContainer, duration, disappearPos);
		tweenPosition.steeperCurves = true;
		tweenPosition.method = UITweener.Method.EaseIn;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(topMenuContainerDimm.gameObject, duration, 0f, 0f);
		tweenAlpha.method = UITweener.Method.EaseOut;
		tweenAlpha.steeperCurves = true;
		tweenAlpha.callWhenFinished = "TopMenuContainerMoveOutAnimationEnded";
		tweenAlpha.eventReceiver = base.gameObject;
		if (facebookNativeAds != null)
		{
			facebookNativeAds.SetActive(false);
		}
		// The light effect and the pulsing coroutine end here; the coroutine was started by name,
		// which lets StopCoroutine stop it by name.
		if (lightAnimation != null)
		{
			UnityEngine.Object.Destroy(lightAnimation);
		}
		CheckNewNotifcationAlert();
		StopCoroutine("EventPopupClosedActionCoroutine");
		SoundManager.PlayMapSceneSound(EMapSceneSound.RollDown);
	}

	private void TopMenuContainerMoveInAnimationEnded()
	{
		ChiledrenColliderEnalbed(true);
	}

	private void TopMenuContainerMoveOutAnimationEnded()
	{
		ChiledrenColliderEnalbed(true);
		// The dim is turned off only after its fade has finished.
		topMenuContainerDimm.gameObject.SetActive(false);
	}

	private void CheckNewNotifcationAlert()
	{
		try
		{
			if (notifySprites == null || notifySprites.Length == 0)
			{
				return;
			}
			for (int i = 0; i < notifySprites.Length; i++)
			{
				// Every badge is cleared first, so slots from an earlier check do not stay
				// visible.
				notifySprites[i].spriteName = string.Empty;
				notifySprites[i].gameObject.SetActive(false);
			}
			List<string> list = new List<string>();
			list.AddRange(Singleton<DailyMissionManager>.Instance.GetNotifyRewardTypeStringList());
			list.AddRange(Singleton<AchievementExManager>.Instance.GetNotifyRewardTypeStringList());
			list.AddRange(SceneSingleton<MessageBoxManager>.Instance.GetNotifyRewardTypeStringList());
			// The roulette badge needs at least stage 7 reached and the roulette ready; any unread
			// message adds the life badge.
			if (UserDataManager.Instance.MaxReachedStageNumber >= 7 && RouletteButton.IsReady)
			{
				list.Add("Roulette");
			}
			if (SceneSingleton<MessageBoxManager>.Instance.UnreadMessageCount > 0)
			{
				list.Add("Life");
			}
			// Call order sets badge priority: slots fill in order Character, Roulette, Gem, Life,
			// Coin. With two badges and a list of Roulette, Life and Coin, the slots get Roulette
			// and Life, and Coin is dropped.
			int count = 0;
			CheckAndSetSprite(list, notifySprites, ref count, "Character", "icon_noti_new");
			CheckAndSetSprite(list, notifySprites, ref count, "Roulette", "icon_noti_new");
			CheckAndSetSprite(list, notifySprites, ref count, "Gem", "icon_noti_new");
			CheckAndSetSprite(list, notifySprites, ref count, "Life", "icon_noti_new");
			CheckAndSetSprite(list, notifySprites, ref count, "Coin", "icon_noti_new");
		}
		catch (Exception exception)
		{
			Debug.LogWarning("강제로 타이틀로 보내겠슴!!!  " + exception);
			SceneTransformManager.MoveScene("Mobile_Intro");
		}
	}

	public static void CheckAndSetSprite(List<string> stringList, UISprite[] notifySprites, ref int count, string type, string spriteName)
	{
		// count advances only when a slot is filled, so a missing type leaves the slot for the
		// next one, and a type listed twice still fills one slot.
		if (count < notifySprites.Length && stringList.Contains(type))
		{
			notifySprites[count].gameObject.SetActive(true);
			notifySprites[count].spriteName = spriteName;
			count++;
		}
	}

	public void OnTopMenuContainerDimmClicked()
	{
		// The exact 0 test means a tap on the dim during the slide-in does nothing.
		if (objectTopMenuContainer.transform.localPosition.y == 0f)
		{
			HideTopMenuContainer();
		}
	}

	private IEnumerator EventPopupClosedActionCoroutine(object obj)
	{
		EventPopupData eventData = (EventPopupData)obj;
		string targetName = eventData.ActionTarget;
		GameObject target = GameObject.Find(targetName);
		// The target is looked up by the name in the event data; if it is absent the sequence
		// stops.
		if (target == null)
		{
			Debug.LogError("오브젝트를 찾을 수 없음!!  " + targetName);
			yield break;
		}
		TransformBehaviour tb = target.GetComponent<TransformBehaviour>();
		if (tb == null)
		{
			tb = target.AddComponent<TransformBehaviour>();
		}
		ShowTopMenuContainer();
		// The button starts at zero scale, then after one second grows to full size over one
		// second while the light effect is attached to it.
		tb.transform.localScale = Vector3.zero;
		lightAnimationPlaying = true;
		yield return new WaitForSeconds(1f);
		tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(0f, 1f, 1f, TransformMethod.EaseOutBack));
		if (lightAnimation != null)
		{
			lightAnimation.transform.parent = tb.transform;
			lightAnimation.transform.localPosition = Vector3.zero;
			lightAnimation.transform.localScale = Vector3.one * 0.5f;
			lightAnimation.SetActive(false);
			lightAnimation.SetActive(true);
			lightAnimationPlaying = true;
		}
		yield return new WaitForSeconds(1f);
		lightAnimationPlaying = false;
		// Repeats until HideTopMenuContainer stops the coroutine: two bounces from 1 to 1.2
		// started 0.3 seconds apart, then a one-second pause, 1.3 seconds per cycle.
		while (true)
		{
			tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(1f, 1.2f, 0.3f, TransformMethod.Bounce));
			yield return new WaitForSeconds(0.3f);
			tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(1f, 1.2f, 0.3f, TransformMethod.Bounce));
			yield return new WaitForSeconds(1f);
		}
	}

	protected void On_DailyMissionManager_Reward_Complete(Notification notification)
	{
	}

	protected void OnPopupCreated(Notification notification)
	{
		if (isTopMenuShow)
		{
			HideTopMenuContainer();
		}
	}

	protected void OnPopupClosed(Notification notification)
	{
		if (isTopMenuShow)
		{
			ShowTopMenuContainer();
		}
		MapScenePopupUIManager instance = SceneSingleton<MapScenePopupUIManager>.Instance;
		PopupBase popupBase = instance.currentAppearedPopup;
		if (popupBase == null)
		{
			popupBase = PopupManager.Instance.currentAppearedPopup;
		}
		// The menu also reopens, even if it was closed, when the popup still recorded as current
		// is a leaderboard, achievement, mini-map or message box popup; the scene's popup manager
		// is consulted before the shared one.
		if (popupBase != null && (popupBase is OptionLeaderBoardPopup || popupBase is AchievementMissionPopup || popupBase is MiniMapPopup || popupBase is MessageBoxPopup))
		{
			ShowTopMenuContainer();
		}
		CheckNewNotifcationAlert();
	}

	private void On_RoulettePanel_Enabled(Notification notification)
	{
		if (isTopMenuShow)
		{
			HideTopMenuContainer();
		}
	}

	private void On_RoulettePanel_Disabled(Notification notification)
	{
		// Opens the menu whatever its prior state.
		ShowTopMenuContainer();
	}

	public void OnTopMenuContainerClicked()
	{
		if (!isTopMenuShow)
		{
			ShowTopMenuContainer();
		}
		else
		{
			HideTopMenuContainer();
		}
	}

	private void On_NotiEventPopup_Open(Notification notification)
	{
		if (isTopMenuShow)
		{
			HideTopMenuContainer();
		}
	}

	private void On_NotiEvnetPopup_Closed(Notification notification)
	{
		EventPopupData eventPopupData = (EventPopupData)notification.userInfo["eventPopupData"];
		// The light effect is stored even for other action types, and HideTopMenuContainer
		// destroys it later.
		lightAnimation = (GameObject)notification.userInfo["lightAnimation"];
		if (eventPopupData != null && eventPopupData.ActionType == "showTopButton")
		{
			StartCoroutine("EventPopupClosedActionCoroutine", eventPopupData);
		}
	}

	protected void On_Update_NotificationAlert(Notification notification)
	{
	}
}

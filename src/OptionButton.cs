/*
 * Drives a pop-out option menu. A click opens or closes a bundle of sub-buttons: opening slides
 * them out one after another with growing durations, and closing pulls them all back at once,
 * while an arrow rotates, a dark overlay fades and the bundle background resizes or fades. The
 * animationPlaying flag is set when each animation starts and cleared by its last tween callback,
 * and it blocks clicks and sub-button actions meanwhile. Nothing happens while the scene's popup
 * manager shows a popup. Hide and show notifications fold the bundle and shift the button 1000
 * units down or back.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionButton : MonoBehaviour {

	public OptionPopup optionPopupSample = null;
	
	private bool isSaveHeart = false;

	public bool isOnGameScene = false;
	public bool isOnMapScene = false;
	
	public UISprite arrowSprite = null;
	
	private bool animationPlaying = false;
	
	public GameObject buttonBundleObject = null;
	public List<GameObject> buttonList;
	private int currentButtonIndex = 0;
	
	private Vector3 buttonAnimationDest = Vector3.zero;
	private float buttonAddedValue = 0.0f;
	private float buttonMoveTime = 0.0f;
	
	public UISprite darkSprite = null;
	public UISprite buttonBundleBGSprite = null;
	private int originBGHeight;
	
	private float endAnimationTime = 0.0f;

	private UIPanel panel = null;
	
	private PopupManager pManager = null;

	private Vector3 buttonOrgPosition;

	void Awake() {

		// Both branches set the same values and differ only in which scene's popup manager is
		// used.
		if(isOnMapScene) {
			isSaveHeart = false;
			buttonBundleBGSprite.alpha = 1;

			pManager = MapScenePopupManager.Instance;
		}
		else {
			isSaveHeart = false;
			buttonBundleBGSprite.alpha = 1;
		
			pManager = IntroScenePopupManager.sharedManager;
		}

		// Captured before any tween, so the out animation can grow the background from a square
		// back to this height.
		originBGHeight = this.buttonBundleBGSprite.height;
		
		endAnimationTime = 0.4f;
		
		buttonBundleObject.SetActive(false);

		panel = UIPanelFinder.Panel;

		// Lets the hide and show handlers tell whether the 1000-unit shift is already applied.
		buttonOrgPosition = this.gameObject.transform.localPosition;

		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnHideOptionUI), Message.HideOptionUI, null);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnShowOptionUI), Message.ShowOptionUI, null);
	}

	public void OnClick() {
		if(animationPlaying) return;
		
		if(isOnGameScene && GameStatusManager.Instance.IsGameOver) return;
		
		//popup showing state
		if(pManager.CurrentPopup != null) return;

		// The bundle's active state decides the direction: inactive opens and active closes, and
		// buttonMoveInAnimationEnded deactivates it again.
		if(!buttonBundleObject.activeSelf) {
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.OptionBundleShow);
			buttonMoveOutAnimation();
		}
		else {
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.OptionBundleHide);
			buttonMoveInAnimation();
		}
		
		SoundManager.PlayOptionButtonSound();
	}
	
	private void buttonMoveOutAnimation() {
		animationPlaying = true;
		buttonBundleObject.gameObject.SetActive(true);
		
		foreach(GameObject tb in buttonList) {
			// Every button starts from the bundle origin before sliding out.
			tb.transform.localPosition = Vector3.zero;
		}
		
		float deltas = 0.085f;
		// buttonMoveTime starts at 0.085/1.4, so the first multiply in moveOutButton gives 0.085
		// s, then 0.119 s, 0.167 s and so on, growing by 1.4 each button.
		buttonAddedValue = 1.4f;
		buttonMoveTime = deltas / buttonAddedValue;
		// Starts at -1 because moveOutButton increments before reading the index.
		currentButtonIndex = -1;
		
		// This is the sum of n+1 terms of that series. For example, 3 buttons give
		// 0.085*(1.4^4-1)/0.4 ≈ 0.604 s, and the background height tween takes 85% of it, about
		// 0.513 s.
		float animTime = deltas = (deltas) * (Mathf.Pow(buttonAddedValue, (float)(buttonList.Count + 1)) - 1) / (buttonAddedValue - 1);
		
		TweenRotation trun = TweenRotation.Begin(this.arrowSprite.gameObject, endAnimationTime, 
			Quaternion.Euler(new Vector3(0f, 0f, 180f)));
		trun.method = UITweener.Method.EaseOut;
		
		TweenAlpha tdark = TweenAlpha.Begin(this.darkSprite.gameObject, endAnimationTime, 0.3137255f, 0f);
		tdark.method = UITweener.Method.EaseOut;
		tdark.steeperCurves = true;
		
		if(this.buttonBundleBGSprite.alpha > 0) {
			// The background collapses to a square before its height tweens back to
			// originBGHeight.
			this.buttonBundleBGSprite.height = this.buttonBundleBGSprite.width;
			
			TweenHeight th = TweenHeight.Begin(this.buttonBundleBGSprite as UIWidget, animTime * 0.85f, originBGHeight );
			th.steeperCurves = true;
			th.method = UITweener.Method.EaseOut;
			
			// Removes a TweenAlpha left by an earlier fold-in, so it does not keep fading the
			// background after alpha is reset to 1.
			TweenAlpha ta = this.buttonBundleBGSprite.gameObject.GetComponent<TweenAlpha>();
			if(ta != null) {
				Destroy(ta);
			}
			
			this.buttonBundleBGSprite.alpha = 1;
		}
		
		moveOutButton();
	}
	
	/// <summary>
	/// Runs as a chain, once per button. Each TweenPosition calls this method again by name when it
	/// finishes, so the index steps forward with a duration 1.4 times longer, and the animation
	/// ends after the last button.
	/// </summary>
	private void moveOutButton() {
		buttonMoveTime *= buttonAddedValue;
		
		currentButtonIndex++;
		if(currentButtonIndex < buttonList.Count) {
			GameObject previousButton = currentButtonIndex > 0 ? buttonList[currentButtonIndex-1] : null;
			
			Vector3 beforePos = Vector3.zero;
			
			GameObject currentButton = buttonList[currentButtonIndex];
			if(previousButton != null) {
				beforePos = buttonList[currentButtonIndex-1].transform.localPosition;
				// A button starts where the previous one came to rest and slides 70 units right of
				// it. The first ends at x = 80, the second at 150, and button k at 80 + 70k.
				currentButton.transform.localPosition = previousButton.transform.localPosition;
			}
			else {
				beforePos.x += 10f;
			}
			
			Vector3 afterPos = beforePos + new Vector3(70f, 0f, 0f);
			
			TweenPosition tp = TweenPosition.Begin(currentButton.gameObject, buttonMoveTime, afterPos);
			tp.method = UITweener.Method.EaseOut;
			tp.callWhenFinished = "moveOutButton";
			tp.eventReceiver = this.gameObject;
		}
		else {
			buttonMoveOutAnimationEnded();
		}
	}

	private void buttonMoveOutAnimationEnded() {
		animationPlaying = false;
	}

	private void buttonMoveInAnimation() {
		animationPlaying = true;

		// Only this overlay tween reports completion, so its endAnimationTime of 0.4 s decides
		// when the bundle is deactivated and clicks work again.
		TweenAlpha tdark = TweenAlpha.Begin(this.darkSprite.gameObject, endAnimationTime, 0f, 0f);
		tdark.method = UITweener.Method.EaseOut;
		tdark.steeperCurves = true;
		tdark.callWhenFinished = "buttonMoveInAnimationEnded";
		tdark.eventReceiver = this.gameObject;
		
		TweenRotation trun = TweenRotation.Begin(this.arrowSprite.gameObject, endAnimationTime, Quaternion.Euler(Vector3.zero));
		trun.method = UITweener.Method.EaseOut;

		foreach(GameObject targetButton in buttonList) {
			TweenPosition tp = TweenPosition.Begin(targetButton, endAnimationTime, Vector3.zero);
			tp.method = UITweener.Method.EaseOut;
			tp.steeperCurves = true;
		}

		if(this.buttonBundleBGSprite.alpha > 0) {
			// The target of 0.01 stays above 0, so the alpha > 0 branch in the out animation still
			// runs on the next open.
			TweenAlpha tg = TweenAlpha.Begin(this.buttonBundleBGSprite.gameObject, endAnimationTime, 0.01f, 0);
			tg.method = UITweener.Method.EaseOut;
			tg.steeperCurves = true;
		}
	}
	
	private void buttonMoveInAnimationEnded() {
		buttonBundleObject.SetActive(false);
		
		animationPlaying = false;
	}

	private bool subButtonCanBeClicked {
		get {
			// Sub-buttons act only when no animation runs and there is either no popup manager or
			// no popup showing.
			return !animationPlaying && (pManager == null || pManager.CurrentPopup == null);
		}
	}

	public void optionButtonClicked() {
		if(!subButtonCanBeClicked) return;

		// The popup prefab is added as a child of the panel found in Awake, but only when the map
		// popup UI manager and that prefab exist.
		if(SceneSingleton<MapScenePopupUIManager>.Instance != null && SceneSingleton<MapScenePopupUIManager>.Instance.optionPopupPrefab != null)
			NGUITools.AddChild(panel.gameObject, SceneSingleton<MapScenePopupUIManager>.Instance.optionPopupPrefab.gameObject);  
	}

	public void tipButtonClicked() {
		if(!subButtonCanBeClicked) return;
	}

	public void achieveButtonClicked() {
		if(!subButtonCanBeClicked) return;

		if(SceneSingleton<MapScenePopupUIManager>.Instance != null && SceneSingleton<MapScenePopupUIManager>.Instance.achievementMissionPopupPrefab != null)
			NGUITools.AddChild(panel.gameObject, SceneSingleton<MapScenePopupUIManager>.Instance.achievementMissionPopupPrefab.gameObject);
	}

	public void leaderBoardButtonClicked() {
		if(!subButtonCanBeClicked) return;

		if(SceneSingleton<MapScenePopupUIManager>.Instance != null && SceneSingleton<MapScenePopupUIManager>.Instance.leaderboardPopupPrefab != null)
			NGUITools.AddChild(panel.gameObject, SceneSingleton<MapScenePopupUIManager>.Instance.leaderboardPopupPrefab.gameObject);
	}

	/// <summary>
	/// Folds the bundle if it is open. The button moves down only from its original position, so
	/// repeated hide messages do not stack.
	/// </summary>
	protected void OnHideOptionUI( Notification notification ) {
		if( this.buttonBundleObject.activeSelf ) {
			this.buttonMoveInAnimation();
		}

		if( this.gameObject.transform.localPosition != this.buttonOrgPosition ) {
			return;
		}

		this.gameObject.transform.localPosition += new Vector3( 0, -1000, 0 );
	}

	protected void OnShowOptionUI( Notification notification ) {
		if( this.buttonBundleObject.activeSelf ) {
			this.buttonMoveInAnimation();
		}
		
		// Moves the button up 1000 units only when it is away from its original position, which
		// undoes one hide shift.
		if( this.gameObject.transform.localPosition == this.buttonOrgPosition ) {
			return;
		}
		
		this.gameObject.transform.localPosition += new Vector3( 0, 1000, 0 );
	}

	void OnDestroy() {
		if( SceneSingleton<NotificationCenter>.Instance != null ) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (new NotificationCenter.Observer (OnHideOptionUI));
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (new NotificationCenter.Observer (OnShowOptionUI));
		}
	}
}

/*
 * Runs one chapter's scrollable map: it builds stage buttons on guide points over a background
 * texture, lets the player drag the plate vertically with momentum inside a computed boundary, and
 * tweens a current-position marker between stages. Start loads the guide data and boundary, then
 * DataLoadEnded runs 0.01 s later by Invoke, creating buttons and friend markers and choosing
 * where the plate and marker start. PopupAutoCreateCoroutine then offers start-up popups one at a
 * time, waiting for each to close, and re-enables input through gameResume. Touch input is gated
 * by status, while dStatus tells Update whether to coast the plate.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class MapPlateDraggable : MonoBehaviour
{
	/// <summary>
	/// Plate-level state. Touch handlers and SetZoom act only while it is Stopped;
	/// MoveToIndexWithCharacterMove sets MovingNext, SetZoom sets Zooming and gameReady sets
	/// Started, which block dragging until something sets Stopped again.
	/// </summary>
	public EMapPlateStatus status;
	/// <summary>
	/// Start point of the current drag leg. OnDrag moves it to the previous touch whenever the
	/// vertical direction flips, so StartRelease measures only the final leg of a back-and-forth
	/// drag.
	/// </summary>
	Vector3 originPosition = new Vector3();
	Vector3 prevTouchedPosition = new Vector3();
	Vector3 touchedPosition = new Vector3();
	/// <summary>
	/// Zeroed in several handlers; OnTouchEnded toggles zoom when it is 2 or more.
	/// </summary>
	int touchCount;
	/// <summary>
	/// Seconds spent in the current drag leg, accumulated by Update while dStatus is Touched and
	/// reset with originPosition; StartRelease divides the leg distance by it.
	/// </summary>
	float draggedTime;
	bool isPinchMove;
	/// <summary>
	/// Stage index the marker was last sent to by MoveToIndexWithCharacterMove; OpenMovedIndexMap
	/// opens the stage with this index.
	/// </summary>
	int movedIndex;
	/// <summary>
	/// Plate position used as the anchor when pinchAction shifts the plate while shrinking.
	/// </summary>
	Vector3 positionBeforeZooming = new Vector3();

	/// <summary>
	/// Finger distance at the first pinchAction call; currentTouchDistance of zero means no pinch
	/// has started.
	/// </summary>
	float initialTouchDistance;
	float currentTouchDistance;
	float prevTouchDistance;
	MapButtonWithoutUIButton touchedButton;
	public MapSelectButton buttonSample;
	public MapTicketButton ticketButtonSample;

	/// <summary>
	/// Lower and upper limits for pinch scaling and the two scales SetZoom switches between; Awake
	/// sets both to windowScaleFactor.
	/// </summary>
	float smallerScale;
	float biggerScale;
	float currentScale;
	bool isZoomed;
	/// <summary>
	/// Coasting speed after release, signed like prevDirection; Update scales it by
	/// windowScaleFactor and frame time to get the per-frame move.
	/// </summary>
	float slideVelocity;
	/// <summary>
	/// Deceleration per second applied to slideVelocity while coasting; Awake sets it to 1611.
	/// </summary>
	float fraction;
	UIAtlas atlas;
	bool isWeb;

	/// <summary>
	/// Converts the plate offset into the map point currently at the screen centre, then lowers it
	/// by 80 scaled units. Example with windowScaleFactor 1.5 and plate at (0,-300,0): -1 *
	/// (0,-300,0) / 1.5 = (0,200,0), then y -= 120 gives (0,80,0).
	/// </summary>
	public Vector3 TicketDestPosition
	{
		get
		{
			Vector3 dest = gameObject.transform.localPosition;
			dest = -1f * dest / windowScaleFactor;
			dest.y -= 80f * windowScaleFactor;
			return dest;
		}
	}

	public GameObject guideObject;
	public GameObject ticketGuideObject;
	public List<UITexture> backgrounds;
	public GameObject currentPosObject;
	
	/// <summary>
	/// Drives Update: Touched accumulates drag time, Released coasts with slideVelocity, Animating
	/// only refreshes activators during tweens, Stopped does nothing.
	/// </summary>
	enum EDragStatus
	{
		Stopped,
		Released,
		Touched,
		Animating
	};
	
	List<GameObject> positionGuideList;
	List<MapSelectButton> buttons;
	Dictionary<int, UISprite> rewardSpriteDic = new Dictionary<int, UISprite>();
	Dictionary<int, MapTicketButton> ticketLockDic = new Dictionary<int, MapTicketButton>();
	/// <summary>
	/// Plate clamp limits filled by setBoundary; left and right are both 0, so PositionInside pins
	/// x to 0.
	/// </summary>
	StEdgeF boundary;
	List<OnScrollAutoActivator> activatorList;

	public int currentChapter = -1;

	public ChapterButton nextChapterButton;
	public ChapterButton backChapterButton;
	public FacebookNativeAds facebookNativeAdMap;

	/// <summary>
	/// Local position of the first ticket button, in dictionary enumeration order, whose ticket is
	/// still locked; with none locked it returns a point 100000 units up.
	/// </summary>
	Vector3 NextFogPosition
	{
		get
		{
			foreach(var ticketButton in ticketLockDic.Values)
			{
				if(!TicketManager.Instance.IsTicketUnlocked( ticketButton.ticketData ))
				{
					return ticketButton.transform.localPosition;
				}
			}
			return new Vector3( 0f, 100000f, 0f );
		}
	}

	public List<MapData> currentMapDataList;
	public MapData lastMapData;
	public TicketData ticketData;

	/// <summary>
	/// windowScaleFactor must be set before setBoundary, which scales the background height with
	/// it; friendPosObjects must exist before Start calls ResetFriendsPosObjs, which iterates it.
	/// </summary>
	void Awake()
	{
		buttons = new List<MapSelectButton>();
		
		// Scale relative to a 480-unit-wide layout, e.g. a 720-wide window gives 1.5.
		windowScaleFactor = Utility.WindowSize.x / 480f;
		
		setBoundary();
		makeActivatorList();

		smallerScale = windowScaleFactor;
		biggerScale = windowScaleFactor;
		fraction = 1611f;
		slideVelocity = 0;
		
		rewardSpriteDic = new Dictionary<int, UISprite>();
		ticketLockDic = new Dictionary<int, MapTicketButton>();
		friendPosObjects = new List<FriendPosObject>();
		atlas = AtlasLoader.Loader.atlas;
		// fadeOutEnded removes itself from this event, so it handles only the first fade-out after
		// this plate is created.
		SceneTransformManager.fadeOutEndEvent += fadeOutEnded;

		NotificationCenter.Instance.AddObserver(OnBuddyListUpdated, Message.BuddyListUpdated);
		NotificationCenter.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
		NotificationCenter.Instance.AddObserver(OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded);
		NotificationCenter.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);
		NotificationCenter.Instance.AddObserver(OnFacebookFriendsLoaded, Message.FacebookFriendsLoaded);
		NotificationCenter.Instance.AddObserver(On_StageRankPopup_InviteFriendButton_Clicked, Message.StageRankPopup_InviteFriendButton_Clicked);
		NotificationCenter.Instance.AddObserver(OnNetworkHandler_LoginCompleted, Message.NetworkHandler_LoginCompleted);

		// The marker shows the logged-in player's own buddy, or is cleared when not logged in.
		if (FacebookManager.Instance.IsLogin())
		{
			Buddy buddy = BuddyManager.Instance.Me();
			CurrentPosObject current = currentPosObject.GetComponent<CurrentPosObject>();
			if (current != null)
			{
				current.setBuddy(buddy);
			}
		}
		else
		{
			CurrentPosObject current = currentPosObject.GetComponent<CurrentPosObject>();
			if (current != null)
			{
				current.setBuddy(null);
			}
		}

		// Any active scene whose name contains "web" sets isWeb.
		if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("web") )
		{
			isWeb = true;
		}
	}

	MapSceneManager mapSceneManager;
	bool chapterUnlockAnimating;


	/// <summary>
	/// Scale and chapter are set before ResetEdge and MakeGuideList, which read them. Buttons stay
	/// disabled until fadeOutEnded or gameResume enables them.
	/// </summary>
	void Start()
	{
		mapSceneManager = MapSceneManager.Instance;

		currentScale = biggerScale;
		isZoomed = true; 

		dStatus = EDragStatus.Stopped;
		currentChapter = UserDataManager.Instance.CurrentChapterNumber;
		gameObject.transform.localScale = new Vector3( currentScale, currentScale, 1f );
		ResetEdge();
		MakeGuideList();
		ResetFriendsPosObjs();
		SetAllButtonIsEnabled( false );
		
		// The delegate only supplies the method name for the string-based Invoke and
		// StartCoroutine, so renaming the method keeps the call in step.
		System.Action dataLoadEnded = DataLoadEnded;
		Invoke(dataLoadEnded.Method.Name, 0.01f);
		System.Func<IEnumerator> popupAutoCreate = PopupAutoCreateCoroutine;
		StartCoroutine(popupAutoCreate.Method.Name);
	}
	
	/// <summary>
	/// While Released, each frame moves the plate by slideVelocity * dt * scale and cuts the speed
	/// by fraction * dt in the prevDirection sense. Example: speed 800, direction 1, dt 0.02, scale
	/// 1.5 moves 24 units and leaves 800 - 32.22 = 767.78.
	/// </summary>
	void Update()
	{
		if (dStatus == EDragStatus.Touched)
		{
			draggedTime += Time.deltaTime;
		}
		else if (dStatus == EDragStatus.Released)
		{
			Vector3 velocity = new Vector3(0f, slideVelocity * Time.deltaTime * windowScaleFactor, 0f);
			slideVelocity -= fraction * Time.deltaTime * prevDirection;
			// Stops once the speed in the drag direction is below 1; a release speed pointing
			// against prevDirection gives a negative product and stops at once.
			if (slideVelocity * prevDirection < 1)
			{
				slideVelocity = 0f;
				dStatus = EDragStatus.Stopped;
			}
			else
			{
				Vector3 dest = gameObject.transform.localPosition + velocity;
				Vector3 inside = PositionInside(dest);
				// Reaching the boundary kills momentum, but the clamped position is still applied
				// below.
				if (dest != inside)
				{
					slideVelocity = 0f;
					dStatus = EDragStatus.Stopped;
				}
		
				gameObject.transform.localPosition = inside;
				resetActivator();
			}
		}
		else if (dStatus == EDragStatus.Animating)
		{
			resetActivator();
		}
	}

	/// <summary>
	/// Removes the notification observers added in Awake when NotificationCenter still exists.
	/// </summary>
	void OnDestroy()
	{
		if(NotificationCenter.Instance != null)
		{
			NotificationCenter.Instance.RemoveObserver(OnBuddyListUpdated);
			NotificationCenter.Instance.RemoveObserver(OnFacebookConnected);
			NotificationCenter.Instance.RemoveObserver(OnFacebookMyInfoLoaded);
			NotificationCenter.Instance.RemoveObserver(On_StageRankPopup_InviteFriendButton_Clicked);
			NotificationCenter.Instance.RemoveObserver(OnFacebookDisconnected);
			NotificationCenter.Instance.RemoveObserver(OnFacebookFriendsLoaded);
			NotificationCenter.Instance.RemoveObserver(OnNetworkHandler_LoginCompleted);
		}
	}

	/// <summary>
	/// Each GUI pass sets a transparent background and draws a 1x1 button at (-1,-1), just outside
	/// the top-left corner.
	/// </summary>
	void OnGUI()
	{
		GUI.backgroundColor = Color.clear;
		GUI.Button(new Rect(-1f, -1f, 1f, 1f), string.Empty);
	}

	public ParticleSystem hereEffect;
	/// <summary>
	/// Runs once the scene fade-out finishes: attaches the "here" effect to the marker 40 units
	/// below it and enables stage buttons.
	/// </summary>
	void fadeOutEnded()
	{
		MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
		if(effectManager != null)
		{
			hereEffect = effectManager.ShowEffect(effectManager.mapHere, new Vector3(0, -40, 0), true, true, currentPosObject, 0);
		}
		SetAllButtonIsEnabled( true );
		
		SceneTransformManager.fadeOutEndEvent -= fadeOutEnded;
	}
	
	EDragStatus dStatus;
	float prevDirection;
	private float windowScaleFactor;
	/// <summary>
	/// Builds the vertical clamp from the first background only. top = pos.y - pos.y * scale;
	/// bottom lies below top by the scaled background height minus the screen height. Example:
	/// pos.y 200, scale 1.5, height 1600, screen height 1280 gives top -100 and bottom -100 - (2400
	/// - 1280) = -1220.
	/// </summary>
	void setBoundary()
	{
		boundary = new StEdgeF();
		
		boundary.left = 0f;
		boundary.right = 0f;
		
		Vector3 screenSize = Utility.WindowSize;
		
		UITexture last = backgrounds.Last();
		foreach (UITexture t in backgrounds)
		{
			int index = backgrounds.IndexOf(t);
			int width = t.width;
			int height = t.height;
			Vector3 pos = t.transform.localPosition;
			if (index == 0)
			{
				float top = pos.y - (t.transform.localPosition.y * windowScaleFactor);
				boundary.top = top;
			}
		}
		boundary.bottom = boundary.top 
			- ((backgrounds[0].height * windowScaleFactor) - screenSize.y);
	}

	/// <summary>
	/// Collects scroll activators found on background textures; MakeOneButton adds those of stage
	/// buttons later.
	/// </summary>
	void makeActivatorList()
	{
		activatorList = new List<OnScrollAutoActivator>();
		
		foreach (UITexture texture in backgrounds)
		{
			OnScrollAutoActivator activator = texture.GetComponent<OnScrollAutoActivator>();
			if (activator != null)
			{
				activatorList.Add(activator);
			}
		}
	}
	
	/// <summary>
	/// Called after every plate move so each activator can re-evaluate itself against the new plate
	/// position.
	/// </summary>
	void resetActivator()
	{
		foreach (OnScrollAutoActivator activator in activatorList)
		{
			activator.resetActive();
		}
	}
	
	/// <summary>
	/// Setting NGUI's fallThrough sends touches no other widget handles to this object, which is
	/// how OnPress and OnDrag receive them.
	/// </summary>
	private void DataLoadEnded()
	{
		UICamera.fallThrough = gameObject;

		MakeMissingGuide();
		MakeButtons();
		if (BuddyManager.Instance != null)
		{
			MakeFriendsPosObj();
		}

		// recentPlayedIndex is the stored last-played number minus one, while the highest reached
		// stage is looked up with its stored number; maxReachedRealIndex is -1 when nothing has
		// been reached, and then the last-played map data stands in.
		int lastPlayedIndex = UserDataManager.Instance.LastPlayedStageNumber;
		int recentPlayedIndex = lastPlayedIndex - 1;
		int maxReachedIndex = UserDataManager.Instance.MaxReachedStageNumber;
		int maxReachedRealIndex = maxReachedIndex - 1;

		MapData lastPlayedMapData = GameDataManager.Instance.GetMapData(recentPlayedIndex);
		MapData maxReached = GameDataManager.Instance.GetMapData(maxReachedIndex);
		if(maxReached == null && maxReachedRealIndex == -1) maxReached = lastPlayedMapData;

		TicketData reachedTicket = TicketManager.Instance.GetTicketData(maxReachedIndex);

		// The marker is shown when the highest reached stage is in this chapter, or when it has a
		// still-locked ticket whose Index is currentChapter - 1.
		if((maxReached != null && maxReached.Chapter == currentChapter)
		   || (reachedTicket != null && !TicketManager.Instance.IsTicketUnlocked(reachedTicket) && reachedTicket.Index == currentChapter - 1))
		{
			currentPosObject.gameObject.SetActive(true);
			// Just cleared the newest stage with no daily bonus pending: the marker starts on the
			// previous stage and walks to the new one after 0.6 s, while MovingNext blocks
			// touches.
			if(recentPlayedIndex == maxReachedRealIndex
			   && GameStatusManager.Instance.GameClearedStatus==EGameClearedStatus.Cleared
			   && !UserDataManager.Instance.canDailyBonusGet)
			{
				currentPosObject.transform.localPosition = PositionWithBtnIndex(recentPlayedIndex);
				status = EMapPlateStatus.MovingNext;
				System.Action movingToNextStart = MovingToNextStart;
				Invoke(movingToNextStart.Method.Name, 0.6f);
			}
			else
			{
				currentPosObject.transform.localPosition = PositionWithBtnIndex(maxReachedIndex);
			}
			


			// Max(0, ...) keeps a first-time player's index of -1 on stage 0.
			SetPosition( Mathf.Max(0, recentPlayedIndex) );
		}
		else
		{
			currentPosObject.gameObject.SetActive(false);
			if(lastPlayedMapData != null && lastPlayedMapData.Chapter == currentChapter)
			{
				SetPosition( recentPlayedIndex );
			}
			else
			{
				SetPosition( 0 );
			}
			// With the marker hidden, a cleared game moves only the plate (characterMove false) to
			// the last played stage.
			if(GameStatusManager.Instance.GameClearedStatus==EGameClearedStatus.Cleared
				&& !UserDataManager.Instance.canDailyBonusGet)
			{
				// Last StagePosition
				int lastPlayedId = UserDataManager.Instance.LastPlayedStageNumber;
				MoveToIndexWithCharacterMove(lastPlayedId, false);
			}
		}

		// Leaves MovingNext in place so the pending walk keeps touches blocked.
		if(status != EMapPlateStatus.MovingNext)
		{
			status = EMapPlateStatus.Stopped;
		}

		// No next map after the last played stage means nothing to walk to, so touches are allowed
		// again.
		if( GameDataManager.Instance.GetNextMapData( lastPlayedIndex ) == null )
		{
			status = EMapPlateStatus.Stopped;
		}
	}

	/// <summary>
	/// Takes object so it can be scheduled by name with an argument through the three-argument
	/// Invoke in SpriteMoveEndedButLocked; obj must be a boxed int.
	/// </summary>
	private void MoveToIndex(object obj)
	{
		int currentIndex = (int)obj;
		MoveToIndexWithCharacterMove(currentIndex, true);
	}


	/// <summary>
	/// Picks where the plate ends: buttons.Count (the next-chapter button) when the player sits on
	/// the first stage after this chapter's last one with its ticket locked, or when the target has
	/// no data; otherwise Level - 1. Example: 15 buttons, lastMapData.Index 44, maxReached and
	/// recent both 45, ticket locked: btnIndex 15 and the SpriteMoveEndedButLocked callback.
	/// </summary>
	void MoveToIndexWithCharacterMove(int _index, bool characterMove)
	{
		int maxReached = UserDataManager.Instance.MaxReachedStageNumber;
		int recent = UserDataManager.Instance.LastPlayedStageNumber;
		MapData targetMapData = GameDataManager.Instance.GetMapData(_index);
		bool nextTicketUnlocked = TicketManager.Instance.IsTicketUnlocked(ticketData);

		int btnIndex = 0;
		if(maxReached == recent && lastMapData.Index + 1 == recent && !nextTicketUnlocked)
		{
			btnIndex = buttons.Count;
		}
		else if(targetMapData == null)
		{
			btnIndex = buttons.Count;
		}
		else
		{
			int stageLevel = targetMapData.Level;
			btnIndex = stageLevel - 1;
		}

		// A target in a later chapter whose ticket is open skips the walk and changes chapter
		// directly.
		if(targetMapData != null && targetMapData.Chapter > lastMapData.Chapter)
		{
			if(nextTicketUnlocked)
			{
				OnNextChapterButtonClicked();
				return;
			}
		}
		bool isImmeditatePlay = false;
		status = EMapPlateStatus.MovingNext;

		Vector3 origin = PositionWithBtnIndex(_index);
		movedIndex = _index;
		
		Vector3 destPlatePos = platePositionWithIndex(btnIndex);
		
		// Duration grows 0.007 s per unit of marker travel, e.g. 300 units take 2.1 s; zero
		// distance takes the instant branch below.
		float movingDuration = Vector3.Distance(currentPosObject.transform.localPosition, origin) * 0.007f;

		var method = UITweener.Method.Linear;

		string methodName = string.Empty;
		if(isImmeditatePlay)
		{
			System.Action callback = SpriteMoveEndedButStarStageOpen;
			methodName = callback.Method.Name;
		}
		else if(maxReached == recent && lastMapData.Index + 1 == recent && !nextTicketUnlocked)
		{
			System.Action callback = SpriteMoveEndedButLocked;
			methodName = callback.Method.Name;
		}
		else
		{
			System.Action callback = SpriteMoveEnded;
			methodName = callback.Method.Name;
		}

		dStatus = EDragStatus.Animating;

		if(characterMove)
		{
			if(movingDuration > 0f)
			{
				// Only the marker tween carries the callback; the plate tween uses the same
				// duration and easing so both finish together.
				TweenPosition tps = TweenPosition.Begin(currentPosObject, movingDuration, origin);
				tps.callWhenFinished = methodName;
				tps.eventReceiver = gameObject;
				tps.method = method;
				
				TweenPosition tpd = TweenPosition.Begin(gameObject, movingDuration, destPlatePos);
				tpd.method = method;
			}
			else
			{
				// Nothing to animate: both are placed directly and the callback is sent at once by
				// name.
				currentPosObject.transform.localPosition = origin;
				gameObject.transform.localPosition = destPlatePos;
				SendMessage( methodName );
			}
		}
		else
		{
			// Plate-only move: the marker stays where it is.
			gameObject.transform.localPosition = destPlatePos;
			SendMessage( methodName );
		}
	}

	/// <summary>
	/// Plays the move sound and walks the marker to the stored last-played stage number.
	/// </summary>
	public void MovingToNextStart()
	{
		SoundManager.PlayMapSceneSound( EMapSceneSound.MoveCurrentPosition );
		int nextStageId = UserDataManager.Instance.LastPlayedStageNumber;
		MoveToIndexWithCharacterMove(nextStageId, true);
	}

	/// <summary>
	/// Ends a marker walk. Arriving at the highest reached stage plays the unlock effect at the
	/// marker and starts FollowTarget with it; the stage popup then opens after 0.66 s, or at once
	/// when no effect manager exists.
	/// </summary>
	public void SpriteMoveEnded()
	{
		Debug.Log("##start::spriteMoveEnded");
		dStatus = EDragStatus.Stopped;
		
		int currentIndex = UserDataManager.Instance.LastPlayedStageNumber;
		int maxReachedIndex = UserDataManager.Instance.MaxReachedStageNumber;
		MapData mapData = GameDataManager.Instance.GetMapData(currentIndex);
		
		if ( mapData == null )
		{
			return;
		}
		
		int level = mapData.Level;
		Debug.Log(currentIndex);
		float delay = 0.66f;
		
		MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
		if(effectManager != null)
		{
			CurrentPosObject currentPosObject = FindObjectOfType<CurrentPosObject>();
			if(currentPosObject != null)
			{
				if(movedIndex == maxReachedIndex)
				{
					// Effect is spawned at the marker's world position.
					ParticleSystem psys = effectManager.ShowEffect(effectManager.unlockMap, 
					                  currentPosObject.transform.position, 1);
					
					// FollowTarget reads the "target" and "follow" keys from this dictionary.
					Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();
					dict.Add("target", currentPosObject.gameObject);
					dict.Add("follow", psys.gameObject);
					
					StartCoroutine(FollowTarget(dict));
				}
			}
			
			System.Action openPopup = OpenPopup;
			Invoke(openPopup.Method.Name, delay);
		}
		else
		{
			OpenPopup();
		}
	}

	/// <summary>
	/// Opens the stage the marker was last moved to.
	/// </summary>
	void OpenPopup()
	{
		Debug.Log("###start:: openPopup");

		OpenMovedIndexMap();
	}

	/// <summary>
	/// If another popup is showing, re-runs itself once WaitOtherPopupAndCallAction sees it closed.
	/// Otherwise a missing or already unlocked ticket walks the marker back to the last played
	/// stage after 0.1 s, the final chapter's ticket (Index MAX_CHAPTER_COUNT - 1) shows
	/// LastTicketPopup, and any other locked ticket opens TicketBuyPopup for it.
	/// </summary>
	public void SpriteMoveEndedButLocked()
	{
		if(MapScenePopupUIManager.Instance.currentAppearedPopup != null)
		{
			System.Func<object, IEnumerator> waitAction = WaitOtherPopupAndCallAction;
			System.Action callback = SpriteMoveEndedButLocked;
			StartCoroutine(waitAction.Method.Name, callback);
			return;
		}
		Debug.Log("###start:spriteMoveEndedButLocked");
		dStatus = EDragStatus.Stopped;
		int lastPlayedId = UserDataManager.Instance.LastPlayedStageNumber;
		TicketData ticketData = this.ticketData;
		if(ticketData == null || TicketManager.Instance.IsTicketUnlocked(ticketData))
		{
			System.Action<object> moveToIndex = MoveToIndex;
			this.Invoke(moveToIndex.Method.Name, lastPlayedId, 0.1f);
		}
		else
		{
			if(ticketData.Index == (int)Config.MAX_CHAPTER_COUNT - 1 && MapScenePopupUIManager.Instance != null && MapScenePopupUIManager.Instance.lastTicketPopupPrefab != null)
			{
				GameObject popupGO = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.lastTicketPopupPrefab.gameObject);
				LastTicketPopup lastTicketPopup = popupGO.GetComponent<LastTicketPopup>();
				if(lastTicketPopup == null)
				{
					return;
				}
			}
			else 
			{
				// Create TicketBuyPopup
				GameObject popupGO = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.ticketBuyPopupPrefab.gameObject);
				TicketBuyPopup ticketBuyPopup = popupGO.GetComponent<TicketBuyPopup>();
				
				if(ticketBuyPopup == null)
				{
					// Without a TicketBuyPopup component the marker is walked back to the last
					// played stage.
					MoveToIndexWithCharacterMove(lastPlayedId, true);
					return;
				}
				
				ticketBuyPopup.TicketData = ticketData;
			}
		}
	}

	/// <summary>
	/// Ends a walk by posting the star-stage notification instead of opening a stage.
	/// </summary>
	public void SpriteMoveEndedButStarStageOpen()
	{
		Debug.Log("###start:spriteMoveEndedButStarStageOpen");
		dStatus = EDragStatus.Stopped;
		
		NotificationCenter.Instance.PostNotification(Message.StarStage_Button_Clicked);
	}

	/// <summary>
	/// Ends a walk by opening the stage at movedIndex.
	/// </summary>
	public void spriteMoveEndedButReview()
	{
		Debug.Log("###start:spriteMoveEndedButReview");
		dStatus = EDragStatus.Stopped;

		OpenMovedIndexMap();
	}

	/// <summary>
	/// Snaps the marker without a tween.
	/// </summary>
	public void replaceCurrentPosObjectIndex(int index)
	{
		currentPosObject.transform.localPosition = PositionWithBtnIndex(index);
	}
	
	/// <summary>
	/// chapterUnlockAnimating stops OnTouchBegan from pressing stage buttons. If the next-chapter
	/// button is still locked, its unlock animation plays and its callback is wired to the chapter
	/// change.
	/// </summary>
	public void ticketUnlocked()
	{
		chapterUnlockAnimating = true;
		buyCompleteManagerEnded();
	}
	
	private void buyCompleteManagerEnded()
	{
		int currentIndex = UserDataManager.Instance.LastPlayedStageNumber;
		
		if(!nextChapterButton.isUnlocked)
		{
			ticketUnlockEnded();
		}
		else
		{
			chapterUnlockAnimating = true;
		}
	}

	private void ticketUnlockEnded()
	{
		Debug.Log(MethodBase.GetCurrentMethod().Name+"()");
		nextChapterButton.callback = OnNextChapterButtonClicked;
		nextChapterButton.PlayeUnlockAnimation();
	}

	/// <summary>
	/// Precondition: movedIndex must have map data whose Level - 1 is a valid index into this
	/// chapter's buttons.
	/// </summary>
	void OpenMovedIndexMap()
	{
		Debug.Log("###start:: openMovedIndexMap");
		Debug.Log(" - movedIndex =" + movedIndex);
		MapData mapData = GameDataManager.Instance.GetMapData(movedIndex);
		MapSelectButton button = buttons[mapData.Level - 1];
		mapSceneManager.SetStage(button.mapData);
	}
	
	void ResetEdge()
	{
		setBoundary();
	}

	/// <summary>
	/// Reads this chapter's layout: background name, stage positions, and offsets for the back,
	/// next and ad widgets. An empty name or no positions sends the player back a chapter. The
	/// background is forced to 480 wide keeping aspect, e.g. a 1024x2048 texture gives height 960,
	/// and the boundary is rebuilt from it.
	/// </summary>
	void LoadMapGuideData()
    {
		// 맵 위치 다시 잡기
		currentMapDataList = GameDataManager.Instance.GetMapDataListByChapter(currentChapter);
		// The chapter's last map data and its ticket decide the locked-chapter cases in
		// MoveToIndexWithCharacterMove and PositionWithBtnIndex.
		lastMapData = currentMapDataList[currentMapDataList.Count-1];
		ticketData = TicketManager.Instance.GetTicketData( lastMapData );
		
		string bgTextureName = string.Empty;
		
		List<Vector3> positions = new List<Vector3>();
		Vector3 nextChapter = new Vector3();
		Vector3 last =  new Vector3();
		Vector3 adPosition = Vector3.zero;
		
		if( facebookNativeAdMap == null )
		{
			Utility.GetMapGuide( currentChapter, ref bgTextureName, ref positions, ref last, ref nextChapter );
		}
		else
		{
			Utility.GetMapGuide( currentChapter, ref bgTextureName, ref positions, ref last, ref nextChapter, ref adPosition );
		}
		
		if(bgTextureName==string.Empty || positions.Count==0)
		{
			OnBackChapterButtonClicked();
			return;
		}

		Texture bg = Resources.Load<Texture>("map_bg/" + bgTextureName);
		backgrounds[0].mainTexture = bg;
		backgrounds[0].width = 480;
		backgrounds[0].height = 480 * bg.height / bg.width;
		
		ResetEdge();
		
		GameObject mapButtonGuide = GameObject.Find("MapButtonGuide");
		// Widgets are first moved to the background's position, then raised by half its height
		// below before their own offsets are added.
		mapButtonGuide.transform.position = backgrounds[0].transform.position;
		nextChapterButton.transform.position = backgrounds[0].transform.position;
		backChapterButton.transform.position = backgrounds[0].transform.position;
		
		mapButtonGuide.transform.localPosition+= Vector3.up * (backgrounds[0].height / 2f);
		backChapterButton.transform.localPosition+= Vector3.up * (backgrounds[0].height / 2f);
		nextChapterButton.transform.localPosition+= Vector3.up * (backgrounds[0].height / 2f);
		
		// A zero offset means none was given, so a fixed default is used: 100 up for the back
		// button, height - 150 for the next button, 150 for the ad.
		if(last != Vector3.zero)
		{
			// 최하단 labelGO pos
			backChapterButton.transform.localPosition += last;
		}
		else
		{
			backChapterButton.transform.localPosition += Vector3.up * 100;
		}
		
		if(nextChapter != Vector3.zero)
		{
			// 최상단 labelGO pos
			nextChapterButton.transform.localPosition += nextChapter;
		}
		else
		{
			nextChapterButton.transform.localPosition += Vector3.up * (backgrounds[0].height - 150);
		}
		
		if( facebookNativeAdMap != null )
		{
			facebookNativeAdMap.transform.position = backgrounds[0].transform.position;
			facebookNativeAdMap.transform.localPosition += Vector3.up * (backgrounds[0].height / 2f);
			if( adPosition != Vector3.zero )
			{
				facebookNativeAdMap.transform.localPosition += adPosition;
			}
			else
			{
				facebookNativeAdMap.transform.localPosition += Vector3.up * 150;
			}
		}
		
		// Children past the chapter's data or past the supplied positions are destroyed; Destroy
		// takes effect at the end of the frame, so childCount and GetChild(i) stay stable during
		// this loop.
		for (int i = 0; i < mapButtonGuide.transform.childCount; ++i)
		{
			Transform child = mapButtonGuide.transform.GetChild(i);
			if (i < currentMapDataList.Count)
			{
				child.name = "stage_" + currentMapDataList[i].Index;
			}
			else
			{
				Destroy(child.gameObject);
				continue;
			}
				
			if(i < positions.Count)
			{ 
				child.transform.localPosition = positions[i];
			}
			else
			{
				Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Gathers guideObject children named stage_1, stage_2 and so on up to the child count; names
	/// that are absent are skipped. Then adds web guides and loads the chapter layout, which
	/// DataLoadEnded relies on.
	/// </summary>
	void MakeGuideList()
	{
		positionGuideList = new List<GameObject>();

		for (int count = guideObject.transform.childCount, i = 0; i < count; i++)
		{
			string name = string.Format("stage_{0}", i + 1);
			Transform child = guideObject.transform.Find(name);
			if (child != null)
			{
				positionGuideList.Add(child.gameObject);
			}
		}

		MakeMissingGuide();
		LoadMapGuideData();
	}

	/// <summary>
	/// In web loading mode, adds sprite guides until the list matches the full map data count, five
	/// per row: x from -180 in steps of 90, rows 100 apart starting 200 above the last guide.
	/// Example: i = 7 gives column 2, row 1, so x 0 and y lastPosY + 100. Needs at least one
	/// existing guide for Last().
	/// </summary>
	void MakeMissingGuide()
	{
		if( GameDataManager.Instance.GameDataLoadingType == EGameDataLoadingType.InWeb )
		{
			// Dynamic create for not implemented guide
			
			int currentChildCount = positionGuideList.Count;
			int fullChildCount = GameDataManager.Instance.GetAllMapDataList().Count;
			// A second call adds nothing once the counts match.
			if (currentChildCount < fullChildCount)
			{
				GameObject lastObj = positionGuideList.Last();
				float lastPosY = lastObj.transform.localPosition.y + 200;
				for (int i = 0; i < (fullChildCount - currentChildCount); i++)
				{
					string objName = "stage_" + (i + currentChildCount).ToString();
					UISprite newGuideObj = NGUITools.AddSprite(guideObject, atlas, "map_icon_score", int.MaxValue);
					newGuideObj.MakePixelPerfect();
					int cols = i % 5;
					int rows = i / 5;
					float posX = -180 + (90 * cols);
					float posY = lastPosY + (100 * rows);
					newGuideObj.transform.localPosition = new Vector3(posX, posY, 0);
					newGuideObj.name = objName;
					newGuideObj.depth = 1;
					positionGuideList.Add(newGuideObj.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilding first removes the old buttons' activators from activatorList so resetActivator
	/// does not reach destroyed objects.
	/// </summary>
	void MakeButtons()
	{
		if (buttons.Count > 0 )
		{
			foreach ( MapSelectButton btn in buttons )
			{
				OnScrollAutoActivator act = btn.GetComponent<OnScrollAutoActivator>();
				if (act != null && activatorList.Contains(act))
				{
					activatorList.Remove(act);
				}
				Destroy(btn.gameObject);
			}
			buttons.Clear();
		}
		
		foreach (MapData m in currentMapDataList)
		{
			int index = m.Index;
			// 해당 맵을 어떤 챕터에 그릴지 스코프 변수에 담아 함수 호출
			
			MakeOneButton(m, index);
		}
	}
	
	/// <summary>
	/// Clones buttonSample under the plate and names it "INDEX:index/chapter-level", the name the
	/// opening animation searches for. Its activator is told to track this plate. The button takes
	/// the world position of the guide at Level - 1, and that guide sprite's alpha is set to 0.
	/// </summary>
	MapSelectButton MakeOneButton(MapData _m, int _index)
	{
		MapSelectButton mb = null;
		
		if (_m != null)
		{
			GameObject go = NGUITools.AddChild(gameObject, buttonSample.gameObject);
			mb = go.GetComponent<MapSelectButton>();
			if (mb != null)
			{
				mb.name = "INDEX:" + _m.Index.ToString() + "/" + _m.Chapter.ToString() + "-" + _m.Level.ToString();
				mb.setDatas(_m);
				buttons.Add(mb);
			}
		}
		
		// REGIST ACTIVATOR
		if (mb != null)
		{
			OnScrollAutoActivator activator = mb.GetComponent<OnScrollAutoActivator>();
			if (activator != null)
			{
				activator.movingPanel = gameObject;
				activatorList.Add(activator);
			}
		}
		
		GameObject pg = positionGuideList[(_m.Level-1)];
		if (pg != null)
		{
			float newAlpha = 0f;
			float oldAlpha = 0f;
			Vector3 destPos = pg.transform.position;
			
			if (mb != null)
			{
				int maxReached = UserDataManager.Instance.MaxReachedStageNumber;
				mb.transform.position = destPos;
			}
			
			UISprite oldGuide = pg.GetComponent<UISprite>();
			if (oldGuide != null)
			{
				if (_m != null)
				{
					oldGuide.alpha = 0f;
				}
				else
				{
					oldGuide.alpha = 0.3f;
				}
			}
		}
		
		return mb;
	}

	/// <summary>
	/// Clamps each axis separately into boundary; with left and right at 0, x always comes back as
	/// 0.
	/// </summary>
	Vector3 PositionInside (Vector3 _dest)
	{
		Vector3 newDest = _dest;
		if (newDest.x < boundary.left)
		{
			newDest.x = boundary.left;
		}
		
		if (newDest.y < boundary.bottom)
		{
			newDest.y = boundary.bottom;
		}
		
		if (newDest.x > boundary.right)
		{
			newDest.x = boundary.right;
		}
		
		if (newDest.y > boundary.top)
		{
			newDest.y = boundary.top;
		}
		return newDest;
	}
	
	public void SetAllButtonIsEnabled(bool _value )
	{
		foreach ( MapSelectButton button in buttons )
		{
			button.isEnabled = _value;
		}
	}

#region TOUCH EVENT HANDLER
	
	/// <summary>
	/// Only after a release: speed is the last leg's distance over its duration, less one frame of
	/// deceleration. Example: 120 units in 0.2 s gives 600 - 1611 * 0.016 ≈ 574. A zero duration
	/// gives 0 before that subtraction.
	/// </summary>
	void StartRelease()
	{
		if (dStatus != EDragStatus.Released)
		{
			return;
		}
		
		float amount = touchedPosition.y - originPosition.y;
		
		float velocity = draggedTime == 0f ? 0f : amount / draggedTime;
		slideVelocity = velocity - fraction * Time.deltaTime;
	}

	/// <summary>
	/// Ignored unless Stopped. Scale and position tween over 0.3 s and ZoomEnded restores Stopped;
	/// the destination is also stored as the pinch anchor.
	/// </summary>
	public void SetZoom( bool _value, MapSelectButton _button)
	{
		if (status != EMapPlateStatus.Stopped)
		{
			return;
		}
		isZoomed = _value;
		currentScale = _value ? biggerScale : smallerScale;
		// With a button the plate ends with that button at the centre; a pinch keeps the touched point.
		Vector3 dest = _button != null ? platePositionWithIndex(buttons.IndexOf(_button)) : PositionWhenScaleChanged(_value);
		status = EMapPlateStatus.Zooming;
		TweenScale.Begin(gameObject, 0.3f, new Vector3(currentScale, currentScale, 1f));
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, dest);
		tween.callWhenFinished = "ZoomEnded";
		tween.eventReceiver = gameObject;
		positionBeforeZooming = dest;
		resetActivator();
	}

	/// <summary>
	/// Zooming out maps (touch + plate) / biggerScale; zooming in maps (plate - touch) *
	/// currentScale, then clamps. Example: touch (0,100), plate (0,-400), scale 1.5 zooming in
	/// gives (0,-750).
	/// </summary>
	Vector3 PositionWhenScaleChanged(bool _isZoom)
	{
		Vector3 newDest = Vector3.zero;
		if (!_isZoom)
		{
			newDest = (touchedPosition + gameObject.transform.localPosition) / biggerScale;
		}
		else
		{
			newDest = (touchedPosition * -currentScale)
				  + (gameObject.transform.localPosition * currentScale);
		}
		
		newDest = PositionInside(newDest);
		return newDest;
	}
	
	/// <summary>
	/// Centres the plate on the back button for an earlier chapter, the next button for a later
	/// one, or the stage's own button; unknown indices leave the plate where it is.
	/// </summary>
	public void SetPosition(int _index)
	{
		MapData targetMapData = GameDataManager.Instance.GetMapData(_index);
		if (targetMapData == null)
			return;
		
		if (targetMapData.Chapter < currentChapter)
		{
			Vector3 moveTo = platePositionWithIndex(-1);
			gameObject.transform.localPosition = moveTo;
		}
		else if (targetMapData.Chapter > currentChapter)
		{
			Vector3 moveTo = platePositionWithIndex(buttons.Count);
			gameObject.transform.localPosition = moveTo;
		}
		else
		{
			Vector3 moveTo = platePositionWithIndex(targetMapData.Level-1);
			gameObject.transform.localPosition = moveTo;
		}

		resetActivator();
	}

	/// <summary>
	/// Marker position for a stage: above the next-chapter button when the player is stuck at a
	/// locked chapter end, above the back button for earlier chapters, otherwise above the stage's
	/// button, each offset by (2,40,0). Out-of-range indices return Vector3.zero.
	/// </summary>
	Vector3 PositionWithBtnIndex(int _index)
	{
		int maxReached = UserDataManager.Instance.MaxReachedStageNumber;
		int recent = UserDataManager.Instance.LastPlayedStageNumber;
		int mapDataCount = GameDataManager.Instance.MapDataCount;
		
		MapData targetMap = GameDataManager.Instance.GetMapData(_index);
		int targetRealLevel = 0;
		int btnIndex = 0;
		if(targetMap == null)
		{
			targetRealLevel = mapDataCount;	
			btnIndex = buttons.Count;
		}
		else
		{
			targetRealLevel = targetMap.Level;	
			btnIndex = targetRealLevel - 1;
		}
		
		if(btnIndex<0 || btnIndex>buttons.Count)
		{	
			return Vector3.zero;
		}
		
		bool nextTicketUnlocked = TicketManager.Instance.IsTicketUnlocked(ticketData);
		Vector3 movePoint = Vector3.zero;

		if(!nextTicketUnlocked && _index==maxReached && maxReached == lastMapData.Index+1)
		{
			movePoint = nextChapterButton.transform.localPosition + new Vector3(2, 40, 0);

			Vector2 pos = Utility.WindowSize;			
			// Points farther than half a window width from centre are shifted one full width
			// toward it; with width 480, x 300 becomes -180.
			if(Mathf.Abs(movePoint.x) > (pos.x*0.5f))
			{
				movePoint.x -= (pos.x * movePoint.x / Mathf.Abs(movePoint.x));
			}
		}
		else if(targetMap != null && targetMap.Chapter < currentChapter)
		{
			movePoint = backChapterButton.transform.localPosition + new Vector3(2, 40, 0);

			Vector2 pos = Utility.WindowSize;
			if(Mathf.Abs(movePoint.x) > (pos.x*0.5f))
			{
				movePoint.x -= (pos.x * movePoint.x / Mathf.Abs(movePoint.x));
			}
		}
		else if(btnIndex < buttons.Count)
		{
			MapSelectButton tarBtn = buttons[btnIndex];
			movePoint = tarBtn.transform.localPosition + new Vector3(2, 40, 0);
					
			Vector2 pos = Utility.WindowSize;
			if(Mathf.Abs(movePoint.x) > (pos.x*0.5f))
			{
				movePoint.x -= (pos.x * movePoint.x / Mathf.Abs(movePoint.x));
			}
		}
		else
		{
			return Vector3.zero;
		}
				
		return movePoint;
	}

	/// <summary>
	/// Plate offset that brings a target to the centre: its local position negated and scaled, then
	/// clamped. Example: button at (60,500), scale 1.5 gives (-90,-750) and the clamp sets x to 0.
	/// Count means the next button, -1 the back button, any other out-of-range index the last
	/// button.
	/// </summary>
	Vector3 platePositionWithIndex(int _buttonIndex)
	{
		Vector3 moveTo = Vector3.zero;
		
		if(_buttonIndex > -1 && _buttonIndex < buttons.Count)
		{
			MapSelectButton selected = buttons[_buttonIndex];
			moveTo = selected.transform.localPosition;
		}
		else if(_buttonIndex == buttons.Count)
		{
			moveTo = nextChapterButton.transform.localPosition;
		}
		else if(_buttonIndex == -1)
		{
			moveTo = backChapterButton.transform.localPosition;
		}
		else
		{
			MapSelectButton before = buttons[buttons.Count - 1];
			moveTo = before.transform.localPosition;
		}
		
		moveTo *= -1f * currentScale;
		moveTo = PositionInside(moveTo);
		return moveTo;
	}
	
	/// <summary>
	/// Only clears Zooming, so a status set while the tween ran is kept.
	/// </summary>
	void ZoomEnded()
	{
		if (status == EMapPlateStatus.Zooming)
		{
			status = EMapPlateStatus.Stopped;
		}
	}

	/// <summary>
	/// Zooms to the last played stage when it belongs to this chapter.
	/// </summary>
	public void moveToCurrent()
	{
		int recentIndex = UserDataManager.Instance.LastPlayedStageNumber;
		
		MapData mapData = GameDataManager.Instance.GetMapData( recentIndex );
		if ( mapData == null || mapData.Chapter != currentChapter )
		{
			return;
		}
		
		MapSelectButton button = buttons[ mapData.Level-1 ];
		SetZoom(true, button);
	}

	/// <summary>
	/// Zooms to the highest reached stage when it belongs to this chapter.
	/// </summary>
	public void moveToHighest()
	{
		int currentIndex = UserDataManager.Instance.MaxReachedStageNumber;
		
		MapData mapData = GameDataManager.Instance.GetMapData( currentIndex );
		if ( mapData == null || mapData.Chapter != currentChapter )
		{
			return;
		}
		
		MapSelectButton button = buttons[ mapData.Level-1 ];
		SetZoom(true, button);
	}
	
	/// <summary>
	/// Freezes the map for a popup or game start: buttons off, Started blocks touches, and the
	/// "here" effect is moved 1600 units aside.
	/// </summary>
	public void gameReady()
	{
		SetAllButtonIsEnabled(false);
		status = EMapPlateStatus.Started;
		if(hereEffect != null)
		{
			hereEffect.transform.localPosition = new Vector3(1600, 0, -50);
		}
	}
	
	/// <summary>
	/// Undoes gameReady and returns the effect under the marker.
	/// </summary>
	public void gameResume()
	{
		SetAllButtonIsEnabled(true);
		status = EMapPlateStatus.Stopped;
		if(hereEffect != null)
		{
			hereEffect.transform.localPosition = new Vector3(-2, -40, -50);
		}
	}
	
#endregion

#region Facebook
	
	public GameObject friendsPosObjSample;

	List<FriendPosObject> friendPosObjects;

	/// <summary>
	/// Destroys friend markers and clears friends shown on the marker.
	/// </summary>
	public void ResetFriendsPosObjs()
	{
		foreach (FriendPosObject friend in friendPosObjects)
		{
			Destroy(friend.gameObject);
		}
		friendPosObjects.Clear();
		
		CurrentPosObject current = currentPosObject.GetComponent<CurrentPosObject>();
		if (current != null)
		{
			current.setFriendBuddys(null);
		}
	}
	
	/// <summary>
	/// Groups Facebook friends other than the player by their stage, skipping repeats. Friends
	/// whose stage, stage + 1 looked up in the map data, is in this chapter get a marker 5 units
	/// above that stage; at the highest reached stage they join the player's marker instead.
	/// </summary>
	public void MakeFriendsPosObj()
	{
		Dictionary<int, List<Buddy>> buddyPositions = new Dictionary<int, List<Buddy>>();
		for (int index = 0; index < BuddyManager.Instance.BuddyCount; index++)
		{
			Buddy buddy = BuddyManager.Instance.GetBuddy(index);
			if (buddy.buddy_type != Buddy.BuddyType.TYPE_FACEBOOK || buddy.isMe)
			{
				continue;
			}
			
			List<Buddy> sameStageFriend = null;
			int key = buddy.stage;
			if (!buddyPositions.ContainsKey(key))
			{
				sameStageFriend = new List<Buddy>();
				buddyPositions.Add(key, sameStageFriend);
			}
			else
			{
				sameStageFriend = buddyPositions[key];
			}
			if (!sameStageFriend.Contains(buddy))
			{
				sameStageFriend.Add(buddy);
			}
		}
		
		int maxReached = UserDataManager.Instance.MaxReachedStageNumber;
		foreach (KeyValuePair<int, List<Buddy>> entry in buddyPositions)
		{
			int index = entry.Key;
			int level = index + 1;
			MapData stageData = GameDataManager.Instance.GetMapData(level);
			if (stageData == null)
			{
				continue;
			}
			
			if(stageData.Chapter != currentChapter)
				continue;
			
			List<Buddy> buddys = entry.Value;
			
			if(maxReached == level)
			{
				CurrentPosObject currentObj = currentPosObject.GetComponent<CurrentPosObject>();
				if (currentObj != null)
				{
					currentObj.setFriendBuddys(buddys);
				}
			}
			else
			{
				Vector3 positionPoint = PositionWithBtnIndex(level);
				GameObject newFriendPosObject = NGUITools.AddChild(gameObject, friendsPosObjSample.gameObject);
				newFriendPosObject.transform.localPosition = positionPoint + new Vector3(0, 5, 0);
				FriendPosObject friendPos = newFriendPosObject.GetComponent<FriendPosObject>();
				friendPos.setBuddys(buddys);
				friendPosObjects.Add(friendPos);
			}
		}
	}

	/// <summary>
	/// Closing a reward or review popup opens the moved-to stage.
	/// </summary>
	private void rewardPopupClosed()
	{
		OpenMovedIndexMap();
	}
	
	public void reviewPopupClosed()
	{
		OpenMovedIndexMap();
	}

	public void notiEventPopupClosed()
	{
		gameResume();
	}
#endregion

#region DRAG

    public bool nextChapterButtonClicked;

    /// <summary>
    /// NGUI calls this with true on press and false on release.
    /// </summary>
    void OnPress(bool _isDown)
    {
		if (_isDown) {
			OnTouchBegan();
		} else {
			OnTouchEnded();
		}
	}

	/// <summary>
	/// Ignored unless Stopped. Records the touch as origin, previous and current point; subtracting
	/// the plate position puts it in plate space for pushDown, and the first button that accepts it
	/// is remembered. No button is pressed while a chapter unlock is animating.
	/// </summary>
	private void OnTouchBegan()
	{
		if (status != EMapPlateStatus.Stopped)
		{
			return;
		}

		draggedTime = 0f;
		originPosition = Utility.TouchedPosition();
		prevTouchedPosition = Utility.TouchedPosition();
		touchedPosition = Utility.TouchedPosition();
		dStatus = EDragStatus.Touched;

		Vector3 touchedPosInMap = touchedPosition - gameObject.transform.localPosition;
		if(!chapterUnlockAnimating)
		{
			foreach(MapSelectButton button in buttons)
			{
				if(button.pushDown(touchedPosInMap, currentScale))
				{
					touchedButton = button;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Moves the plate by the first touch's delta and clamps it. Direction is the sign of the y
	/// delta, keeping the old one on a zero delta; a flip restarts the leg so release speed follows
	/// the last leg.
	/// </summary>
	void OnDrag(Vector2 _delta)
	{
		if (status != EMapPlateStatus.Stopped)
		{
			return;
		}

		List<Vector2> touches = Utility.AllTouchedPosition();
		
		// Assumes at least one active touch.
		touchedPosition = touches[0];
		Vector3 dest = touchedPosition - prevTouchedPosition;
		
		Vector3 pos = gameObject.transform.localPosition + new Vector3(dest.x, dest.y, 0);
		float direction = dest.y == 0 ? prevDirection : dest.y / Mathf.Abs(dest.y);
		
		if (direction != prevDirection)
		{
			draggedTime = 0f;
			prevDirection = direction;
			originPosition = prevTouchedPosition;
		}
		
		pos = PositionInside(pos);
		gameObject.transform.localPosition = pos;
		resetActivator();
		
		prevTouchedPosition = touchedPosition;
		
		float dragLength = Vector3.Distance(originPosition, touchedPosition);
		if (dragLength > 40f)
		{
			touchCount = 0;
		}
	}
	
	/// <summary>
	/// Under 30 units of travel a touched button is clicked and the plate stops; longer drags
	/// cancel the press and let the plate coast. Release speed is computed at the end from the last
	/// leg.
	/// </summary>
	void OnTouchEnded()
	{
		if (status != EMapPlateStatus.Stopped)
		{
			touchCount = 0;
			return;
		}

		currentTouchDistance = 0f;
		float dragLength = Vector3.Distance(touchedPosition, originPosition);

		bool isMoved = draggedTime < 0.17f ? dragLength < 15f : false;

		touchCount = 0;
		
		if (touchedButton != null)
		{
			if(dragLength < 30f)
			{
				touchedButton.pushUp();

				dStatus = EDragStatus.Stopped;
			}
			else
			{
				touchedButton.pushCancel();

				dStatus = EDragStatus.Released;
			}

			touchedButton = null;
			touchCount = 0;
		}
		else
		{
			dStatus = EDragStatus.Released;
		}
		
		if (touchCount >= 2 || currentTouchDistance > 0)
		{
			bool value = !isZoomed;
			SetZoom(value, null);
			
			touchCount = 0;
		}
		
		positionBeforeZooming = gameObject.transform.localPosition;
		isPinchMove = false;
		
		StartRelease();
	}
	
	/// <summary>
	/// The first call records the finger distance; later calls scale by its ratio, clamped to the
	/// scale limits. Example: 200 then 150 gives 0.75, so a 1.5 base scale becomes 1.125 before
	/// clamping. Shrinking also slides the plate by (1 - ratio) of the touch's offset from the
	/// anchor.
	/// </summary>
	void pinchAction(Vector2 _prev, Vector2 _next)
	{
		if (currentTouchDistance == 0)
		{
			initialTouchDistance = Vector2.Distance(_prev, _next);
			currentTouchDistance = initialTouchDistance;
			prevTouchDistance = initialTouchDistance;
		}
		else
		{
			if (_prev != _next)
			{
				currentTouchDistance = Vector2.Distance(_prev, _next);
				float originScale = isZoomed ? biggerScale : smallerScale;
				float zoomSize = currentTouchDistance / initialTouchDistance;
				
				float newScale = originScale * zoomSize;
				
				if (newScale < smallerScale)
				{
					newScale = smallerScale;
				}
				
				if (newScale > biggerScale)
				{
					newScale = biggerScale;
				}
				
				currentScale = newScale;
				ResetEdge();
				if (zoomSize < 1f)
				{
					Vector3 dist = (touchedPosition - positionBeforeZooming);
					dist *= (1f - zoomSize);
					Vector3 dest = gameObject.transform.localPosition + dist;
					gameObject.transform.localPosition = dest;
				}

				gameObject.transform.localScale = new Vector3(newScale, newScale, 1f);
				prevTouchDistance = currentTouchDistance;
			}
		}
	}
#endregion

#region PopupAutocreate

	/// <summary>
	/// Plays the intro only for a player with no reached stage and no character played.
	/// </summary>
	bool MakeFirstEnterOpeningAnimation()
	{
		if (UserDataManager.Instance.MaxReachedStageNumber < 1
		    && CharacterManager.Instance.LastPlayedCharacterIndex == -1)
		{
			System.Func<IEnumerator> openingAnimation = MapSceneFirstEnterOpeningAnimationCoroutine;
			StartCoroutine(openingAnimation.Method.Name);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires a Facebook login and the stored flag; the flag is cleared only when the popup
	/// component exists.
	/// </summary>
	bool MakeInviteFriendsPopup()
	{
		if (!FacebookManager.Instance.IsLogin())
		{
			return false;
		}
		
		if (UserDataManager.Instance.canShowInviteFriendsPopup)
		{
			if (MapScenePopupUIManager.Instance != null
				&& MapScenePopupUIManager.Instance.inviteFriendsPopupPrefab != null)
			{
				// Set on the prefab before cloning so the clone starts with the invite action.
				MapScenePopupUIManager.Instance.inviteFriendsPopupPrefab.action_type = global::InviteFriendsPopup.ACTION_TYPE.TYPE_INVITE;
				GameObject obj = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.inviteFriendsPopupPrefab.gameObject);
				InviteFriendsPopup popup = obj.GetComponent<InviteFriendsPopup>();
				if (popup != null)
				{
					UserDataManager.Instance.canShowInviteFriendsPopup = false;
					
					gameReady();
					MapScenePopupUIManager.Instance.currentAppearedPopup = popup;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// If setting phase and count throws, the popup is destroyed, input is resumed and the step
	/// reports no popup.
	/// </summary>
	bool MakeDailyBonusPopup()
	{
		if (UserDataManager.Instance.canDailyBonusGet)
		{
			GameObject obj = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.dailyBonusPopupPrefab.gameObject);
			DailyBonusPopup popup = obj.GetComponent<DailyBonusPopup>();
			if (popup != null)
			{
				gameReady();
				MapScenePopupUIManager.Instance.currentAppearedPopup = popup;
				UserDataManager.Instance.refreshDailyBonusCount();
				try {
					int phase = UserDataManager.Instance.dailyBonusPhase;
					int count = UserDataManager.Instance.dailyBonusCount;
					popup.SetPhaseNCount(phase, count);
					return true;
				} catch(Exception e) {
					Debug.LogWarning("CANNOT MAKE DAILYBONUS / " + e);
					Destroy(obj);
					gameResume();
				}
			}
		}
		return false;
	}

	bool MakeFirstPurchaseEventPopup()
	{
		return false;
	}

	/// <summary>
	/// Skipped once the package character is collected; otherwise posts the package notification
	/// and clears the flag.
	/// </summary>
	bool MakePackageItemEventPopup()
	{
		if(CharacterManager.Instance.IsCollectedCharacter(PackageItemEventPopup.packageCharacterIndex))
		{
			return false;
		}
		if (UserDataManager.Instance.canShowPackageItemEventPopup)
		{
			NotificationCenter.Instance.PostNotification(Message.Package_Item_Button_Clicked);
			UserDataManager.Instance.canShowPackageItemEventPopup = false;
			gameReady();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shown only after stage 20 is reached, 7 clears in the top chapter, and when the saved value
	/// differs from MAX_CHAPTER_COUNT; saving that value afterwards prevents a repeat.
	/// </summary>
	bool MakeReviewPopup()
	{
		if(MapScenePopupUIManager.Instance == null
		   || MapScenePopupUIManager.Instance.reviewPopupPrefab == null)
		{
			return false;
		}
		
		int maxReachedRealStageIndex = UserDataManager.Instance.MaxReachedStageNumber;
		if(maxReachedRealStageIndex < 20)
		{
			return false;
		}

		string prefsName = "review_popup_max_chapter_count";
		int lastPlayedChapter = Utility.loadValue<int>(prefsName);
		if(lastPlayedChapter == Config.MAX_CHAPTER_COUNT)
		{
			return false;
		}

		int stageClearCountByMaxChapter = UserDataManager.Instance.StageClearCountByMaxChapter;

		if(stageClearCountByMaxChapter < 7)
		{
			return false;
		}

		GameObject obj = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.reviewPopupPrefab.gameObject);
		ReviewPopup popup = obj.GetComponent<ReviewPopup>();
		if (popup != null)
		{
			Utility.saveValue(prefsName, Config.MAX_CHAPTER_COUNT);
			MapScenePopupUIManager.Instance.currentAppearedPopup = popup;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Offered only below the free-life stage, fewer than two free-life grants, outside the canvas
	/// build and with zero lives.
	/// </summary>
	bool MakeFreeLifePopup()
	{
		int maxReached = UserDataManager.Instance.MaxReachedStageNumber;
		int isFreeLifeChanged = UserDataManager.Instance.FreeUnlimitLifeCount;
		int currnetLifeCount = UserDataManager.Instance.CurrentLife;
		
		if (maxReached < Config.FREE_UNLIMIT_LIFE_STAGE 
		    && isFreeLifeChanged < 2
		    && Utility.IS_CANVAS_VERSION == false
		    && currnetLifeCount==0
		    )
		{
			if(MapScenePopupUIManager.Instance.freeLifePopupPrefab == null)
			{
				return false;
			}
			GameObject obj = NGUITools.AddChild(
				mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.freeLifePopupPrefab.gameObject);
			FreeLifePopup popup = obj.GetComponent<FreeLifePopup>();
			if (popup != null)
			{
				obj.layer = obj.layer;
				MapScenePopupUIManager.Instance.currentAppearedPopup = popup;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Shows the event popup tied to the highest reached stage unless the player already confirmed
	/// it.
	/// </summary>
	bool MakeTopButtonOpenNotiEventPopup()
	{
		if(MapScenePopupUIManager.Instance == null
		   || MapScenePopupUIManager.Instance.notiEventPopupPrefab == null)
		{
			return false;
		}
		
		
		int maxReachedRealStageIndex = UserDataManager.Instance.MaxReachedStageNumber;
		EventPopupData popupData = GameDataManager.Instance.GetStageEventPopupData(maxReachedRealStageIndex);
		
		if(popupData == null)
		{
			return false;
		}

		if(UserDataManager.Instance.IsConfirmedEventPopup(popupData.Index))
		{
			return false;
		}

		GameObject obj = NGUITools.AddChild(mapSceneManager.itemUIPanel.gameObject, MapScenePopupUIManager.Instance.notiEventPopupPrefab.gameObject);
		NotiEventPopup popup = obj.GetComponent<NotiEventPopup>();
		if (popup != null)
		{
			popup.SetStageEventData(popupData);
			MapScenePopupUIManager.Instance.currentAppearedPopup = popup;
			return true;
		}
		return false;
	}
#endregion

#region Coroutine

	/// <summary>
	/// Takes object because string-based StartCoroutine passes one argument; obj must be an Action.
	/// Polls each frame until no popup is showing.
	/// </summary>
	private IEnumerator WaitOtherPopupAndCallAction(object obj)
	{
		while(MapScenePopupUIManager.Instance.currentAppearedPopup != null)
		{
			yield return null;
		}

		Action Action = (Action)obj;
		Action();
	}

	/// <summary>
	/// Expects the "target" and "follow" keys set by SpriteMoveEnded.
	/// </summary>
	private IEnumerator FollowTarget(Dictionary<string, GameObject> dict)
	{
		GameObject target = dict["target"] as GameObject;
		GameObject follow = dict["follow"] as GameObject;

		float accumTime = 0f;
		while(accumTime > 10f)
		{
			follow.transform.position = target.transform.position;
			accumTime += Time.deltaTime;
			yield return null;
		}
	}
	
	public OpeningFirstEnterAnimation openingFirstEnterAnimation;
	public bool firstEnterOpeningAnimating;
	
	/// <summary>
	/// Tries each popup maker once, in list order. After one shows, it waits a frame and then until
	/// neither popup manager reports an open popup, plus a frame between steps. The intro flag only
	/// adds one frame. Input returns through gameResume at the end.
	/// </summary>
	IEnumerator PopupAutoCreateCoroutine()
	{
		List<Func<bool>> actionList = new List<Func<bool>>();
		
		actionList.Add(MakeDailyBonusPopup);
		actionList.Add(MakeFirstEnterOpeningAnimation);
		actionList.Add(MakeInviteFriendsPopup);
		actionList.Add(MakeFirstPurchaseEventPopup);
		actionList.Add(MakeReviewPopup);
		actionList.Add(MakeTopButtonOpenNotiEventPopup);
		actionList.Add(MakeFreeLifePopup);
		
		MapScenePopupManager popupManager = MapScenePopupManager.Instance;
		MapScenePopupUIManager popupUIManager = MapScenePopupUIManager.Instance;
		while (actionList.Count > 0)
		{
			Func<bool> MakePopupAction = actionList[0];
			bool popupCreated = MakePopupAction();
			actionList.RemoveAt(0);
			if (firstEnterOpeningAnimating)
			{
				yield return null;
			}
			if (popupCreated)
			{
				yield return null;
				while (popupManager.currentAppearedPopup != null
				       || popupUIManager.currentAppearedPopup != null)
				{
					yield return null;
				}
			}
			yield return null;
		}
		
		gameResume();
	}
	
	/// <summary>
	/// Finds the first stage button by its MakeOneButton name, loading the intro prefab if none is
	/// assigned. The plate is reset to zero and the intro sprite tweens from the start marker to
	/// that button. When the button lies above the start, the plate then slides down by the same
	/// height after cameraDelayTime. It finishes by notifying the end and clearing the flag a frame
	/// later.
	/// </summary>
	IEnumerator MapSceneFirstEnterOpeningAnimationCoroutine()
	{

		// GET TARGET
		GameObject targetObject = null;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == "INDEX:0/1-1")
			{
				targetObject = child.gameObject;
				break;
			}
		}
		
		if ( openingFirstEnterAnimation == null )
		{
			// LOAD ANIMATION OBJECT
			GameObject prefab = (GameObject)Resources.Load("Prefab/Animation/OpeningFirstEnterAnimation");
			GameObject openingAnimationGo = Instantiate(prefab, Vector3.zero, Quaternion.identity, transform);
			openingAnimationGo.transform.localScale = Vector3.one;
			if (openingAnimationGo == null)
			{
				yield break;
			}
			openingFirstEnterAnimation = openingAnimationGo.GetComponent<OpeningFirstEnterAnimation>();
			if (openingFirstEnterAnimation == null)
			{
				yield break;
			}
			openingFirstEnterAnimation.startPosition = GameObject.Find("OpeningAnimationStartPosition");
		}

		if (targetObject == null)
		{
			yield break;
		}

		// REMEMBER ANIMATING
		firstEnterOpeningAnimating = true;
		transform.localPosition = Vector3.zero;
		
		// SETUP ANIMATION OBJECT
		openingFirstEnterAnimation.gameObject.SetActive(true);
		openingFirstEnterAnimation.dduing.transform.parent = targetObject.transform.parent;
		
		Vector3 startWPosition = openingFirstEnterAnimation.startPosition.transform.position;
		Vector3 targetWPosition = targetObject.transform.position;
		Vector3 direction = targetWPosition - startWPosition;
		
		// Both world points are converted with the sprite's own matrix so the tween runs in its
		// local space.
		Vector3 start = openingFirstEnterAnimation.dduing.transform.worldToLocalMatrix.MultiplyPoint(startWPosition);
		Vector3 target = openingFirstEnterAnimation.dduing.transform.worldToLocalMatrix.MultiplyPoint(targetWPosition);
		Vector3 dir = target-start;
		float mag = dir.magnitude;
		float maxTime = openingFirstEnterAnimation.animationTime;
		
		Vector3 cross = Vector3.Cross(direction, Vector3.forward);
		cross =cross.normalized;
		TransformBehaviour tb = openingFirstEnterAnimation.dduing.AddComponent<TransformBehaviour>();

		SoundManager.PlayMapSceneSound( EMapSceneSound.Map_Opening );
		tb.PlayAnimation(tb.moveLocalFunc, TransformData<Vector3>.Init(start, target, maxTime, TransformMethod.EaseInOut));
		
		if (dir.y > 0)
		{
			yield return new WaitForSeconds(openingFirstEnterAnimation.cameraDelayTime);
			
			float cameraMoveTime = openingFirstEnterAnimation.cameraMoveTime;
			Vector3 cameraTargetPosition = transform.localPosition + Vector3.down * dir.y;
			
			TransformData<Vector3> tData = TransformData<Vector3>.Init(transform.localPosition, cameraTargetPosition, cameraMoveTime, gameObject, TransformMethod.EaseInOut);
			
			tb.PlayAnimation(tb.moveLocalFunc, tData);
			yield return new WaitForSeconds(cameraMoveTime);
		}
		else
		{
			yield return new WaitForSeconds(maxTime);
		}
		
		openingFirstEnterAnimation.particle.Stop();
		tb.transform.parent = openingFirstEnterAnimation.transform;
		
		
		NotificationCenter.Instance.SendNotification(Message.FirstEnterOpeningAnimation_End);
		openingFirstEnterAnimation.gameObject.SetActive(false);
		
		yield return null;
		firstEnterOpeningAnimating = false;
	}
#endregion
	
#region Receive Facebook Message
	/// <summary>
	/// A new Facebook connection reloads the active scene.
	/// </summary>
	protected void OnFacebookConnected(Notification notification)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
		
	}
	
	/// <summary>
	/// With a successful load, the marker gets the player's buddy; outside the canvas build the
	/// token and profile are sent to the server, and LoginCompleted is posted 0.01 s after all
	/// steps end.
	/// </summary>
	protected void OnFacebookMyInfoLoaded(Notification notification)
	{
		bool result = (bool)notification.userInfo["result"];
		if(result == true)
		{   
			if(FacebookManager.Instance.IsLogin())
			{			
				Buddy buddy = BuddyManager.Instance.Me();
				
				CurrentPosObject current = currentPosObject.GetComponent<CurrentPosObject>();
				if(current != null)
				{
					current.setBuddy(buddy);
				}
				
				if(!Utility.IS_CANVAS_VERSION)
				{
					// ACCESS
					NetworkHandler.Instance.access(
						FacebookManager.Instance.fb_accessToken, 
                        FacebookManager.Instance.fb_id, 
                        FacebookManager.Instance.fb_name,
                        FacebookManager.Instance.fb_photo_url,
	               		(parseResult) => 
	               		{
							Debug.Log("access callback");
							Debug.Log(parseResult.code);
		               		bool isAllProcessEnd = NetworkHandlerCallback.onAccess(parseResult);
		               		
		               		if (isAllProcessEnd)
		               		{
								NotificationCenter.Instance.PostNotification(Message.NetworkHandler_LoginCompleted, 0.01f);
		               		}
	               		}
					);
				}
			}
			else
			{
				CurrentPosObject current = currentPosObject.GetComponent<CurrentPosObject>();
				if(current != null)
				{
					current.setBuddy(null);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends the loaded friend list to the server and clears the pending-request flag in the
	/// callback.
	/// </summary>
	protected void OnFacebookFriendsLoaded(Notification notification)
	{
		bool result = (bool)notification.userInfo["result"];
		if (result == true && notification.userInfo.Contains("list"))
		{
			List<Buddy> list = notification.userInfo["list"] as List<Buddy>;
			NetworkHandler.Instance.selectFriends(
			list, (selectFriendResult) => 
		  		{
			     	BuddyManager.requestSelectFriends = false;
			     	NetworkHandlerCallback.onSelectFriends(selectFriendResult);
		   		}
			);
		}
	}
	
	protected void OnFacebookDisconnected(Notification notification)
	{
		ResetFriendsPosObjs();
	}
	
	/// <summary>
	/// Rebuilds friend markers from the new buddy list.
	/// </summary>
	protected void OnBuddyListUpdated(Notification notification)
	{
		ResetFriendsPosObjs();
		MakeFriendsPosObj();
	}

	protected void On_StageRankPopup_InviteFriendButton_Clicked(Notification notification)
	{
		MakeInviteFriendsPopup();
	}
	
	/// <summary>
	/// Outside the canvas build, loads the user data and then requests Facebook friends once all
	/// steps end.
	/// </summary>
	protected void OnNetworkHandler_LoginCompleted(Notification notification)
	{
		if( !Utility.IS_CANVAS_VERSION )
		{
			NetworkHandler.Instance.selectUserDataForMobile(
			(result) =>
			{
				Debug.Log("selectUserDataForMobile callback");
				Debug.Log(result.code);
				bool isAllProcessEnd = NetworkHandlerCallback.onSelectUserDataForMobile(result);
				
				if (isAllProcessEnd)
				{
					//친구 정보 불러오기 요청
					FacebookManager.Instance.RequestFBFriends();
				}
			}
			);
		}
		
	}
#endregion

#region Move Chapter

	/// <summary>
	/// The flag blocks repeat clicks while the scene changes. A locked ticket takes the same path
	/// as the marker reaching a locked chapter end; otherwise the stored chapter goes up by one and
	/// "Mobile_Map" is loaded.
	/// </summary>
	public void OnNextChapterButtonClicked()
	{
		if( nextChapterButtonClicked == true ) return;

		SoundManager.PlayMapSceneSound( EMapSceneSound.Chapter_Move );

		Debug.Log(lastMapData.Index + "   " + UserDataManager.Instance.MaxReachedStageNumber);

		bool isTicketUnlocked = TicketManager.Instance.IsTicketUnlocked(ticketData);

		if(!isTicketUnlocked)
		{
			SpriteMoveEndedButLocked();
		}
		else
		{
			nextChapterButtonClicked = true;
			int chapterNumber = UserDataManager.Instance.CurrentChapterNumber;
			++chapterNumber;
			UserDataManager.Instance.CurrentChapterNumber = chapterNumber;
			
			SceneTransformManager.MoveScene("Mobile_Map");
		}
	}

	/// <summary>
	/// Never goes below chapter 1: from chapter 1 the same chapter's map is loaded again.
	/// </summary>
	public void OnBackChapterButtonClicked()
	{
		SoundManager.PlayMapSceneSound( EMapSceneSound.Chapter_Move );

		int chapterNumber = UserDataManager.Instance.CurrentChapterNumber;
		--chapterNumber;

		if(chapterNumber < 1 )
			chapterNumber = 1;
		
		UserDataManager.Instance.CurrentChapterNumber = chapterNumber;
		SceneTransformManager.MoveScene("Mobile_Map");
	}
#endregion
}

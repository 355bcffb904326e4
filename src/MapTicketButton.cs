/*
 * Drives a map button for one chapter ticket: it shows a locked or unlocked look, plays an unlock
 * animation, and opens a popup on click. Setting ticketData asks TicketManager whether the ticket
 * is open and updates the sprites through isUnlocked. playUnlockAnimation starts a chain of tween
 * callbacks that grows and shrinks the halo four times, fades in the aura, and after a pause marks
 * the ticket unlocked and notifies the caller. The callbacks are named by string and sent to this
 * object.
 */
using UnityEngine;
using System;

public class MapTicketButton : MapButtonWithoutUIButton
{
	public UISprite		bgSprite;
	public UISprite		lockSprite;
	
	private TicketBuyPopup buyPopup;
	private LastTicketPopup lastTicketPopup;
	
	private bool mIsUnlocked;
	/// <summary>
	/// Assigning a ticket refreshes the lock look at once; assign it before any click, since
	/// OnClick reads its MapID and Index.
	/// </summary>
	public TicketData ticketData
	{
		get { return mTicketData; }
		set
		{
			mTicketData = value;
			isUnlocked = Singleton<TicketManager>.Instance.IsTicketUnlocked( mTicketData );
			
			if( mIsUnlocked == false ) storyLabel.gameObject.SetActive( false );
			else showStory();
		}
	}
	
	TicketData mTicketData;
	
	/// <summary>
	/// Unlocked hides the background and lock sprites by setting their alpha to 0; locked shows
	/// both at full alpha.
	/// </summary>
	public bool isUnlocked
	{
		get { return mIsUnlocked; }
		set
		{
			mIsUnlocked = value;
			if( mIsUnlocked )
			{
				bgSprite.alpha = 0f;
				lockSprite.alpha = 0f;
			}
			else
			{
				bgSprite.alpha = 1f;
				lockSprite.alpha = 1f;
			}
		}
	}
	
	public UILabel			storyLabel;
	
	public UISprite			haloSprite;
	public UISprite			lightBGSprite;
	/// <summary>
	/// True from playUnlockAnimation until SendMessageToListener; while set, further unlock
	/// requests and clicks are ignored.
	/// </summary>
	bool					unlockAnimationPlaying = false;
	
	float					haloScaleTime		= 0.0f;
	float					haloScaleValue		= 0.0f;
	int						haloScaleCount		= 0;

	/// <summary>
	/// Receives 'ticketUnlockEnded' when the animation finishes, then is cleared so it is told only
	/// once.
	/// </summary>
	GameObject				messageReceiver;
	
	
	void Awake()
	{
		haloSprite.gameObject.SetActive( false );
		lightBGSprite.gameObject.SetActive( false );
	}
	
	void OnEnable()
	{
		if( mIsUnlocked ) showStory();
	}
	
	protected override void initButtonAndSetAreaSprite()
	{
		base.initButtonAndSetAreaSprite();
		areaSprite = bgSprite;
	}
	
	/// <summary>
	/// A second call during an animation returns before playing the sound or replacing the
	/// receiver.
	/// </summary>
	public void playUnlockAnimation( GameObject _messageReceiver )
	{
		if( unlockAnimationPlaying )
		{
			return;
		}
		SoundManager.PlayMapSceneSound(EMapSceneSound.TicketOpen);
		
		messageReceiver = _messageReceiver;
		
		unlockAnimationPlaying = true;
		haloSprite.gameObject.SetActive( true );
		
		haloScaleCount = 0;
		HaloAnimationBigger();
	}
	
	void HaloAnimationBigger()
	{
		// Each cycle is shorter and larger: count 0 gives 0.8 s and x1.5, count 1 gives 0.4 s and
		// x1.6, count 2 about 0.27 s and x1.7, count 3 gives 0.2 s and x1.8.
		haloScaleTime = 0.8f / ( haloScaleCount + 1 );
		haloScaleValue = 1.4f + ( haloScaleCount + 1 ) * 0.1f;
		int _width = (int)( haloSprite.width * haloScaleValue );
		int _height = (int)( haloSprite.height * haloScaleValue );
		
		TweenSize _tweenSize = TweenSize.Begin( haloSprite, haloScaleTime, _width, _height );
		_tweenSize.steeperCurves = true;
		_tweenSize.method = UITweener.Method.EaseIn;
		// NGUI calls the finished method by this name on eventReceiver, so renaming a callback
		// breaks the chain.
		_tweenSize.callWhenFinished = "HaloAnimationSmaller";
		_tweenSize.eventReceiver = gameObject;
	}

	void HaloAnimationSmaller()
	{
		// Counted on each shrink, so four grow-and-shrink cycles run before the aura.
		haloScaleCount ++;
		
		System.Action _callWhenFinished = null;
		
		
		if( haloScaleCount >= 4 )
		{
			_callWhenFinished = ShowAura;
		}
		else
		{
			_callWhenFinished = HaloAnimationBigger;
		}
		
		int _width = (int)( haloSprite.width / haloScaleValue );
		int _height = (int)( haloSprite.height / haloScaleValue );
		
		TweenSize _tweenSize = TweenSize.Begin( haloSprite, haloScaleTime, _width, _height );
		_tweenSize.steeperCurves = true;
		_tweenSize.method = UITweener.Method.EaseOut;
		_tweenSize.callWhenFinished = _callWhenFinished.Method.Name;
		_tweenSize.eventReceiver = gameObject;
	}

	/// <summary>
	/// Shows the aura at zero alpha and spawns the unlock effect if a MapSceneEffectManager exists.
	/// Then it tweens the alpha toward 1 over 1.2 seconds.
	/// </summary>
	void ShowAura()
	{
		lightBGSprite.gameObject.SetActive( true );
		lightBGSprite.alpha = 0f;
		
		MapSceneEffectManager _mapSceneEffectManager = MapSceneEffectManager.Instance;
		if( _mapSceneEffectManager != null )
		{
			_mapSceneEffectManager.makeEffectObj( _mapSceneEffectManager.objTicketUnlocked, Vector3.zero, _mapSceneEffectManager.gameObject, false, false );
		}
		
		TweenAlpha _tweenAlpha = TweenAlpha.Begin( lightBGSprite.gameObject, 1.2f, 1f, 0f );
		_tweenAlpha.callWhenFinished = "ShowAuraEnded";
		_tweenAlpha.eventReceiver = gameObject;
	}
	
	void ShowAuraEnded()
	{
		// Keeps the finished aura on screen for 1.6 seconds before cleanup.
		Invoke( "SendMessageToListener", 1.6f );
	}
	
	void SendMessageToListener()
	{
		unlockAnimationPlaying = false;
		
		haloSprite.gameObject.SetActive( false );
		lightBGSprite.gameObject.SetActive( false );

		isUnlocked = true;
		
		if( messageReceiver != null )
		{
			messageReceiver.SendMessage( "ticketUnlockEnded" );
		}
		messageReceiver = null;
	}

	public void showStory()
	{
	}
	
	protected override void OnClick()
	{
		int reachedChapter = UserDataManager.Instance.MaxReachedStageNumber;
		
		// A click counts only for the chapter the player has reached: locked, not animating, and
		// MaxReachedStageNumber equal to the ticket's MapID.
		if( unlockAnimationPlaying == false && mIsUnlocked == false && reachedChapter == mTicketData.MapID )
		{
			// The final chapter, Index MAX_CHAPTER_COUNT - 1, gets the last-ticket popup; every
			// other chapter gets the buy popup.
			if( mTicketData.Index == Config.MAX_CHAPTER_COUNT - 1 )
			{
				// The first click creates the popup under the map's item panel; a click while it
				// exists destroys it, so the button toggles. With no manager or prefab, nothing
				// happens.
				if( lastTicketPopup == null )
				{
					MapSceneManager mapSceneManager = SceneSingleton<MapSceneManager>.Instance;
					
					if( SceneSingleton<MapScenePopupUIManager>.Instance != null &&
						SceneSingleton<MapScenePopupUIManager>.Instance.lastTicketPopupPrefab != null )
					{
						GameObject _g = NGUITools.AddChild( mapSceneManager.itemUIPanel.gameObject,
							SceneSingleton<MapScenePopupUIManager>.Instance.lastTicketPopupPrefab.gameObject );
						
						lastTicketPopup = _g.GetComponent<LastTicketPopup>();
					}
					
					if( lastTicketPopup == null )
					{
						return;
					}
				}
				else
				{
					Destroy( lastTicketPopup.gameObject );
					lastTicketPopup = null;
				}
			}
			else
			{
				if( buyPopup == null )
				{
					MapSceneManager mapSceneManager = SceneSingleton<MapSceneManager>.Instance;
					
					if( SceneSingleton<MapScenePopupUIManager>.Instance != null &&
						SceneSingleton<MapScenePopupUIManager>.Instance.ticketBuyPopupPrefab != null )
					{
						GameObject _g = NGUITools.AddChild( mapSceneManager.itemUIPanel.gameObject,
							SceneSingleton<MapScenePopupUIManager>.Instance.ticketBuyPopupPrefab.gameObject );
						
						buyPopup = _g.GetComponent<TicketBuyPopup>();
					}
					
					if( buyPopup == null )
					{
						return;
					}
					
					buyPopup.TicketData = mTicketData;
				}
				else
				{
					Destroy( buyPopup.gameObject );
					buyPopup = null;
				}
			}
		}
	}
}

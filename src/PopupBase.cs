/*
 * Base class for popups. Awake runs the virtual InitPopup, which stores the darkness overlay's
 * target alpha, hides the overlay, registers the popup with PopupManager as a queued main popup or
 * as a sub popup of mainPopup, and announces PopupWindowCreated. MoveIn fades the overlay in and,
 * when done, forwards PopupAppeared to messageReceiver. MoveOut fades it out and then either
 * destroys the object or reports PopupMovedOut. Subclasses set moveTime and add slide tweens
 * around these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBase : MonoBehaviour {
	
	public UISprite darkness;
	public float darknessAlphaEditor;
	float mDarknessAlpha;	// 어두워지는 정도
	/// <summary>
	/// Values above 1 are read as 0-255 and scaled to 0-1, e.g. 128 becomes about 0.5. The setter
	/// also writes the value to the sprite at once.
	/// </summary>
	public float darknessAlpha {
		get { return mDarknessAlpha; }
		set {
			mDarknessAlpha = value;
			if ( mDarknessAlpha > 1 ) mDarknessAlpha /= 255;
			darkness.alpha = mDarknessAlpha;
		}
	}
	
	public virtual bool IsSubPopup{
		get { return false; }
	}
	public GameObject popupObject;
	protected PopupManager manager;
	public GameObject messageReceiver;
	
	protected float moveTime;
	
	/// <summary>
	/// Set when a later MoveOutAuto should destroy the popup rather than only hide it.
	/// </summary>
	protected bool willBeDestroyed;

	public PopupBase mainPopup;
	
	public bool playAppearSound = true;
	

	protected void Awake(){
		
		willBeDestroyed = false;
		InitPopup();
	}
	
	public static T MakePopupStatic<T>(string _src)
		where T : Component
	{
		return MakePopupStatic<T>(_src, UIPanelFinder.Panel.gameObject);
	}
	/// <summary>
	/// Loads a prefab from Resources, instantiates it under _parent with NGUITools.AddChild and
	/// returns its T component. Returns null when the path loads nothing; the one-argument overload
	/// uses UIPanelFinder's panel as parent.
	/// </summary>
	public static T MakePopupStatic<T>(string _src, GameObject _parent)
		where T : Component
	{
		GameObject popupGameObject = Resources.Load(_src) as GameObject;
		if(popupGameObject == null)
			return null;
		GameObject newGameObject = NGUITools.AddChild(_parent, popupGameObject);
		
		return newGameObject.GetComponent<T>();
	}
	
	protected virtual void InitPopup(){
		//어두운 영역을 표시할 투명도를 설정
		if(darkness != null)
		{
			// An inspector value above zero wins; otherwise the overlay's own alpha becomes the
			// target. The overlay is then zeroed so MoveIn can fade it up.
			if(darknessAlphaEditor > 0)
			{
				darknessAlpha = darknessAlphaEditor;
			}else{
				darknessAlpha = darkness.alpha;
			}
			darkness.alpha = 0;
		}
		
		
		moveTime = 0.05f;
		
		manager = PopupManager.Instance;
		
		// Without a PopupManager the popup is neither registered nor announced.
		if(manager == null) 
		{
			CGLog.Error("ADD PopupManager ANYWHERE");
			return;
		}
		
		if(mainPopup == null)
		{
			//Base popup
			manager.AddPopupInQueue(this);
		}else{
			//Sub Popup
			manager.AddSubPopup(this, mainPopup);
		}
		
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("popup", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.PopupWindowCreated, dic);
		
	}
	
	public void Start()
	{
		float parentScale = gameObject.transform.parent.gameObject.transform.localScale.x;
		float currentWindowScale = 1;
		
		transform.localScale = new Vector3(currentWindowScale,currentWindowScale,currentWindowScale);
		
		// With the window scale fixed at 1, the offset 150 * (1 - 1) is zero, so the popup keeps
		// its position at scale 1.
		Vector3 heightFixedPos = new Vector3(0, (75 * 2) * (1 - currentWindowScale),0);
		
		Vector3 changedPos = gameObject.transform.localPosition + heightFixedPos;
		
		gameObject.transform.localPosition = changedPos;
	}
	
	public virtual void MoveIn()
	{
		
		CGLog.Normal(gameObject + " moveIn");
		if(darkness != null)
		{
			// Fades to darknessAlpha over half of moveTime, and the tween's finish calls
			// PopupAppeared on this object by name. Without a darkness sprite, messageReceiver
			// never gets PopupAppeared from here.
			TweenAlpha ta = TweenAlpha.Begin(darkness.gameObject, moveTime * 0.5f, darknessAlpha, 0);
			ta.callWhenFinished = "PopupAppeared";
			ta.eventReceiver = gameObject;
		}
		
		if(playAppearSound){
			SoundManager.PlayPopupDownSound();
		}
	}
	
	protected virtual void PopupAppeared()
	{
		if(messageReceiver != null)
		{
			messageReceiver.SendMessage("PopupAppeared", this);
		}
	}
	
	public void MoveOutAuto(){
		MoveOut(willBeDestroyed);
	}
	
	public virtual void MoveOut(bool _destroy)
	{
		try{
			if(gameObject == null){
				
				Debug.LogError("MoveOut gameObject == null");
				return;
				
			}
			
			SceneSingleton<NotificationCenter>.Instance.SendNotification( Message.PopupWindowClosed );

			CGLog.Normal(gameObject + " moveOut");
			
			// The callback is chosen by name: DestroyPopup when destroying, PopupMovedOut
			// otherwise. In this class both are reached only through the darkness fade, while
			// PopupManager is told of a destroy right away; any exception is logged as a warning.
			string methodText = _destroy? "DestroyPopup" : "PopupMovedOut";
			
			if(darkness != null)
			{
				TweenAlpha ta = TweenAlpha.Begin(darkness.gameObject, moveTime * 0.5f, 0, 0);
				ta.callWhenFinished = methodText;
				ta.eventReceiver = gameObject;
			}
			
			if(_destroy)
				PopupManager.Instance.PopupCalledMoveOutForDestroy(this);
		}catch(System.Exception e){
			Debug.LogWarning(e);
		}
	}
	
	/// <summary>
	/// Notifies messageReceiver before destroying the object.
	/// </summary>
	void DestroyPopup()
	{
		CGLog.Normal(gameObject + " destroyed");
		if(messageReceiver != null)
		{
			messageReceiver.SendMessage("PopupDestroyed", this);
		}
		
		Object.Destroy(gameObject);
	}
	
	void PopupMovedOut()
	{
		CGLog.Normal(gameObject + " moved out");
		if(messageReceiver != null)
		{
			messageReceiver.SendMessage("PopupMovedOut", this);
		}
	}
}

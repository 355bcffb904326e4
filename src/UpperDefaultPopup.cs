/*
 * Drops the popup in from 700 units above its placed position, overshoots 85 units below, then
 * settles and calls the virtual showObjects hook. disappear reverses this path back to the upper
 * position. popupClosed sends messageName, which is popupClosed unless a subclass changes it, to
 * the receiver given to setMessageReceiver, then destroys the object.
 */
using UnityEngine;

public class UpperDefaultPopup : MonoBehaviour 
{
	Vector3 originPosition;
	Vector3 bounceLowerPosition;
	Vector3 upperPosition;
	
	protected GameObject messageReceiver;
	protected string messageName;
	
	public void setMessageReceiver(GameObject _go)
	{
		messageReceiver = _go;
	}
	
	void Awake()
	{
		// Offsets come from the position at Awake, and appear starts at once, so the popup must
		// already be placed by then.
		originPosition = gameObject.transform.localPosition;
		
		upperPosition = originPosition + new Vector3(0,700.0f,0);
		
		bounceLowerPosition = originPosition - new Vector3(0,85.0f,0);
		
		CGLog.Normal(originPosition + " / " + upperPosition + " / " + bounceLowerPosition);
		
		messageName = "popupClosed";
		
		appear();
	}
	
	void appear()
	{
		gameObject.transform.localPosition = upperPosition;
		TweenPosition ani = TweenPosition.Begin( gameObject, 0.45f, bounceLowerPosition);
		ani.method = UITweener.Method.EaseInOut;
		ani.callWhenFinished = "bounceBack";
		ani.eventReceiver = gameObject;
	}
	
	void bounceBack()
	{
		TweenPosition ani = TweenPosition.Begin( gameObject, 0.15f, originPosition);
		ani.method = UITweener.Method.EaseOut;
		ani.callWhenFinished = "showObjects";
		ani.eventReceiver = gameObject;
	}
	
	protected virtual void showObjects()
	{
	}
	
	void disappear()
	{
		TweenPosition ani = TweenPosition.Begin( gameObject, 0.15f, bounceLowerPosition);
		ani.method = UITweener.Method.EaseIn;
		ani.callWhenFinished = "moveUp";
		ani.eventReceiver = gameObject;
	}
	
	void moveUp()
	{
		TweenPosition ani = TweenPosition.Begin( gameObject, 0.45f, upperPosition);
		ani.method = UITweener.Method.EaseInOut;
		ani.callWhenFinished = "removePopup";
		ani.eventReceiver = gameObject;
	}
	
	protected void popupClosed()
	{
		// setMessageReceiver must have been called first.
		messageReceiver.SendMessage(messageName);
		Destroy(gameObject);
	}
}

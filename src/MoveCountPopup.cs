/*
 * A popup whose OK and Cancel buttons both close it and send 'popupClosed' with false to the
 * receiver given to setPopupReceiver.
 */
using UnityEngine;

public class MoveCountPopup : MonoBehaviour 
{
	public FunctionCallButton	okButton;
	public FunctionCallButton	cancelButton;
	
	GameObject					popupReceiver;
	
	void Awake()
	{
		okButton.setReceiver( gameObject );
		cancelButton.setReceiver( gameObject );
	}

	public void setPopupReceiver( GameObject _g )
	{
		popupReceiver = _g;
	}
	
	void okButtonClicked()
	{
		endPopup( false );
	}
	
	void cancelButtonClicked()
	{
		endPopup( false );
	}
	
	void endPopup( bool _itemBought )
	{
		// Unity destroys the object at the end of the frame, so the message below still goes out.
		Destroy( gameObject );
		
		if( popupReceiver != null )
		{
			popupReceiver.SendMessage( "popupClosed", _itemBought );
		}
	}
}

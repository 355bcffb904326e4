/*
 * Simple alert with a title, a message and an optional character sprite. Either button posts
 * AlertPopupClosed carrying one caller-chosen key/value pair after a 0.1 second delay, then slides
 * the popup out. Set callbackParamKey and callbackParamValue before the user can press a button.
 */
using UnityEngine;

public class GameAlertPopup : PopupNormalBig 
{
    public UISprite spriteCharacter;
    public UILabel labelMessage;
    public UILabel labelTitle;

    /// <summary>
    /// The key under which callbackParamValue is added to the AlertPopupClosed notification's
    /// userInfo.
    /// </summary>
    public string callbackParamKey = string.Empty;
    public string callbackParamValue = string.Empty;

	// Use this for initialization
    protected override void InitPopup()
    {

        base.InitPopup();
	}

    void OnDestroy()
    {

    }
	
    public void okButtonClicked()
    {
        Notification notification = new Notification();
        
        notification.message = Message.AlertPopupClosed;
        notification.userInfo.Add(callbackParamKey, callbackParamValue);
        // Posted with a 0.1 second delay, so listeners receive it after MoveOut has started.
        SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.1f);

        MoveOut(true);
    }

    public void closeButtonClicked()
    {
        Notification notification = new Notification();

        notification.message = Message.AlertPopupClosed;
        notification.userInfo.Add(callbackParamKey, callbackParamValue);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.1f);

        MoveOut(true);
    }

    public void setTitle(string title)
    {
        labelTitle.text = title;
    }

    public void setMessage(string message)
    {
        labelMessage.text = message;
    }

    public void ShowCharacter(bool show)
    {
        if (show)
        {
            spriteCharacter.gameObject.SetActive(true);
        }
        else
        {
            spriteCharacter.gameObject.SetActive(false);
        }
    }

}

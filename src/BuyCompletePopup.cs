/*
 * A short-lived notice that shows a title and hides itself after 0.8 s or when its close button is
 * pressed, posting PopupAction_Closed_BuyCompletePopup in either case.
 */
using UnityEngine;

public class BuyCompletePopup : MonoBehaviour
{
    public UILabel titleLabel;

    public string titleString
    {
        set
        {
            titleLabel.text = value;
        }
    }

	public void closeButtonClicked()
    {
        gameObject.SetActive(false);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.PopupAction_Closed_BuyCompletePopup);
    }

    public void ShowPopup(string _text)
    {
        titleString = _text;
        // softMoveOut is called by its string name.
        Invoke("softMoveOut", 0.8f);
    }

    private void softMoveOut()
    {
        gameObject.SetActive(false);
        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.PopupAction_Closed_BuyCompletePopup);
    }
}

/*
 * A yes/no popup: the caller sets the title, message and optional delegates. Each button runs its
 * delegate if one is set and then closes the popup.
 */
using UnityEngine;

public class AlertYesNoPopup : PopupNormalBig
{
    public UILabel labelMessage;
    public UILabel labelTitle;

    public ButtonClickedDelegate OnYesButtonClicked;
    public ButtonClickedDelegate OnNoButtonClicked;

    protected override void InitPopup()
    {
        base.InitPopup();
    }

    void OnDestroy()
    {
    }

    public void okButtonClicked()
    {
        // The delegate runs before MoveOut, so it sees the popup still open.
        if (OnYesButtonClicked != null)
        {
            OnYesButtonClicked();
        }
        MoveOut(true);
    }

    public void closeButtonClicked()
    {
        if (OnNoButtonClicked != null)
        {
            OnNoButtonClicked();
        }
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
}

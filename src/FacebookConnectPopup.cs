/*
 * Minimal popup whose OK and close buttons both slide it out with MoveOut(true); initialization
 * only runs the base setup.
 */
using UnityEngine;

public class FacebookConnectPopup : PopupNormalBig {

    public UILabel buttonLabel;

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
        MoveOut(true);
    }

    public void closeButtonClicked()
    {
        MoveOut(true);
    }

}

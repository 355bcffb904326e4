/*
 * Toggles test mode on each click, updates the label to "TEST ON !" or "TEST OFF.", and stores the
 * flag in user data. It then tells any DataLoaderComponent present that loading has ended.
 */
using UnityEngine;

public class TestModeButton : MonoBehaviour
{
    public bool testMode;

    public UILabel label;

    void OnClick()
    {
        testMode = !testMode;
        string txt = "TEST ";
        if( testMode )
        {
            txt += "ON !";
        }
        else
        {
            txt += "OFF.";
        }

        label.text = txt;
        UserDataManager.Instance.isTestVersion = testMode;
        DataLoaderComponent dlc = FindObjectOfType( typeof( DataLoaderComponent ) ) as DataLoaderComponent;

        if( dlc != null )
        {
            dlc.sendMessageLoadEnded();
        }
    }
}

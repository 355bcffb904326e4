/*
 * When the application loses focus, posts the exit-stage notification. It skips this while an item
 * unlock popup is up, while a touchable tile tutorial is showing, or while PopupManager has a
 * popup shown.
 */
using UnityEngine;

public class OptionPanel : MonoBehaviour 
{
	void Awake()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
	}

    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            
        }
        else
        {
            if(ItemUnlockPopup.currentItemUnlockPopup!=null)
            {
		        //ItemUnlockPopup가 팝업 중에는 그냥 return
                return;
            }

            if(SceneSingleton<TileTutorialManager>.Instance.isShowingTouchableTutorial)
            {
                return;
            }

            // Exit fires only when PopupManager exists and no popup is currently shown.
            if( PopupManager.Instance != null &&
                PopupManager.Instance.currentAppearedPopup == null && 
                (PopupManager.Instance.currentAppearedPopup as OutGamePopup) == null)
            {
                OnExitButtonClicked();    
            }
        }
    }
		
	public void OnExitButtonClicked()
	{
		Debug.LogWarning("DashboardPanel.OnExitButtonClicked()");
		SceneSingleton<NotificationCenter>.Instance.PostNotification( Message.GameScenePopupManager_ExitStage );
    }

	public void OnTipButtonClicked()
	{
		Debug.LogWarning("DashboardPanel.OnTopButtonClicked");
	}
}

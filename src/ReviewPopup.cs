/*
 * Shows a two-step review prompt: the first panel asks whether the game is fun, and
 * OnFunSureButtonClicked swaps it for the rating panel. Every exit tells the MapPlateDraggable in
 * the scene, if there is one, that the popup closed, then slides the popup out; the no and review
 * buttons also record that the prompt should not be shown again, while ok does not.
 */
using UnityEngine;

public class ReviewPopup : PopupNormalBig
{
    public GameObject funObj;
    public GameObject rateObj;

    protected override void InitPopup()
    {
        base.InitPopup();
        
        SoundManager.PlayMapSceneSound(EMapSceneSound.PopupAppear);

        funObj.SetActive(true);
        rateObj.SetActive(false);
    }
    
    void okButtonClicked()
    {
        MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
        if (mapPlateDraggable != null)
        {
            mapPlateDraggable.reviewPopupClosed();
        }

        MoveOut(true);
    }

    void OnFunSureButtonClicked()
    {
        funObj.SetActive(false);
        rateObj.SetActive(true);
    }

    void noButtonClicked()
    {
        UserDataManager.Instance.setNotShowReview();

        MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
        if (mapPlateDraggable != null)
        {
            mapPlateDraggable.reviewPopupClosed();
        }

        MoveOut(true);
    }

    void goReviewButtonClicked()
    {
        UserDataManager.Instance.setNotShowReview();

        // Amazon devices open the Amazon appstore page, and all others open the Google Play page.
        if (Utility.IsAmazonDevice)
        {
            Application.OpenURL("amzn://apps/android?p=com.pribezo.woz");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribezo.woz");
        }

        MapPlateDraggable mapPlateDraggable = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
        if (mapPlateDraggable != null)
        {
            mapPlateDraggable.reviewPopupClosed();
        }

        MoveOut(true);
    }
}

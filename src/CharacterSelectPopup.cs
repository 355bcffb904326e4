/*
 * Lists every character as a CharacterCard in a grid and opens a detail card when one is clicked.
 * InitPopup registers for Character_Card_Clicked before building the cards, and OnDestroy
 * unregisters. Each click carries the raw data and index the handler needs to fill a new card made
 * from characterDetailPopupSample as a child of this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelectPopup : PopupNormalBig
{
    public UIScrollView scrollview;
    public UIGrid grid;
    public GameObject characterCardSample;
    public GameObject characterDetailPopupSample;

    protected override void InitPopup()
    {
        var center = SceneSingleton<NotificationCenter>.Instance;
        center.AddObserver(On_Character_Card_Clicked, Message.Character_Card_Clicked);

        base.InitPopup();
        this.InitItem();

        
    }
    private void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Card_Clicked);
    }
    public void CloseButtonClicked()
    {
        MoveOut(true);
    }

    /// <summary>
    /// Builds one card per entry in AllCharacterData, in list order, then lets the grid lay them
    /// out.
    /// </summary>
    private void InitItem()
    {
        if (grid == null)
        {
            CGLog.Warning("grid object is not assign.");
            return;
        }

        List<CharacterData> listCharacterData = Singleton<CharacterManager>.Instance.AllCharacterData;
        for (int i = 0; i < listCharacterData.Count; ++i)
        {
            CharacterData characterData = listCharacterData[i];

            var characterCardObject = Instantiate(characterCardSample, new Vector3(0f, 0f, 1f), Quaternion.identity) as GameObject;
            // Setting transform.parent keeps the world transform, so scale is reset to 1
            // afterwards to undo the parent's scaling.
            characterCardObject.transform.parent = grid.transform;
            characterCardObject.transform.position = new Vector3(0, 0, 0);
            characterCardObject.transform.localScale = new Vector3(1f, 1f, 1f);

            var characterCard = characterCardObject.GetComponent<CharacterCard>();

            RawCharacterData rawCharacterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(characterData.Index);

            characterCard.SetRawCharacterData(characterData.Index, rawCharacterData);
        }

        // Runs once after all cards exist, so positions come only from the grid's layout.
        grid.Reposition();
    }

    

    private void On_Character_Card_Clicked(Notification notification)
    {
        // The keys and casts must match what CharacterCard.OnClick adds; a wrong type here throws
        // an InvalidCastException.
        var rawCharacterDataDictio = (RawCharacterData)notification.userInfo["rawCharacterData"];
        var characterIndex =(int)notification.userInfo["characterIndex"];

        if(characterDetailPopupSample != null)
        {            
            // AddChild parents the detail card under this popup, so closing that card destroys
            // only the child and leaves the list open.
            var infoView = NGUITools.AddChild(this.gameObject, characterDetailPopupSample.gameObject);
            var characterCard = infoView.GetComponent<CharacterCard>();

            if(characterCard != null)
            {
                characterCard.SetRawCharacterData(characterIndex, rawCharacterDataDictio);
            }
        }    
               
    }
}

/*
 * Fills one character card, used both in the selection list and as a detail popup, from a
 * RawCharacterData and the character's collected state held by CharacterManager, then routes
 * button presses by that state. SetRawCharacterData writes every label and sprite and ends by
 * calling UpdateSelectButtonStatus. The card re-runs that button update whenever a
 * Character_Selected notification arrives, because the green "selected" look depends on
 * LastPlayedCharacterIndex, which selecting another card can change. Clicking the card body posts
 * Character_Card_Clicked with this card's raw data and index, which CharacterSelectPopup uses to
 * open a detail copy of the card.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCard : MonoBehaviour 
{
    /// <summary>
    /// Kept so OnClick can hand the same data on to the detail popup.
    /// </summary>
    private RawCharacterData mRawCharacterData;
    /// <summary>
    /// Index used for every CharacterManager lookup; it stays 0 until SetRawCharacterData runs.
    /// </summary>
    private int mCharacterIndex;

    public UILabel labelChracterName;
    public UISprite spriteCharacterImage;
    /// <summary>
    /// One sprite per grade step; SetRawCharacterData shows as many as the grade, capped at the
    /// list length.
    /// </summary>
    public List<UISprite> listCharacterGradeSprite;
    public UILabel labelCharacterDesc;

    public UISprite spriteActiveSkillCondition;
    public UILabel labelActiveSkillCondition;
    public UISprite spriteActiveSkill;
    public UILabel labelActiveSkillValue;

    public UILabel labelPassiveSkillTarget;
    public UILabel labelPassiveSkillValue;

    public UISprite spriteSelectButtonBG;
    public UILabel labelSelectButton;
    public Collider colliderButton;

    /// <summary>
    /// Lock overlay; only stage-reward characters that are not yet collected keep it visible.
    /// </summary>
    public GameObject objectUnlockCharacter;
    public UILabel labelUnlockStage;
    // Use this for initialization
    private void Awake()
    {
        // Registration here is paired with RemoveObserver in OnDestroy; with no NotificationCenter
        // in the scene the button never refreshes on selection.
        var center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null)
        {
            center.AddObserver(On_Character_Selected, Message.Character_Selected);
        }
    } 

    // Update is called once per frame
    void Update () 
    {
	
	}

    private void OnDestroy()
    {
        var center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null)
        {
            center.RemoveObserver(On_Character_Selected);
        }
    }

    /// <summary>
    /// Must run before any button handler, since they all read mCharacterIndex and
    /// mRawCharacterData.
    /// </summary>
    public void SetRawCharacterData(int index, RawCharacterData rawCharacterData)
    {
        mRawCharacterData = rawCharacterData;
        mCharacterIndex = index;

        labelChracterName.text = Localization.Get(mRawCharacterData.name);
        // Both branches set the same image; the description is only written when this prefab has
        // that label.
        if(labelCharacterDesc != null)
        {
            labelCharacterDesc.text = Localization.Get(mRawCharacterData.descriptionKey);
            spriteCharacterImage.spriteName = rawCharacterData.full_image;
            spriteCharacterImage.MakePixelPerfect();
        }
        else
        {
            spriteCharacterImage.spriteName = rawCharacterData.full_image;
            spriteCharacterImage.MakePixelPerfect();
        }

        // Example: grade 3 with five sprites shows the first three and hides the last two; grade 0
        // hides them all.
        for(int i = 0; i < listCharacterGradeSprite.Count; i++)
        {
            if (i < rawCharacterData.grade)
            {
                listCharacterGradeSprite[i].gameObject.SetActive(true);
            }
            else
            {
                listCharacterGradeSprite[i].gameObject.SetActive(false);
            }
        }
        
        spriteActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(mRawCharacterData.activeSkillData.condition_uid);
        labelActiveSkillCondition.text = mRawCharacterData.activeSkillData.BlockMaxCount.ToString();

        spriteActiveSkill.spriteName = CharacterManager.GetSkillSpriteName(mRawCharacterData);
        // value2 of 2 shows as "x2".
        labelActiveSkillValue.text = string.Format("x{0}", mRawCharacterData.activeSkillData.value2);

        // IncreaseValue is a fraction, so 0.5 shows as "+50%"; any type other than "score" or
        // "coin" leaves both labels with their prefab text.
        if (mRawCharacterData.passiveSkillData.type.Equals("score"))
        {
            labelPassiveSkillTarget.text = Localization.Get("character_skill_pa_score");
            float value = mRawCharacterData.passiveSkillData.IncreaseValue * 100f;
            labelPassiveSkillValue.text = string.Format("+{0}%", value);
        }
        else if (mRawCharacterData.passiveSkillData.type.Equals("coin"))
        {
            labelPassiveSkillTarget.text = Localization.Get("character_skill_pa_coin");
            float value = mRawCharacterData.passiveSkillData.IncreaseValue * 100f;
            labelPassiveSkillValue.text = string.Format("+{0}%", value);
        }

        // Not collected shows CollectionValue, or "??" when CharacterManager has no data for the
        // index; the overlay is then hidden again for every collection type except StageReward.
        if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(mCharacterIndex))
        {
            objectUnlockCharacter.SetActive(false);
        }
        else
        {
            objectUnlockCharacter.SetActive(true);
            var characterData = Singleton<CharacterManager>.Instance.GetCharacterData(mCharacterIndex);
            if(characterData != null)
            {
                labelUnlockStage.text = characterData.CollectionValue.ToString();
            }
            else
            {
                labelUnlockStage.text = "??";
            }

            if(characterData != null && characterData.CollectionType != CharacterData.ECharacterCollectionType.StageReward)
            {
                objectUnlockCharacter.SetActive(false);
            }
        }

        UpdateSelectButtonStatus(mCharacterIndex);
    }

    /// <summary>
    /// Collected: green "selected" if this is the last played character, otherwise red "select".
    /// Not collected: StageReward gets a gray locked look with its collider disabled, Gacha, Buy
    /// and TokenBuy get blue; missing data returns and leaves the button as it was.
    /// </summary>
    private void UpdateSelectButtonStatus(int index)
    {
        if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(index))
        {
            if (Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex == index)
            {
                spriteSelectButtonBG.spriteName = "button_green";
                labelSelectButton.text = Localization.Get("character_selected");
            }
            else
            {
                spriteSelectButtonBG.spriteName = "button_red";
                labelSelectButton.text = Localization.Get("character_select");
            }
        }
        else
        {
            var characterData = Singleton<CharacterManager>.Instance.GetCharacterData(index);
            if(characterData == null)
            {
                return;
            }
            if(characterData.CollectionType == CharacterData.ECharacterCollectionType.StageReward)
            {
                spriteSelectButtonBG.spriteName = "btn_gray";
                labelSelectButton.text = Localization.Get("character_locked");
                colliderButton.enabled = false;
            }
            else if(characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
            {
                spriteSelectButtonBG.spriteName = "button_blue";
                labelSelectButton.text = Localization.Get("character_gotcha");
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
            {
                spriteSelectButtonBG.spriteName = "button_blue";
                labelSelectButton.text = Localization.Get("buy");
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
            {
                spriteSelectButtonBG.spriteName = "button_blue";
                labelSelectButton.text = Localization.Get("buy");
            }
        }
    }

    public void SelectCharacter()
    {
        Singleton<CharacterManager>.Instance.SelectCharacter(mCharacterIndex);
    }

    /// <summary>
    /// Gacha does nothing here; Buy and TokenBuy post the notification that opens the matching
    /// shop. StageReward falls through with no action, and its collider is disabled anyway.
    /// </summary>
    public void OnSelectButttonClicked()
    {
        if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(mCharacterIndex))
        {
            SelectCharacter();
        }
        else
        {
            var characterData = Singleton<CharacterManager>.Instance.GetCharacterData(mCharacterIndex);
            if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
            {
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
            {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Package_Item_Button_Clicked);
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
            {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Button_Clicked);
            }
        }
    }

    /// <summary>
    /// The keys added here must match the ones On_Character_Card_Clicked reads from userInfo.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("Clicked Character card!!!");
        
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("rawCharacterData", mRawCharacterData);
        dic.Add("characterIndex", mCharacterIndex);
        
        var center = SceneSingleton<NotificationCenter>.Instance;
        center.SendNotification(Message.Character_Card_Clicked, dic);
    }

    /// <summary>
    /// Same routing as OnSelectButttonClicked, but each handled branch also destroys this card,
    /// closing the detail view; a StageReward card stays open.
    /// </summary>
    public void OnSelectButttonClickedAtDetailPopup()
    {
        if (Singleton<CharacterManager>.Instance.IsCollectedCharacter(mCharacterIndex))
        {
            SelectCharacter();
            OnCloseButttonClicked();
        }
        else
        {
            var characterData = Singleton<CharacterManager>.Instance.GetCharacterData(mCharacterIndex);
            if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Gacha)
            {
                OnCloseButttonClicked();
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.Buy)
            {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Package_Item_Button_Clicked);
                OnCloseButttonClicked();
            }
            else if (characterData.CollectionType == CharacterData.ECharacterCollectionType.TokenBuy)
            {
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.TokenShop_Button_Clicked);
                OnCloseButttonClicked();
            }
        }
    }

    public void OnCloseButttonClicked()
    {
        // Destroys only this card's GameObject, which is the whole detail view when the card was
        // created as one.
        Destroy(this.gameObject);        
    }

    private void On_Character_Selected(Notification notification)
    {
        // Any selection refreshes the button, so a card that lost its selected state turns back to
        // red.
        UpdateSelectButtonStatus(mCharacterIndex);
    }
}

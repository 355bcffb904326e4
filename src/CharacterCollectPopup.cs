/*
 * Shows a newly obtained character with grade, skills and a confetti effect delayed by 0.5
 * seconds, and on collect tells CharacterManager to record it. InitPopup indexes the cutscene
 * objects by GameObject name; OnCollectButtonClicked then looks up the character's cutscene_anim
 * there and either shows that cutscene with its close button or moves the popup out. A share
 * toggle, off by default, decides whether collecting also shares a Facebook link.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCollectPopup : PopupNormalShort
{
    private RawCharacterData mRawCharacterData;
    private int mCharacterIndex;

    public UILabel labelChracterName;
    public UILabel labeCharacterLevel;
    public UISprite spriteCharacterImage;
    public UISprite spriteCharacterGrade;
    public UILabel labelCharacterDesc;

    public UISprite spriteActiveSkillCondition;
    public UILabel labelActiveSkillCondition;
    public UISprite spriteActiveSkill;
    public UILabel labelActiveSkillValue;

    public UILabel labelPassiveSkillTarget;
    public UILabel labelPassiveSkillValue;

    public List<GameObject> cutSceneAnimationList = new List<GameObject>();
    /// <summary>
    /// Filled in InitPopup from cutSceneAnimationList; two entries with the same name make
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, GameObject> cutSceneAnimationDict = new Dictionary<string, GameObject>();
    public List<UISprite> listCharacterGradeSprite;
    public GameObject cutSceneCloseButton;
    public GameObject confettisObject;
    public UISprite shareCheckSprite;
    private bool shareThisEvent = false;
    protected new void Awake()
    {
        base.Awake();
        // Hidden at start so the confetti only appears once ShowConfettiEffect runs.
        confettisObject.SetActive(false);
    }
    protected override void InitPopup()
    {
        base.InitPopup();

        Debug.LogWarning("컷씬 갯수" + cutSceneAnimationList.Count);
        for(var i = 0; i < cutSceneAnimationList.Count; ++i)
        {
            cutSceneAnimationDict.Add(cutSceneAnimationList[i].name, cutSceneAnimationList[i]);
        }
        SoundManager.PlayMapSceneSound (EMapSceneSound.Character_Collect);
        if (shareCheckSprite != null)
            shareCheckSprite.gameObject.SetActive(shareThisEvent);
    }

    public void SetRawCharacterData(int index, RawCharacterData rawCharacterData)
    {
        mRawCharacterData = rawCharacterData;
        mCharacterIndex = index;

        // The name is passed through Localization.Get as the card does.
        labelChracterName.text = Localization.Get(mRawCharacterData.name);
        // Level text comes from the raw grade, e.g. grade 3 gives "Lv.3".
        labeCharacterLevel.text = string.Format("Lv.{0}", rawCharacterData.grade);
        spriteCharacterImage.spriteName = mRawCharacterData.full_image;
        for (int i = 0; i < listCharacterGradeSprite.Count; i++)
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
        if (labelCharacterDesc != null)
        {
            labelCharacterDesc.text = Localization.Get(mRawCharacterData.descriptionKey);
        }

        spriteActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(mRawCharacterData.activeSkillData.condition_uid);
        labelActiveSkillCondition.text = mRawCharacterData.activeSkillData.BlockMaxCount.ToString();
        string spritename = CharacterManager.GetSkillSpriteName(rawCharacterData);
        spriteActiveSkill.spriteName = spritename;
        labelActiveSkillValue.text = string.Format("x{0}", mRawCharacterData.activeSkillData.value2);

        if (mRawCharacterData.passiveSkillData.type.Equals("score"))
        {
            // Uses the plain "score" and "coin" keys, not the keys CharacterCard uses.
            labelPassiveSkillTarget.text = Localization.Get("score");
            float value = mRawCharacterData.passiveSkillData.IncreaseValue * 100f;
            labelPassiveSkillValue.text = string.Format("+{0}%", value);
        }
        else if (mRawCharacterData.passiveSkillData.type.Equals("coin"))
        {
            labelPassiveSkillTarget.text = Localization.Get("coin");
            float value = mRawCharacterData.passiveSkillData.IncreaseValue * 100f;
            labelPassiveSkillValue.text = string.Format("+{0}%", value);
        }
        // Invoke finds the method by its name string, so renaming ShowConfettiEffect stops the
        // effect with no compile error.
        Invoke("ShowConfettiEffect", 0.5f);
    }
    void ShowConfettiEffect()
    {
        if(confettisObject != null)
            confettisObject.SetActive(true);
    }
    public void OnCloseButtonClicked()
    {
        // Closing also collects, so dismissing the popup still records the character.
        OnCollectButtonClicked();        
    }

    public void OnCollectButtonClicked()
    {
        // Collection runs before the cutscene check, so it happens in both branches.
        Singleton<CharacterManager>.Instance.CollectCharacter(mCharacterIndex);

        if(cutSceneAnimationDict.ContainsKey(mRawCharacterData.cutscene_anim))
        {
            var cutsceneObject = cutSceneAnimationDict[mRawCharacterData.cutscene_anim];

            cutsceneObject.SetActive(true);
            cutSceneCloseButton.SetActive(true);
        }
        else
        {
            // Without a matching cutscene the popup closes at once; with one it stays behind the
            // cutscene.
            MoveOut(true);            
        }       
        
        if(shareThisEvent)
        {
            var charName = Localization.Get(mRawCharacterData.name);
            var type = "Character Collect";
            var msg = "Collect New Character (" + charName + ")";
            FacebookManager.Instance.ShareLink("collect", "character", type, msg, NetworkHandler.CDN_URL + "/fb_thumbnail/woz_share_default.jpg");

        }
    }
    public void OnShareButtonClicked()
    {
        // The checkmark sprite mirrors the flag so the player sees whether collecting will share.
        shareThisEvent = !shareThisEvent;
        if (shareCheckSprite != null)
            shareCheckSprite.gameObject.SetActive(shareThisEvent);
    }
}

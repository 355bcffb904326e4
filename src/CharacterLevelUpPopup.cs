/*
 * Displays a character after an upgrade: name, image, current level and the same active and
 * passive skill fields the other character popups fill. Awake hides objectEffect,
 * SetRawCharacterData schedules it to appear 0.5 seconds later, and both buttons just move the
 * popup out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterLevelUpPopup : PopupNormalShort
{
    private RawCharacterData mRawCharacterData;
    private int mCharacterIndex;

    public UILabel labelChracterName;
    public UISprite spriteCharacterImage;
    public UILabel labelCharacterDesc;

    public UISprite spriteActiveSkillCondition;
    public UILabel labelActiveSkillCondition;
    public UISprite spriteActiveSkill;
    public UILabel labelActiveSkillValue;

    public UILabel labelPassiveSkillTarget;
    public UILabel labelPassiveSkillValue;

    public GameObject objectEffect;

    public List<UISprite> listCharacterGradeSprite;
    public UILabel labelCharacterGrade;

    protected new void Awake()
    {
        base.Awake();        
        // Hidden at start so the effect only shows once ShowConfettiEffect runs.
        if (objectEffect != null)
        {            
            objectEffect.SetActive(false);
        }
    }

    protected override void InitPopup()
    {
        base.InitPopup();
        SoundManager.PlayMapSceneSound (EMapSceneSound.Character_Upgrade);
    }

    public void SetRawCharacterData(int index, RawCharacterData rawCharacterData)
    {
        mRawCharacterData = rawCharacterData;
        mCharacterIndex = index;

        labelChracterName.text = Localization.Get(mRawCharacterData.name);
        spriteCharacterImage.spriteName = mRawCharacterData.full_image;

        // Level is read from the collected state, not from the raw grade the collect popup shows;
        // level 4 gives "Lv 4".
        int level = Singleton<CharacterManager>.Instance.GetCollectedCharacterLevel(index);
        labelCharacterGrade.text = System.String.Format("Lv {0}", level);
        if (labelCharacterDesc != null)
        {
            labelCharacterDesc.text = Localization.Get(mRawCharacterData.descriptionKey);
        }

        spriteActiveSkillCondition.spriteName = MissionData.GetMissionSpriteName(mRawCharacterData.activeSkillData.condition_uid);
        labelActiveSkillCondition.text = mRawCharacterData.activeSkillData.BlockMaxCount.ToString();

        string spritename = CharacterManager.GetSkillSpriteName(rawCharacterData);
        spriteActiveSkill.spriteName = spritename;

        labelActiveSkillValue.text = string.Format("x{0}", mRawCharacterData.activeSkillData.value2);

        // IncreaseValue is a fraction, so 0.5 shows as "+50%"; other types keep the prefab text.
        if (mRawCharacterData.passiveSkillData.type.Equals("score"))
        {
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
        // Invoke looks the method up by name, so the string must match ShowConfettiEffect exactly.
        Invoke("ShowConfettiEffect", 0.5f);
    }
    void ShowConfettiEffect()
    {
        if (objectEffect != null)
        {            
            objectEffect.SetActive(true);
        }     
    }
    public void OnCloseButtonClicked()
    {
        MoveOut(true);        
    }   
      
    /// <summary>
    /// Both buttons only close the popup; nothing is recorded here.
    /// </summary>
    public void OnCollectButtonClicked()
    {        
        MoveOut(true);        
    }
}

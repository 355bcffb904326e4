/*
 * Fills a character detail popup by running the card's own setup and then adding the description
 * and the current and next passive skill values. At the top grade it hides the next-level widgets
 * and recentres the current ones. The base card calls SetRawCharacterData again on its upgrade and
 * popup-closed notifications, so this override runs on each of them. The base close handler
 * destroys the object only when it is this type.
 */
using UnityEngine;

/// <summary>
/// Character Upgrade 상세 팝업 스크립트
/// </summary>
public class CharacterUpgradeDetailPopup : CharacterUpgradeCard 
{
	// 캐릭터 설명 라벨
	public UILabel labelCharacterDesc;

	// 패시브 스킬 설명 라벨
	public UILabel labelCurPassiveSkillTarget;
	public UILabel labelCurPassiveSkillValue;
	public UILabel labelNextPassiveSkillTarget;
	public UILabel labelNextPassiveSkillValue;

	// 화살표
	public UISprite arrowSprite1;
	public UISprite arrowSprite2;

	public override void SetRawCharacterData(int index, RawCharacterData rawCharacterData)
	{
		// The sound plays on every call, so each refresh from those notifications plays it again.
		SoundManager.PlayMapSceneSound(EMapSceneSound.PopupAppear);

		// The base call must come first because it assigns mRawCharacterData, which the
		// description and passive skill lines read.
		base.SetRawCharacterData(index, rawCharacterData);

		// 캐릭터 설명 라벨
		labelCharacterDesc.text = Localization.Get(mRawCharacterData.descriptionKey);
		
		// 캐릭터의 레벨
		int characterLevel = CharacterManager.Instance.GetCollectedCharacterLevel(index);
		
		// 패시브 스킬 설명
		if (mRawCharacterData.passiveSkillData.type.Equals("score"))
		{
			labelCurPassiveSkillTarget.text = Localization.Get("character_skill_pa_score");
			// The stored value is scaled by 100, so 0.5 shows as "+50%". A passive type other than
			// "score" or "coin" leaves these labels as they were.
			float percent = mRawCharacterData.passiveSkillData.IncreaseValue * 100.0f;
			labelCurPassiveSkillValue.text = string.Format("+{0}%", percent);
			
			labelNextPassiveSkillTarget.text = Localization.Get("character_skill_pa_score");
			float nextPercent = mRawCharacterData.passiveSkillData.GetValue(characterLevel + 1) * 100.0f;
			labelNextPassiveSkillValue.text = string.Format("+{0}%", nextPercent);
		}
		else if (mRawCharacterData.passiveSkillData.type.Equals("coin"))
		{
			labelCurPassiveSkillTarget.text = Localization.Get("character_skill_pa_coin");
			float percent = mRawCharacterData.passiveSkillData.IncreaseValue * 100.0f;
			labelCurPassiveSkillValue.text = string.Format("+{0}%", percent);
			
			labelNextPassiveSkillTarget.text = Localization.Get("character_skill_pa_coin");
			float nextPercent = mRawCharacterData.passiveSkillData.GetValue(characterLevel + 1) * 100.0f;
			labelNextPassiveSkillValue.text = string.Format("+{0}%", nextPercent);
		}


		// 레벨 만렙시
		if (characterLevel >= rawCharacterData.maxGrade)
		{
			// Once the level reaches maxGrade there is no next level, so every next-level widget
			// and both arrows are hidden.
			spriteNextActiveSkillCondition.gameObject.SetActive(false);
			labelNextActiveSkillCondition.gameObject.SetActive(false);
			labelNextPassiveSkillTarget.gameObject.SetActive(false);
			labelNextPassiveSkillValue.gameObject.SetActive(false);
			arrowSprite1.gameObject.SetActive(false);
			arrowSprite2.gameObject.SetActive(false);

			// With the right-hand column gone, the current active skill sprite and passive target
			// label move to x = 0 in their parents' space. This happens only when the card has a
			// current active skill sprite.
			if (spriteCurActiveSkill != null)
			{
				Vector3 tempPos;
				tempPos = spriteCurActiveSkill.transform.localPosition;
				tempPos.x = 0.0f;
				spriteCurActiveSkill.transform.localPosition = tempPos;

				tempPos = labelCurPassiveSkillTarget.transform.localPosition;
				tempPos.x = 0.0f;
				labelCurPassiveSkillTarget.transform.localPosition = tempPos;
			}

			if (spriteNextActiveSkill != null)
			{
				spriteNextActiveSkill.gameObject.SetActive(false);
			}
		}
	}
}

using UnityEngine;

public partial class GameScenePopupUIManager
{
	/// <summary>
	/// A click on an enabled skill whose gauge is not full offers to buy the skill now; a full
	/// gauge is used by the game itself.
	/// </summary>
	void On_Character_Skill_Button_Clicked(Notification notification)
	{
		bool enableActiveSkill = (bool)notification.userInfo["enableActiveSkill"];
		bool isSkillReady = (bool)notification.userInfo["isSkillReady"];
		if (enableActiveSkill == false || isSkillReady == true || buyCharacterSkillPopupSample == null)
		{
			return;
		}
		// Another click while the offer is open does not stack a second one.
		if (currentAppearedPopup != null && currentAppearedPopup is BuyCharacterSkillPopup)
		{
			return;
		}

		GameObject go = NGUITools.AddChild(popupParentObject, buyCharacterSkillPopupSample.gameObject);
		currentAppearedPopup = go.GetComponent<PopupBase>() as PopupBase;

		if(go != null) {
			NGUITools.SetLayer(go.gameObject, LayerMask.NameToLayer("UI"));

			BuyCharacterSkillPopup buyCharacterSkillPopup = go.GetComponent<BuyCharacterSkillPopup>();
			if(buyCharacterSkillPopup != null) {
				buyCharacterSkillPopup.SetRawCharacterData((RawCharacterData)notification.userInfo["rawCharacterData"]);
			}
		}
	}
}

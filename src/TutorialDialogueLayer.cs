/*
 * Shows a tutorial dialogue with a continue button, filling in the localized text. While the
 * dialogue is open, touches on every tile are blocked, and the game pauses when the step asks for
 * it. The OK button re-enables the tiles and ends the step through the base class.
 */
using UnityEngine;

public class TutorialDialogueLayer : TutorialLayer
{	
	public GameObject dialogueObject;
	public UILabel label;
	public UILabel buttonLabel;
	public UIButton okButton;

	public override void SetTutorialData (TutorialData _data)
	{
		base.SetTutorialData (_data);
		
		// The labels start hidden and appear once SetTextLate has filled them.
		buttonLabel.alpha=0;
		label.alpha=0;

		if(Localization.language =="Japanese"){
			label.fontSize=18;
		}
		SoundManager.PlayGameSceneSound(EGameSceneSound.TutorialPopupAppear);
		// 타일 터치 막기
		foreach(Tile tile in SceneSingleton<TileManager>.Instance.tileDict.Values )
		{
			tile.collider.enabled = false;
		}

		SetTextLate ();
	}

	public void SetTextLate()
	{	
		buttonLabel.text=Localization.Get("click_continue");
		label.text = Localization.Get(tutorialData.Dialogue);
		buttonLabel.alpha=1;
		label.alpha=1;
		StopGame ();
	}

	public void setOkButtonVisible(bool _value)
	{
		okButton.gameObject.SetActive(_value);
	}

	public void okButtonClicked()
	{
		// 타일 터치 가능
		foreach(Tile tile in SceneSingleton<TileManager>.Instance.tileDict.Values )
		{
			tile.collider.enabled = true;
		}
		
		SoundManager.PlayGameSceneSound (EGameSceneSound.CommonButtonClick);
		this.TutorialEnd ();
	}

	/// <summary>
	/// Toggles only the dialogue object's own BoxCollider, and only if it has one.
	/// </summary>
	public void SetBlockInput(bool enable)
	{
		BoxCollider collider = dialogueObject.GetComponent<BoxCollider> ();
		if (collider != null) {
			collider.enabled = enable;		
		}
	}

}

/*
 * Shows a tutorial prompt without a button: the localized text fades in, every tile's collider is
 * disabled and the game pauses if the step asks.
 */
using UnityEngine;

public class TutorialTouchLayer : TutorialLayer
{	
	public GameObject dialogueObject;
	public UILabel label;

	public override void SetTutorialData (TutorialData _data)
	{
		base.SetTutorialData (_data);

		// Hidden until SetTextLate fills in the text.
		label.alpha = 0;
		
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
		label.text = Localization.Get(tutorialData.Dialogue);
		label.alpha=1;
		StopGame ();
	}
}

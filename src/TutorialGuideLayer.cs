/*
 * Shows a tutorial guide with localized text and an animation prefab named by the step's extra
 * data, keeping the OK button out of view for one second. Tiles stay blocked until OK is pressed,
 * which re-enables them and ends the step.
 */
using UnityEngine;

public class TutorialGuideLayer : TutorialLayer {
		
	public UILabel label;
	public UILabel buttonLabel;
	public UIButton okButton;
	public GameObject objectAnimationLayer;
	
	protected override void InitLayer(){
		base.InitLayer ();
	}
	
	public override void SetTutorialData (TutorialData _data){

		base.SetTutorialData (_data);
		
		// The button is shifted 1000 units down and ShowOkButton shifts it back after 1 s, so the
		// two relative moves must stay paired.
		okButton.transform.localPosition+= new Vector3 (0f, -1000f, 0f);
		SetTutorialAnimation (_data.EtcData);
		
		buttonLabel.alpha=0;
		label.alpha=0;

		if(Localization.language =="Japanese"){
			label.fontSize=18;
		}
		SoundManager.PlayGameSceneSound(EGameSceneSound.TutorialPopupAppear);
		Invoke ("ShowOkButton", 1);
		SetTextLate ();
		
		// 타일 터치 막기
		foreach(Tile tile in SceneSingleton<TileManager>.Instance.tileDict.Values )
		{
			tile.collider.enabled = false;
		}
	}
	
	public void SetTextLate()
	{	
		label.text = Localization.Get(tutorialData.Dialogue);
		buttonLabel.alpha=1;
		label.alpha=1;
		StopGame ();
	}
	
	void SetTutorialAnimation (string key)
	{
		// A prefab missing under Resources is skipped, leaving the guide without an animation.
		string AnimationName = "Prefab/Animation/"+key;
		GameObject original = Resources.Load(AnimationName) as GameObject;
		if (original == null)
			return;
		GameObject obj = NGUITools.AddChild(objectAnimationLayer, original);
	}
	
	void ShowOkButton()
	{
		okButton.transform.localPosition+= new Vector3 (0f, 1000f, 0f);
	}
	
	public void okButtonClicked()
	{
		// 타일 터치 가능
		foreach(Tile tile in SceneSingleton<TileManager>.Instance.tileDict.Values )
		{
			tile.collider.enabled = true;
		}
		
		this.TutorialEnd ();
	}

}

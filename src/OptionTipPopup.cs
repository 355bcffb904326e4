/*
 * Pages through a list of tip images, one per OK press, and closes after the last one. On the
 * final page the button label switches to the "gotit" localization key, or to plain text when the
 * label has no UILocalize.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionTipPopup : PopupNormalBig {

	public UITexture currentTipTexture;
	public List<Texture2D> tipTextureList;
	int currentTipIndex;

	public UILabel buttonLabel;
	
	protected override void	InitPopup()
	{
		base.InitPopup ();
		UILocalize temp = buttonLabel.GetComponent<UILocalize>();

		if(temp == null){
			buttonLabel.text = "Next";
		}
			
	}
	public void okButtonClicked()
	{
		// With three textures, presses move the index 0→1→2 and relabel the button at 2 (Count -
		// 1). The third press reaches 3 and closes the popup.
		currentTipIndex += 1;

		if(currentTipIndex == tipTextureList.Count - 1){
			UILocalize temp = buttonLabel.GetComponent<UILocalize>();
			if(temp != null) {
				string key = "gotit";
				temp.key = key;
				temp.gameObject.SendMessage("OnLocalize");
			}else{
				buttonLabel.text = "Got it!";
			}
		}

		if(currentTipIndex >= tipTextureList.Count)
		{
			MoveOut(true);
		}
		else
		{
			Texture currentTipTextureForNGUI = tipTextureList[currentTipIndex];
			currentTipTexture.mainTexture = currentTipTextureForNGUI;
		}
	}
	public void closeButtonClicked()
	{
		MoveOut(true);
	}
}

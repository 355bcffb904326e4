/*
 * Adds the star stage's reward value, formatted as "x{value}", to the base buy-more-chance popup.
 */
using UnityEngine;
using System;

public class StarStageBuyMoreChancePopup : BuyMoreChancePopup
{
	
	public UILabel rewardTokenLabel;
	
	protected override void InitPopup()
	{
		base.InitPopup();
		rewardTokenLabel.text = String.Format("x{0}" , UserDataManager.Instance.rawStarStageData.rewardValue);
	}
}

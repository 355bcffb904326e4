/*
 * Out-game popup that first writes this run's collected tokens into a label, e.g. 12 as "x12".
 */
using UnityEngine;

public class OutGameStarStagePopup : OutGamePopup {

	public UILabel currentTokenLabel;

	
	protected override void InitPopup()
	{
		//현재 획득한 토큰량 계산
		int currentEarnedToken = SceneSingleton<MissionManager>.Instance.collectedToken;
		currentTokenLabel.text = string.Format("x{0}",currentEarnedToken);
		
		base.InitPopup();
		
	}
	

}

/*
 * Option screen that flips the BGM and SFX settings on OptionManager and, after each change,
 * redraws their icons and backgrounds from the current values.
 */
using UnityEngine;
public class OptionPopup : PopupNormalBig {
	
	public UISprite bgmIconSprite;
	public UISprite bgmBgSprite;
	
	public UISprite sfxIconSprite;
	public UISprite sfxBgSprite;
	
	public GameObject facebookOjbect;

	protected override void InitPopup() {
		
		base.InitPopup();
		
		resetBanSprites();
		
	}

	void resetBanSprites() {
		
	var		bgm_result = OptionManager.Instance.BGM;
	var		sfx_result = OptionManager.Instance.SFX;
		
				
		string bgm_icon_string = bgm_result ? "icon_option_bgm_on": "icon_option_bgm_off";
		bgmIconSprite.spriteName = bgm_icon_string;
		
		// Both toggles share the same on and off background sprites.
		string bgm_bg_string = bgm_result ? "btn_option_bg_on":"btn_option_bg_off";
		bgmBgSprite.spriteName = bgm_bg_string;
		
		string sfx_icon_string = sfx_result ? "icon_option_sound_on":"icon_option_sound_off";
		sfxIconSprite.spriteName = sfx_icon_string;
		
		string sfx_bg_string = sfx_result ? "btn_option_bg_on":"btn_option_bg_off";
		sfxBgSprite.spriteName = sfx_bg_string;
		
	}
	
	public void sfxButtonClicked() {
		
		OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
		resetBanSprites();
	}
	
	public void bgmButtonClicked() {
		
		OptionManager.Instance.BGM = !OptionManager.Instance.BGM;
		resetBanSprites();
	}
	
	public void closeButtonClicked() {
				
		MoveOut(true);
	}
}

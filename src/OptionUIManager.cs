/*
 * Toggles the background-music and sound-effect settings held by OptionManager from two buttons,
 * and keeps each icon sprite matching the stored value after Start and after every click.
 */
using UnityEngine;

public class OptionUIManager : MonoBehaviour {

    public UISprite bgmIconSprite;

    public UISprite sfxIconSprite;

	// Use this for initialization
	void Start () {

        this.ResetButtonSprites();


	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void OnBgmButtonClicked()
    {
        OptionManager.Instance.BGM = !OptionManager.Instance.BGM;
        this.ResetButtonSprites();
    }

    public void OnSfxButtonClicked()
    {
        OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
        this.ResetButtonSprites();
    }

    /// <summary>
    /// Reads the flags back from OptionManager after each toggle, so the icons always show what the
    /// settings hold.
    /// </summary>
    private void ResetButtonSprites()
    {
        bool bgm = OptionManager.Instance.BGM;
        bool sfx = OptionManager.Instance.SFX;
        bool push = OptionManager.Instance.push;

        string bgmBtnSpriteName = bgm ? "ui_bgm_on" : "ui_bgm_off";
        bgmIconSprite.spriteName = bgmBtnSpriteName;

        string sfxBtnSpriteName = sfx ? "ui_sound_on" : "ui_sound_off";
        sfxIconSprite.spriteName = sfxBtnSpriteName;

    }

}

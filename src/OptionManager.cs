/*
 * Keeps the sound effect, music and push option flags in a lazily created singleton. Each flag is
 * loaded from storage on first use or defaults to true, and every change is saved at once. Setting
 * BGM also pauses or resumes the music.
 */
using UnityEngine;

public class OptionManager {

	private OptionManager() {

		sfxFileName = "option_sfx_on_off";
		bgmFileName = "option_bgm_on_off";
		pushFileName = "option_push_on_off";

		if(!Utility.isValueStored(sfxFileName)) {
			SFX = true;
		}
		else mSfx = Utility.loadValue<bool>(sfxFileName);

		if(!Utility.isValueStored(bgmFileName)) {
			// Sets the field and not the BGM property, so the first-run default is saved without
			// calling BgmSoundManager.
			mBgm = true;
			Utility.saveValue<bool>(bgmFileName, mBgm);
		}
		else mBgm = Utility.loadValue<bool>(bgmFileName);

		if(!Utility.isValueStored(pushFileName)) {
			push = true;
		}
		else mPush = Utility.loadValue<bool>(pushFileName);

	}

	private string sfxFileName;
	private string bgmFileName;
	private string pushFileName;
	private bool mSfx;
	private bool mBgm;
	private bool mPush;

	public bool SFX {
		get {
			return mSfx;
		}
		set {
			mSfx = value;
			Utility.saveValue<bool>(sfxFileName, mSfx);
		}
	}

	public bool BGM {
		get {
			return mBgm;
		}
		set {
			mBgm = value;
			Utility.saveValue<bool>(bgmFileName, mBgm);

			// The argument is inverted: turning music off pauses it.
			BgmSoundManager.Instance.PauseBGM(!value);
		}
	}

	public bool push {
		get {
			return mPush;
		}
		set {
			mPush = value;
			Utility.saveValue<bool>(pushFileName, mPush);

			if(!mPush) {
			}
		}
	}

	private static OptionManager __instance = null;
	public static OptionManager Instance {
		get { 
			if (__instance == null)
			{
				__instance = new OptionManager ();
				if(__instance == null) {
					CGLog.Normal("OptionManager make FAIL.");
				}
			}
			return __instance ; 
		}
	}
}

/*
 * Plays the opening cutscene's sounds. The background clip starts 1.2 seconds after the object is
 * enabled, and each AnimationEvent_ method plays one clip when an animation event calls it by
 * name. On disable the background switches to the intro track if a BgmSoundManager instance
 * exists.
 */
using UnityEngine;
using System.Collections;

public class OpeningCutscene : MonoBehaviour
{
	public AudioClip bgm;
	public AudioClip houseDown;
	public AudioClip houseDown2;
	public AudioClip doorOpen;
	public AudioClip character1Appear;
	public AudioClip character1Surprise;
	public AudioClip character1Runaway;
	public AudioClip character2Appear;
	public AudioClip character2Angry;

	public float bgmVolume = 1f;
	public float volume = 1f;



	public void OnEnable()
	{
        // The arguments are packed as clip, delay, volume, and DelayPlaySound casts them back in
        // that order. The delay must be a float such as 1.2f, because a boxed double would fail
        // the unboxing cast.
        StartCoroutine (DelayPlaySound(new object[]{bgm, 1.2f, bgmVolume}));
	}

	public void OnDisable()
	{
		if(BgmSoundManager.Instance != null)
		{
			BgmSoundManager.Instance.ChangeBGM (BgmSoundManager.EBgm.Intro);
		}
	}

	public void AnimationEvent_HouseDown()
	{
		NGUITools.PlaySound (houseDown, volume);
        StartCoroutine (DelayPlaySound(new object[]{houseDown2, 0.3f, volume}));
	}

	public void AnimationEvent_DoorOpen()
	{
		NGUITools.PlaySound (doorOpen, volume);
	}

	public void AnimationEvent_Character1_Appear()
	{
		NGUITools.PlaySound (character1Appear, volume);
	}

	public void AnimationEvent_Character1_Surprise()
	{
		NGUITools.PlaySound (character1Surprise, volume);
	}

	public void AnimationEvent_Character1_Runaway()
	{
		NGUITools.PlaySound (character1Runaway, volume);
	}

	public void AnimationEvent_Character2_Appear()
	{
		NGUITools.PlaySound (character2Appear, volume);
	}

	public void AnimationEvent_Character2_Angry()
	{
        // This plays 0.2 quieter than the other effects, so at the default volume of 1 it plays at
        // 0.8.
        NGUITools.PlaySound (character2Angry, volume-0.2f);
	}
    private IEnumerator DelayPlaySound(object[] objs)
    {
        AudioClip clip = (AudioClip)objs[0];
        float delay = (float)objs[1];
        float vol = (float)objs[2];

        yield return new WaitForSeconds(delay);
        NGUITools.PlaySound (clip, vol);
    }
}

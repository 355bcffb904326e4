/*
 * Plays map-scene sound effects through SoundManager by looking up enum values in a table built
 * once in Awake from clipList, where each clip's name is parsed as an EMapSceneSound. Every play
 * path does nothing when SFX is off in the options or the sound has no entry. Instance is found by
 * search on first use and then cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapSceneSound : SoundManager
{
	private static MapSceneSound __instance;

	private Dictionary<EMapSceneSound, AudioClip> audioDict;

	private Dictionary<EMapSceneSound, float> volumeDict;

	[HideInInspector]
	public List<SFXClip> clipList;

	private Dictionary<EMapSceneSound, SFXClip> sfxClipDict;

	public static MapSceneSound Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = Object.FindObjectOfType<MapSceneSound>();
			}
			return __instance;
		}
	}

	protected void Awake()
	{
		if (sfxClipDict == null)
		{
			sfxClipDict = new Dictionary<EMapSceneSound, SFXClip>();
			for (int i = 0; i < clipList.Count; i++)
			{
				// Parse throws for a name that matches no enum value, and Add throws when two
				// clips share a name.
				EMapSceneSound key = (EMapSceneSound)System.Enum.Parse(typeof(EMapSceneSound), clipList[i].name);
				sfxClipDict.Add(key, clipList[i]);
			}
		}
	}

	public void PlaySound(EMapSceneSound sound, float delay)
	{
		// The option and table are checked after the wait, so turning SFX off during the delay
		// suppresses the sound.
		StartCoroutine(DelayPlaySoundCoroutine(sound, delay));
	}

	public void PlaySound(EMapSceneSound sound)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		if (!sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}

	public void PlaySound(EMapSceneSound sound, bool loop)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		if (!sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, loop);
	}

	public void PlaySound(EMapSceneSound sound, float volume, bool loop)
	{
		if (!OptionManager.Instance.SFX)
		{
			return;
		}
		if (!sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		// Uses the caller's volume in place of the clip's own.
		SoundCanPlay(sfxClipDict[sound].clip, volume, loop);
	}

	public void StopSound(EMapSceneSound sound)
	{
		// Stops even with SFX off, so a loop started before SFX was turned off ends.
		if (!sfxClipDict.ContainsKey(sound))
		{
			return;
		}
		StopLoopSFX(sfxClipDict[sound].clip);
	}

	private IEnumerator DelayPlaySoundCoroutine(EMapSceneSound sound, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (!OptionManager.Instance.SFX)
		{
			yield break;
		}
		if (!sfxClipDict.ContainsKey(sound))
		{
			yield break;
		}
		SoundCanPlay(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}
}

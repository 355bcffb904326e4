/*
 * Plays sound effects through NGUI with a short guard against repeats, and routes named sounds to
 * whichever scene sound singleton exists. SoundCanPlay suppresses a second play of the same clip
 * for 0.07 s, then frees the clip again through SFXEndCoroutine. Looping clips get their own
 * AudioSource, tracked per clip until StopLoopSFX stops and destroys it. The static helpers check
 * MapSceneSound first, fall back to GameSceneSound, and do nothing when neither instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    protected Dictionary<AudioClip, AudioSource> currentLoopSFXDict = new Dictionary<AudioClip, AudioSource>();
    protected Dictionary<AudioClip, SFXClip> sfxDict = new Dictionary<AudioClip, SFXClip>();
    /// <summary>
    /// Clips started within the last 0.07 s. This set blocks duplicate plays of the same clip.
    /// </summary>
    protected HashSet<AudioClip> playingClipHashSet = new HashSet<AudioClip>();

    protected bool SoundCanPlay(AudioClip _clip, bool _loop)
    {
        return SoundCanPlay(_clip, 1, _loop);
    }

    protected bool SoundCanPlay(AudioClip _clip, float _volume, bool _loop)
    {
        // With the SFX option off, nothing plays, and false is returned.
        if (!OptionManager.Instance.SFX) // 소리 꺼지면 안나온다.
            return false;

        if (_clip == null)
            return false;

        // A clip that is already playing reports true without starting again.
        if (playingClipHashSet.Contains(_clip) == true)
            return true;

        SFXClip sfxClip = SFXClip.Init(_clip, _volume, _loop);
        playingClipHashSet.Add(_clip);

        AudioSource aS = NGUITools.PlaySound(sfxClip.clip, sfxClip.volume, 1.0f);
        // Only one loop per clip is tracked, so a second loop request for the same clip is not
        // added.
        if (aS != null && sfxClip.loop && !currentLoopSFXDict.ContainsKey(sfxClip.clip))
        {
            // A fresh AudioSource is added on the same GameObject when the returned source holds a
            // different clip.
            if (aS.clip != sfxClip.clip)
                aS = aS.gameObject.AddComponent<AudioSource>();

            aS.clip = sfxClip.clip;
            aS.loop = sfxClip.loop;
            aS.volume = sfxClip.volume;
            // Stop before Play restarts the source from the beginning with the loop settings just
            // applied.
            aS.Stop();
            aS.Play();

            currentLoopSFXDict.Add(sfxClip.clip, aS);
        }

        StartCoroutine(SFXEndCoroutine(sfxClip));
        return true;
    }

    protected void StopLoopSFX(AudioClip _clip)
    {
        if (currentLoopSFXDict.ContainsKey(_clip))
        {
            AudioSource aS = currentLoopSFXDict[_clip];
            aS.Stop();
            // Removes the AudioSource component itself, not just its playback. Unknown clips are
            // ignored.
            Destroy(aS);
            currentLoopSFXDict.Remove(_clip);
        }
    }

    public static void PlayCoinSound()
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(EMapSceneSound.CoinUse);
        }
        else
        {
            GameSceneSound gss = GameSceneSound.Instance;
            if (gss != null)
            {
                gss.PlaySound(EGameSceneSound.CoinCollection);
            }
        }
    }

    public static void PlayGemSound()
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(EMapSceneSound.GemUse);
            // Plays the gem sound twice on the map. In the game scene, gem use reuses the coin
            // collection sound.
            mss.PlaySound(EMapSceneSound.GemUse, 0.1f);
        }
        else
        {
            GameSceneSound gss = GameSceneSound.Instance;
            if (gss != null)
            {
                gss.PlaySound(EGameSceneSound.CoinCollection);
            }
        }
    }

    public static void PlayPopupDownSound()
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(EMapSceneSound.PopupAppear);
        }
        else
        {
            GameSceneSound gss = GameSceneSound.Instance;
            if (gss != null)
            {
                gss.PlaySound(EGameSceneSound.PopupAppear);
            }
        }
    }

    public static void PlayOptionButtonSound()
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(EMapSceneSound.SettingButtonClick);
        }
        else
        {
            GameSceneSound gss = GameSceneSound.Instance;
            if (gss != null)
            {
                gss.PlaySound(EGameSceneSound.SettingButtonClick);
            }
        }
    }

    public static void PlayGameSceneSound(EGameSceneSound sound)
    {
        GameSceneSound gss = GameSceneSound.Instance;
        if (gss != null)
        {
            gss.PlaySound(sound);
        }
    }

    public static void PlayGameSceneSound(EGameSceneSound sound, float delay)
    {
        GameSceneSound gss = GameSceneSound.Instance;
        if (gss != null)
        {
            gss.PlaySound(sound, delay);
        }
    }

    public static void PlayGameSceneSound(EGameSceneSound sound, bool loop)
    {
        GameSceneSound gss = GameSceneSound.Instance;
        if (gss != null)
        {
            gss.PlaySound(sound, loop);
        }
    }

    public static void PlayMapSceneSound(EMapSceneSound sound)
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(sound);
        }
    }

    public static void PlayMapSceneSound(EMapSceneSound sound, bool loop)
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(sound, loop);
        }
    }

    public static void PlayMapSceneSound(EMapSceneSound sound, float volume, bool loop)
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.PlaySound(sound, volume, loop);
        }
    }

    public static void StopMapSceneSound(EMapSceneSound sound)
    {
        MapSceneSound mss = MapSceneSound.Instance;
        if (mss != null)
        {
            mss.StopSound(sound);
        }
    }

    public static void StopGameSceneSound(EGameSceneSound sound)
    {
        GameSceneSound gss = GameSceneSound.Instance;
        if (gss != null)
        {
            gss.StopSound(sound);
        }
    }

    public static void PlayItemSelectSound()
    {
        MapSceneSound mss = MapSceneSound.Instance;

        if (mss != null)
        {
            mss.PlaySound(EMapSceneSound.ItemButtonClick);
        }
        else
        {
            GameSceneSound gss = GameSceneSound.Instance;
            if (gss != null)
            {
                gss.PlaySound(EGameSceneSound.ItemButtonClick);
            }
        }

    }

    IEnumerator SFXEndCoroutine(SFXClip clip)
    {
        yield return new WaitForSeconds(0.07f);
        // After 0.07 s the clip may play again, and the pooled record goes back to SFXClip's
        // queue.
        playingClipHashSet.Remove(clip.clip);

        clip.Release();
    }
}

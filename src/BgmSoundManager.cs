/*
 * Plays one looping background track at a time. Clips are loaded from Resources under "BGM/",
 * using the enum value as an index into bgmResourceNames, and are cached by name. The object
 * persists across scenes as a single instance that Instance finds lazily. storedBGMClip holds the
 * track that PauseBGM(false) resumes, while currentBGMAudioSource is the source that is playing
 * now. PlayBGM and ChangeBGM both check the option manager's BGM setting first and do nothing when
 * it is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BgmSoundManager : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into bgmResourceNames (Intro 0, NormalGame 1, BossGame 2), so the
    /// array needs an entry at every position or loading throws.
    /// </summary>
    public enum EBgm
    {
        Intro = 0,
        NormalGame,
        BossGame,
    }

    private static BgmSoundManager __instance;
    public static BgmSoundManager Instance
    {
        get
        {
            // The lookup happens once and is cached. It returns null when no manager exists, a
            // case that MuteBGM guards against.
            if (__instance == null) __instance = FindObjectOfType<BgmSoundManager>();
            return __instance;
        }
    }

    protected AudioSource currentBGMAudioSource;
    protected AudioClip storedBGMClip;

    public string[] bgmResourceNames;

    public float volume = 1.0f;

    Dictionary<string, AudioClip> audioClipDict = new Dictionary<string, AudioClip>();

    void Awake()
    {
        BgmSoundManager[] instances = FindObjectsOfType<BgmSoundManager>();
        if (1 < instances.Length)
        {
            Destroy(gameObject);
            return;
        }

        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

    protected void PlayBGM(AudioClip clip)
    {
        Debug.Log("BgmSoundManager::playBGM");
        if (!OptionManager.Instance.BGM)
        {
            Debug.Log("OptionManager.sharedManager.bgm == false");
            return;
        }

        // When the same clip is already on the current source, that source is resumed if stopped,
        // so repeated calls do not create extra sources.
        if (currentBGMAudioSource != null &&
            currentBGMAudioSource.clip == clip)
        {
            if (!currentBGMAudioSource.isPlaying)
            {
                currentBGMAudioSource.Play();
            }

            return;
        }
        
        // For a new clip, the source from PlaySound is set to loop with the configured volume and
        // then restarted. When PlaySound returns null, nothing plays and only the failure is
        // logged.
        currentBGMAudioSource = NGUITools.PlaySound(clip, volume, 1.0f);
        if (currentBGMAudioSource != null)
        {
            currentBGMAudioSource.loop = true;
            currentBGMAudioSource.clip = clip;
            currentBGMAudioSource.Stop();
            currentBGMAudioSource.volume = volume;
            currentBGMAudioSource.Play();
        }

        if(currentBGMAudioSource)
        {
            Debug.Log("NGUITools.PlaySound success");
        }
        else
        {
            Debug.Log("NGUITools.PlaySound fail");
        }
    }
    public static void MuteBGM()
    {
        if (Instance != null)
        {
            Instance.MuteCurrentBGM();
        }
    }

    public void StopAndUnloadBGM()
    {

        if (currentBGMAudioSource != null)
        {
            currentBGMAudioSource.Stop();

            // The clip is removed from the cache and memory. Clearing the reference makes the next
            // PlayBGM create a new source.
            UnloadAudioClip(currentBGMAudioSource.clip);
            currentBGMAudioSource = null;
        }
    }

    public void MuteCurrentBGM()
    {
        if (currentBGMAudioSource != null)
        {
            currentBGMAudioSource.Stop();
        }
    }

    /// <summary>
    /// true stops the source but keeps storedBGMClip. false replays the stored clip through
    /// PlayBGM, which resumes the existing source if it still holds that clip.
    /// </summary>
    public void PauseBGM(bool _value)
    {
        if (_value)
        {
            if (currentBGMAudioSource != null)
            {
                currentBGMAudioSource.Stop();
            }
        }
        else
        {
            if (storedBGMClip != null)
            {
                Debug.Log("pauseBGM -> playBGM");
                PlayBGM(storedBGMClip);
            }
        }
    }

    public void SetDefaultBGM(EBgm _b)
    {
        storedBGMClip = LoadAudioClip(_b);
    }

    public void PlayBGMWithType(EBgm _b)
    {
        PlayBGM(LoadAudioClip(_b));
    }

    public void ChangeBGM(EBgm ebgm)
    {
        if (!OptionManager.Instance.BGM)
        {
            return;
        }


        // The cache returns the same reference for the same enum value, so reference comparison
        // works. For example, with NormalGame stored, asking for BossGame plays and stores it.
        // Asking for NormalGame again resumes the source, or replays the clip if the source holds
        // a different one.
        AudioClip lestBGMAudioClip = LoadAudioClip(ebgm);

        if (storedBGMClip != lestBGMAudioClip)
        {
           
            PlayBGMWithType(ebgm);
            SetDefaultBGM(ebgm);
        }
        else
        {
            if (currentBGMAudioSource != null)
            {
                Debug.Log(string.Format("currentBGMAudioSource = {0} currentBGMAudioSource.clip = {1} currentBGMAudioSource.isPlaying = {2}"
                                        , currentBGMAudioSource, currentBGMAudioSource.clip, currentBGMAudioSource.isPlaying));
            }

            if (currentBGMAudioSource != null)
            {

                 if (currentBGMAudioSource.clip == lestBGMAudioClip)
                 {
                     if (!currentBGMAudioSource.isPlaying)
                     {
                         currentBGMAudioSource.Play();
                     }
                 }
                 else
                 {
                     PlayBGM(lestBGMAudioClip);
                }
            }
        }
    }

    public AudioClip LoadAudioClip(EBgm ebgm)
    {
        int index = (int)ebgm;

        string s = bgmResourceNames[index];
        // A failed load is not cached, so each later call retries it and returns null.
        if (audioClipDict.ContainsKey(s))
        {
            return audioClipDict[s];
        }
        var ac = Resources.Load<AudioClip>("BGM/" + s);
        if (ac != null)
        {
            audioClipDict.Add(s, ac);
        }


        return ac;
    }

    /// <summary>
    /// Drops the clip from the cache and unloads it; the next LoadAudioClip reads it again from
    /// Resources.
    /// </summary>
    public void UnloadAudioClip(EBgm ebgm)
    {
        int index = (int)ebgm;
        string s = bgmResourceNames[index];

        if (audioClipDict.ContainsKey(s))
        {
            AudioClip ac = audioClipDict[s];
            audioClipDict.Remove(s);

            Resources.UnloadAsset(ac);
        }
    }

    public void UnloadAudioClip(AudioClip clip)
    {
        string key = string.Empty;

        // The cache is keyed by name, so the clip is found by scanning the values; only the first
        // matching entry is unloaded.
        foreach(var item in audioClipDict)
        {
            if (item.Value == clip)
            {
                key = item.Key;
                Resources.UnloadAsset(clip);
                break;
            }
        }

        if (audioClipDict.ContainsKey(key))
        {
            audioClipDict.Remove(key);
        }


    }


    IEnumerator CheckSoundCoroutine()
    {
        while (true)
        {
            if (OptionManager.Instance.BGM)
            {
                if (storedBGMClip != null)
                {
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

}

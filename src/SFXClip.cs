/*
 * Defines the serializable sound-effect record: an audio clip with its volume and loop flag, plus
 * an index and name. Values can come from the constructors or from the Init overloads, which reuse
 * records from a static queue shared by every caller. Release resets a record and puts a copy of
 * it back on that queue. SoundManager takes one per played effect and releases it after a short
 * delay.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct SFXClip
{
    /// <summary>
    /// Reuse queue for released records. Because SFXClip is a struct, Enqueue and Dequeue copy
    /// values in and out; no instance is shared between callers.
    /// </summary>
    private static Queue<SFXClip> pool = new Queue<SFXClip>();

    public SFXClip(AudioClip clip, float volume, bool loop)
    {
        this.index = -1;
        this.name = string.Empty;
        this.clip = clip;
        this.volume = volume;
        this.loop = loop;
    }

    public SFXClip(string name, AudioClip clip, float volume, bool loop)
    {
        this.index = -1;
        this.name = name;
        this.clip = clip;
        this.volume = volume;
        this.loop = loop;
    }

    public SFXClip(int index, string name, AudioClip clip, float volume, bool loop)
    {
        this.index = index;
        this.name = name;
        this.clip = clip;
        this.volume = volume;
        this.loop = loop;
    }

    /// <summary>
    /// Returns either a reset record from the queue or, when the queue is empty, a default struct.
    /// A queued record has index 0, volume 1 and loop false. A default struct has index 0, volume
    /// 0, and a null name and clip.
    /// </summary>
    public static SFXClip Init()
    {
        if (pool.Count > 0)
        {
            return pool.Dequeue();
        }
        return new SFXClip();
    }

    public static SFXClip Init(AudioClip clip, float volume, bool loop)
    {
        // Each field is written after Init(), so values left in a pooled record never reach the
        // caller.
        var obj = Init();
        obj.index = -1;
        obj.name = string.Empty;
        obj.clip = clip;
        obj.volume = volume;
        obj.loop = loop;
        return obj;
    }

    public static SFXClip Init(string name, AudioClip clip, float volume, bool loop)
    {
        var obj = Init();
        obj.name = name;
        obj.index = -1;
        obj.clip = clip;
        obj.volume = volume;
        obj.loop = loop;
        return obj;
    }

    public static SFXClip Init(int index, string name, AudioClip clip, float volume, bool loop)
    {
        var obj = Init();
        obj.index = index;
        obj.name = name;
        obj.clip = clip;
        obj.volume = volume;
        obj.loop = loop;
        return obj;
    }

    /// <summary>
    /// Clears the fields and enqueues a copy. The caller's own variable is also left in the reset
    /// state.
    /// </summary>
    public void Release()
    {
        index = 0;
        name = string.Empty;
        clip = null;
        volume = 1.0f;
        loop = false;

        pool.Enqueue(this);
    }

    public int index;       // For MapScene Sound
    public string name;     // For MapScene Sound
    public AudioClip clip;
    public float volume;
    public bool loop;
}

using System;
using UnityEngine;

/// <summary>
/// The managers that live across scenes (they call DontDestroyOnLoad themselves). The first scene
/// places them; a scene started on its own makes any that are missing.
/// </summary>
public static class PersistentObjects
{
    static readonly Type[] types =
    {
        typeof(BackKeyManager), typeof(BgmSoundManager), typeof(BuddyManager), typeof(MessageBoxManager),
        typeof(PushNotificationManager), typeof(UserDataTrackingManager), typeof(WebTextureCacheManager),
    };

    public static void Ensure()
    {
        foreach (Type type in types)
        {
            if (UnityEngine.Object.FindObjectOfType(type) != null) continue;
            GameObject go = new GameObject(type.Name);
            go.SetActive(false);
            Component c = go.AddComponent(type);
            BgmSoundManager bgm = c as BgmSoundManager;
            if (bgm != null)
            {
                // Names under Resources/BGM: Intro, NormalGame, BossGame.
                bgm.bgmResourceNames = new[] { "Intro", "NormalGame", "BossGame" };
                bgm.volume = 1f;
            }
            go.SetActive(true);
        }
    }
}

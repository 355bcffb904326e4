/*
 * Lazily creates one shared instance on first access to Instance and keeps a single UIFont in it,
 * which stays null until a caller assigns fontLocalized.
 */
using UnityEngine;

public class LocalizeFontContainer
{
    private static LocalizeFontContainer singletonInstance;
    private LocalizeFontContainer()
    {
        fontLocalized = null;
    }

    public UIFont fontLocalized
    {
        get;
        set;
    }

    public static LocalizeFontContainer Instance
    {
        get
        {
            if (singletonInstance == null)
            {
                singletonInstance = new LocalizeFontContainer();
                if (singletonInstance == null)
                    UnityEngine.Debug.LogError("INITIALIZE FAILED");
            }
            return singletonInstance;
        }
    }
}

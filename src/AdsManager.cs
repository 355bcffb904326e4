#define USE_AD

using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private string[] priority = new string[] { "admob" };

    private Dictionary<string, IAdsPlatform> loadedAdsDict = new Dictionary<string, IAdsPlatform>();
    private Dictionary<string, IAdsPlatform> adsPlatformDict = new Dictionary<string, IAdsPlatform>();

    public Dictionary<string, Dictionary<string, string>> zoneIdDictByAdsPlatform = new Dictionary<string, Dictionary<string, string>>();

    private IAdsPlatform readyAdsPlatform;
    private string currentZoneId;

    private Dictionary<string, int> adsWatchCountDict;
    static string COUNT_DICT_FILE_NAME = "ads_watch_count_by_order_name";
    static string SAVE_TIME_FILE_NAME = "ads_last_watch_time";

    public static AdsManager Instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
                if (__instance == null)
                {
                    GameObject go = new GameObject("AdsManager"); __instance = go.AddComponent<AdsManager>();
                }
                DontDestroyOnLoad(__instance.gameObject);
            }
            return __instance;
        }
    }

    private static AdsManager __instance;

    // Singleton
    private void Awake()
    {
        AdsManager[] sharedRefs = FindObjectsOfType<AdsManager>();

        if (sharedRefs.Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        InitPlacement();

#if USE_AD
        gameObject.AddComponent<AdsAdMob>();
#endif
        LoadAdsWatchCountDict();
    }

    private void OnDestroy()
    {
        if (__instance != null && __instance == this)
        {
            __instance = null;
        }
    }

    void InitPlacement()
    {
        Dictionary<string, string> AdMobZoneIdDict = new Dictionary<string, string>();
        AdMobZoneIdDict.Add("LifeRewardVideo", "YOUR_ADMOB_LIFE_REWARD_VIDEO_UNIT_ID");
        AdMobZoneIdDict.Add("EpisodeUnlockVideo", "YOUR_ADMOB_EPISODE_UNLOCK_VIDEO_UNIT_ID");
        AdMobZoneIdDict.Add("SpinTheWheelVideo", "YOUR_ADMOB_SPIN_THE_WHEEL_VIDEO_UNIT_ID");
        AdMobZoneIdDict.Add("tryForFreeItem", "YOUR_ADMOB_TRY_FOR_FREE_ITEM_UNIT_ID");

        Dictionary<string, string> AmazonAdMobZoneIdDict = new Dictionary<string, string>();
        AmazonAdMobZoneIdDict.Add("LifeRewardVideo", "YOUR_ADMOB_LIFE_REWARD_VIDEO_UNIT_ID");
        AmazonAdMobZoneIdDict.Add("EpisodeUnlockVideo", "YOUR_ADMOB_EPISODE_UNLOCK_VIDEO_UNIT_ID");
        AmazonAdMobZoneIdDict.Add("SpinTheWheelVideo", "YOUR_ADMOB_SPIN_THE_WHEEL_VIDEO_UNIT_ID");
        AmazonAdMobZoneIdDict.Add("tryForFreeItem", "YOUR_ADMOB_TRY_FOR_FREE_ITEM_UNIT_ID");

        if (Utility.IsAmazonDevice)
        {
            zoneIdDictByAdsPlatform.Add("admob", AmazonAdMobZoneIdDict);
        }
        else
        {
            zoneIdDictByAdsPlatform.Add("admob", AdMobZoneIdDict);
        }
    }

    private void LoadAdsWatchCountDict()
    {
        long lastSaveTime = Utility.loadValue<long>(SAVE_TIME_FILE_NAME);
        DateTime lastTime = new DateTime(lastSaveTime);
        DateTime currentTime = DateTime.Now;

        if (currentTime.DayOfYear > lastTime.DayOfYear)
        {
            adsWatchCountDict = new Dictionary<string, int>();
            SaveAdsWatchCountDict();
        }
        else if (currentTime.Year > lastTime.Year)
        {
            adsWatchCountDict = new Dictionary<string, int>();
            SaveAdsWatchCountDict();
        }
        else
        {
            TimeSpan timeGap = currentTime - lastTime;
            if (timeGap.TotalHours > 23)
            {
                adsWatchCountDict = new Dictionary<string, int>();
                SaveAdsWatchCountDict();
            }
            else
            {
                adsWatchCountDict = Utility.LoadDataFromJSON<Dictionary<string, int>>(COUNT_DICT_FILE_NAME);
            }
        }
    }

    private void SaveAdsWatchCountDict()
    {
        Utility.saveValue<long>(SAVE_TIME_FILE_NAME, DateTime.Now.Ticks);
        Utility.SaveDataToJSON(COUNT_DICT_FILE_NAME, adsWatchCountDict);
    }

    private void IncreaseWatchCount(string orderName)
    {
        if (adsWatchCountDict.ContainsKey(orderName))
        {
            adsWatchCountDict[orderName]++;
        }
        else
        {
            adsWatchCountDict[orderName] = 1;
        }
        SaveAdsWatchCountDict();
    }
    public int GetAdsWatchCount(string orderName)
    {
        LoadAdsWatchCountDict();
        if (adsWatchCountDict.ContainsKey(orderName)) return adsWatchCountDict[orderName];
        else return 0;
    }

    public void ResetAdsWatchCount(string orderName)
    {
        if (adsWatchCountDict.ContainsKey(orderName))
        {
            adsWatchCountDict[orderName] = 0;
            SaveAdsWatchCountDict();
        }
    }

    public bool IsReady(string zoneId)
    {
        for (int i = 0; i < priority.Length; i++)
        {
            string platformName = priority[i];
            Debug.Log("ads platform check = " + platformName);
            if (loadedAdsDict.ContainsKey(platformName))
            {
                IAdsPlatform adsPlatform = loadedAdsDict[platformName];
                if (zoneId != null && zoneIdDictByAdsPlatform.ContainsKey(platformName)
                    && zoneIdDictByAdsPlatform[platformName].ContainsKey(zoneId))
                {
                    currentZoneId = zoneId;
                    string zoneIdOfPlatform = zoneIdDictByAdsPlatform[platformName][zoneId];
                    if (adsPlatform.IsReady(zoneIdOfPlatform))
                    {
                        readyAdsPlatform = adsPlatform;
                        Debug.Log(string.Format("ready platform {0}", adsPlatform.Name));
                        return true;
                    }
                    else
                    {
                        Debug.Log(string.Format("not ready platform {0}", adsPlatform));
                    }
                }
                else
                { 
                    if (adsPlatform.IsReady())
                    {
                        readyAdsPlatform = adsPlatform;
                        Debug.Log(string.Format("ready platform {0}", adsPlatform.Name));
                        return true;
                    }
                    else
                    {
                        Debug.Log(string.Format("not ready platform {0}", adsPlatform));
                    }
                }
            }
            else
            {
                Debug.LogWarning("not exist platform name : " + platformName);
            }
        }
        readyAdsPlatform = null;
        return false;
    }

    public void LoadAd(string zoneId)
    {
        Debug.Log("AdsManager.LoadAd :" + zoneId);
        for (int i = 0; i < priority.Length; i++)
        {
            string platformName = priority[i];
            Debug.Log("ads platform check = " + platformName);
            if (adsPlatformDict.ContainsKey(platformName))
            {
                IAdsPlatform adsPlatform = adsPlatformDict[platformName];
                currentZoneId = zoneId;
                var zoneIdOfPlatform = zoneIdDictByAdsPlatform[platformName][zoneId];
                adsPlatform.Load(zoneIdOfPlatform);
            }
            else
            {
                Debug.LogWarning("not exist platform name : " + platformName);
            }
        }
    }

    [System.Diagnostics.Conditional("USE_AD")]
    public void ShowAds()
    {
        if (readyAdsPlatform != null)
        {
            readyAdsPlatform.Show();
        }
    }

    [System.Diagnostics.Conditional("USE_AD")]
    public void ShowAds(string zoneId)
    {
        if (readyAdsPlatform != null)
        {
            string platformName = readyAdsPlatform.Name;
            if (zoneIdDictByAdsPlatform.ContainsKey(platformName))
            {
                var zoneIdDict = zoneIdDictByAdsPlatform[platformName];

                if (zoneIdDict.ContainsKey(zoneId))
                {
                    currentZoneId = zoneId;
                    var zoneIdOfPlatform = zoneIdDict[zoneId];
                    readyAdsPlatform.Show(zoneIdOfPlatform);
                }
                else
                {
                    currentZoneId = zoneId;
                    readyAdsPlatform.Show(zoneId);
                }
            }
            else
            {
                currentZoneId = zoneId;
                readyAdsPlatform.Show(zoneId);
            }
        }
        else
        {
            Debug.LogWarning("AdPlatformNotReady");
        }
    }
    
    [System.Diagnostics.Conditional("USE_AD")]
    public void AdsPlatformInitialized(IAdsPlatform platform)
    {
        adsPlatformDict[platform.Name] = platform;
    }

    [System.Diagnostics.Conditional("USE_AD")]
    public void AdsLoadComplete(IAdsPlatform platform)
    {
        if (platform == null)
            return;

        loadedAdsDict[platform.Name] = platform;

        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("state", EAdsReadyState.Ready);
            dictionary.Add("zoneId", currentZoneId);

            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, dictionary);
        }
    }

    [System.Diagnostics.Conditional("USE_AD")]
    public void AdsLoadFail(IAdsPlatform platform)
    {
        if (loadedAdsDict.ContainsKey(platform.Name))
        {
            loadedAdsDict.Remove(platform.Name);
        }
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("state", EAdsReadyState.NotReady);
        dictionary.Add("zoneId", currentZoneId);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, dictionary);
    }

    [System.Diagnostics.Conditional("USE_AD")]
    public void AdsCallbackhandler(EAdsResult result)
    {
        switch (result)
        {
            case EAdsResult.Finished:
                Debug.Log("AdsManager :: Ad Finished. Rewarding player...");
                if (currentZoneId != null)
                    IncreaseWatchCount(currentZoneId);
                break;

            case EAdsResult.Skipped:
                // Don't reward the player
                Debug.Log("AdsManager :: Ad skipped. Son, I am dissapointed in you");
                break;

            case EAdsResult.Failed:
                Debug.Log("AdsManager :: I swear this has never happened to me before");
                break;
        }

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("result", result);
        dictionary.Add("zoneId", currentZoneId);
        dictionary.Add("watchCountDict", adsWatchCountDict);

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_WatchFinished, dictionary);
    }
}

/*
 * Adapts AdColony interstitials to IAdsPlatform, keyed by zone id. Awake calls Initialize, which
 * reads this platform's zone ids from the manager, configures the SDK, subscribes to its request,
 * expiry and close events and requests every zone. Ads that arrive are kept in loadedAdsDic, and
 * readiness means only that a zone has an entry there. Expiry and close remove the entry and
 * request a new ad for that zone. A close reports Finished to the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdsAdcolony : MonoBehaviour, IAdsPlatform
{
    private AdsManager manager;

    private Dictionary<string, AdColony.InterstitialAd> loadedAdsDic = new Dictionary<string, AdColony.InterstitialAd>();

    public string Name
    {
        get { return "adcolony"; }
    }

    public AdsManager AdsManager
    {
        set { manager = value; }
    }

    void Awake()
    {
        AdsManager = this.GetComponent<AdsManager>();
        Initialize();
    }

    public bool IsReady()
    {
        Debug.LogWarning("Adcolony not support this method [IsReady()]. you must use zoneId!!");
        return false;
    }

    public bool IsReady(string zoneId)
    {
        // Only the key is checked, so a zone stored with a null ad counts as ready, and PlayAVideo
        // then shows nothing.
        if (loadedAdsDic.ContainsKey(zoneId))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Show()
    {
        Debug.LogWarning("Adcolony not support this method [Show()]. you must use zoneId!!");
    }

    public void Show(string zoneId)
    {
        PlayAVideo(zoneId);
    }

    public void Load(string zoneId)
    {
        RequestAd(zoneId);
    }

    /// <summary>
    /// Returns null when the manager has no "adcolony" entry, and Initialize then requests no
    /// zones.
    /// </summary>
    string[] GetZoneIds()
    {
        if (manager.zoneIdDictByAdsPlatform.ContainsKey(this.Name) == false)
        {
            Debug.LogWarning("adcolony zoneid not exist!!");
            return null;
        }
        Dictionary<string, string> zoneIdDict = manager.zoneIdDictByAdsPlatform[this.Name];
        // The dictionary's keys are dropped: {"Life":"z1","Spin":"z2"} yields ["z1","z2"] in the
        // dictionary's enumeration order.
        string[] zoneIds = new string[zoneIdDict.Count];

        int i = 0;
        foreach (string zoneId in zoneIdDict.Values)
        {
            zoneIds[i] = zoneId;
            i++;
        }
        return zoneIds;
    }

    public void Initialize()
    {
        string storeName = string.Empty;
        string appId = string.Empty;

        if (Utility.IsAmazonDevice)
        {
            storeName = "google";
            appId = "YOUR_ADCOLONY_APP_ID_A";
        }
        else
        {
            storeName = "amazon";
            appId = "YOUR_ADCOLONY_APP_ID_B";
        }

        string customData = string.Format("version:{0},store:{1}", Config.CLIENT_VERSION, storeName);
        string[] zoneIds = GetZoneIds();

        AdColony.AppOptions appOptions = new AdColony.AppOptions();
        appOptions.OriginStore = storeName;
        appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationAll;

        // The SDK is configured before the event handlers are attached and before any zone is
        // requested.
        AdColony.Ads.Configure(appId, appOptions, zoneIds);

        // A second ad for the same zone replaces the first, so the table holds at most one ad per
        // zone.
        AdColony.Ads.OnRequestInterstitial += (AdColony.InterstitialAd ad) =>
        {
            // Ad passed in is available. This means the ad is now loaded and ready to be shown
            // at any time, and you may want to trigger a state change in your app.
            if (ad != null)
            {
                if (loadedAdsDic.ContainsKey(ad.ZoneId) == false)
                {
                    loadedAdsDic.Add(ad.ZoneId, ad);
                }
                else
                {
                    loadedAdsDic[ad.ZoneId] = ad;
                }
            }
        };

        // Removing the expiring ad makes IsReady false for that zone until the new request
        // arrives.
        AdColony.Ads.OnExpiring += (AdColony.InterstitialAd ad) =>
        {
            // Request a new ad if ad is expiring
            if (ad != null)
            {
                if (loadedAdsDic.ContainsKey(ad.ZoneId))
                {
                    loadedAdsDic.Remove(ad.ZoneId);
                }
            }
            AdColony.Ads.RequestInterstitialAd(ad.ZoneId);
        };

        // Each close is reported as Finished. The zone must load again before it can be shown
        // again.
        AdColony.Ads.OnClosed += (AdColony.InterstitialAd ad) =>
        {
            Debug.Log("On Video Finished");
            if (ad != null)
            {
                if (loadedAdsDic.ContainsKey(ad.ZoneId))
                {
                    loadedAdsDic.Remove(ad.ZoneId);
                }
            }
            AdColony.Ads.RequestInterstitialAd(ad.ZoneId);

            Debug.Log("On Video Finished - Finished");
            manager.AdsCallbackhandler(EAdsResult.Finished);
        };

        // The null check covers the case where GetZoneIds found no "adcolony" entry.
        for (int i = 0; zoneIds != null && i < zoneIds.Length; i++)
        {
            RequestAd(zoneIds[i]);
        }

        // This is reported right after the requests are issued, before any ad arrives, so the
        // manager treats the platform as loaded while IsReady(zoneId) may still be false.
        manager.AdsLoadComplete(this);
    }

    void RequestAd(string zoneId)
    {
        AdColony.Ads.RequestInterstitialAd(zoneId);
    }

    public void PlayAVideo(string zoneID)
    {
        // For a zone that has no loaded ad, this only logs; the manager gets no result callback.
        if (loadedAdsDic.ContainsKey(zoneID))
        {
            AdColony.InterstitialAd ad = loadedAdsDic[zoneID];

            if (ad != null)
            {
                Debug.Log("Play AdColony Video");
                AdColony.Ads.ShowAd(ad);
            }
        }
        else
        {
            Debug.Log("Video Not Available");
        }
    }

    /// <summary>
    /// When the ad was shown this reports Finished, which raises the watch count; otherwise it
    /// reports Failed, which changes no count.
    /// </summary>
    void OnVideoFinished(bool ad_was_shown)
    {
        Debug.Log("On Video Finished");
        // Called when a video finishes playing. 'ad_was_shown' tells whether the ad was played to completion.
        if (ad_was_shown)
        {
            // Reward the user the appropriate amount of virtual currency
            Debug.Log("On Video Finished - Finished");
            manager.AdsCallbackhandler(EAdsResult.Finished);
        }
        else
        {
            // No reward
            Debug.Log("On Video Finished - Failed");
            manager.AdsCallbackhandler(EAdsResult.Failed);
        }
    }
}

/*
 * Adapts AdMob's single rewarded video object to IAdsPlatform for the AdsManager on the same
 * GameObject. Awake initializes the SDK, wires the video events once, starts loading a default
 * unit and registers with the manager. Load results go to the manager as AdsLoadComplete or
 * AdsLoadFail. A reward reports Finished, and closing always reports Skipped, whether or not a
 * reward came first. Only one ad is held at a time, so readiness is tied to the unit id most
 * recently requested.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsAdMob : MonoBehaviour, IAdsPlatform
{
    private AdsManager manager;

    private RewardBasedVideoAd rewardBasedVideoAd = RewardBasedVideoAd.Instance;
    private bool isLoaded;

    string appId = "YOUR_ADMOB_APP_ID";
    string lastLoadedPlacementId = string.Empty;

    public string Name
    {
        get { return "admob"; }
    }

    public AdsManager AdsManager
    {
        set { manager = value; }
    }

    void Awake()
    {
        // AdsManager adds this component to its own GameObject, so GetComponent finds it.
        AdsManager = this.GetComponent<AdsManager>();

        MobileAds.Initialize(appId);

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        rewardBasedVideoAd.OnAdLoaded += this.HandleOnAdLoaded;
        rewardBasedVideoAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        rewardBasedVideoAd.OnAdOpening += this.HandleOnAdOpening;
        rewardBasedVideoAd.OnAdStarted += this.HandleOnAdStarted;
        rewardBasedVideoAd.OnAdRewarded += this.HandleOnAdRewarded;
        rewardBasedVideoAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        rewardBasedVideoAd.OnAdClosed += this.HandleOnAdClosed;

        string placementId = "YOUR_ADMOB_DEFAULT_REWARDED_UNIT_ID";
        LoadVideoAd(placementId);

        // This puts the platform in the manager's platform table, which LoadAd uses. It only
        // reaches the loaded table, which IsReady checks, once HandleOnAdLoaded fires.
        manager.AdsPlatformInitialized(this);
    }

    void LoadVideoAd(string placementId)
    {
        AdRequest request = new AdRequest.Builder().Build();
        // Recorded before the request so IsReady(placementId) can tell which unit the single video
        // object holds.
        lastLoadedPlacementId = placementId;
        rewardBasedVideoAd.LoadAd(request, placementId);
    }

    public bool IsReady()
    {
        Debug.LogWarning("AdMob not support this method [IsReady()]. you must use zoneId!!");
        return false;
    }

    public bool IsReady(string placementId)
    {
        Debug.Log("AdsAbmob Ad IsReady()");
        // If unit A was loaded and then B was requested, IsReady("A") returns false, because the
        // loaded video belongs to B.
        if (rewardBasedVideoAd != null && placementId.Equals(lastLoadedPlacementId))
        {
            Debug.Log("AdsAbmob Ad IsReady return " + rewardBasedVideoAd.IsLoaded());
            return rewardBasedVideoAd.IsLoaded();
        }
        else
            return false;
    }

    public void Show()
    {
        Debug.Log("AdsAbmob Show() ");
        rewardBasedVideoAd.Show();
    }

    /// <summary>
    /// The argument is not used: this shows whatever video is currently loaded.
    /// </summary>
    public void Show(string placement)
    {
        rewardBasedVideoAd.Show();
    }

    public void Load(string placementId)
    {
        LoadVideoAd(placementId);
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("RewardVideo ad loaded.");
        isLoaded = true;
        // Adds this platform to the manager's loaded table and posts a Ready notification carrying
        // the manager's current zone.
        manager.AdsLoadComplete(this);
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("RewardVideo Failed to load: " + args.Message);
        isLoaded = false;
        manager.AdsLoadFail(this);
    }

    public void HandleOnAdOpening(object sender, System.EventArgs args)
    {
        Debug.Log("RewardVideo ad opening.");
    }

    public void HandleOnAdStarted(object sender, System.EventArgs args)
    {
        Debug.Log("RewardVideo ad started playing.");
    }

    public void HandleOnAdRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
        // Finished makes the manager increase the watch count for its current zone.
        manager.AdsCallbackhandler(EAdsResult.Finished);
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        Debug.Log("RewardVideo ad LeavingApplication.");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("RewardVideo ad did closed.");
        // Skipped doesn't change the count, but the manager still posts a watch-finished
        // notification.
        manager.AdsCallbackhandler(EAdsResult.Skipped);
    }
}

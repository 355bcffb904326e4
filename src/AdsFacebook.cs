/*
 * Adapts one Facebook Audience Network interstitial, for a fixed placement, to IAdsPlatform, and
 * ignores any zone or placement arguments. Awake builds and loads the ad. A successful load
 * reports AdsLoadComplete, and a failure clears the ad and reports AdsLoadFail. The next IsReady
 * call then builds a fresh ad. Closing an ad reports Finished and starts loading the next one on
 * the same object.
 */
using UnityEngine;
using AudienceNetwork;

public class AdsFacebook : MonoBehaviour, IAdsPlatform
{
    const string placementId = "YOUR_FACEBOOK_PLACEMENT_ID";

    private AdsManager manager;

    private InterstitialAd interstitialAd;
    private bool isLoaded;

    public string Name
    {
        get { return "facebook"; }
    }

    public AdsManager AdsManager
    {
        set { manager = value; }
    }

    void Awake()
    {
        AdsManager = this.GetComponent<AdsManager>();
        LoadInterstitalAd();
    }


    private void LoadInterstitalAd()
    {
        // Each call builds a new ad object, and its handlers below replace any previous object's.
        this.interstitialAd = new InterstitialAd(placementId);

        // Register OnLoad handler
        this.interstitialAd.Register(this.gameObject);

        this.interstitialAd.InterstitialAdDidLoad = ((() => {
            Debug.Log("Interstitial ad loaded.");
            this.isLoaded = true;
            manager.AdsLoadComplete(this);
        }));

        this.interstitialAd.InterstitialAdDidFailWithError = ((string error) =>
        {
            Debug.Log("Interstitial ad failed to load with error: " + error);
            this.isLoaded = false;
            // Clearing the ad is what makes IsReady rebuild it later.
            this.interstitialAd = null;
            manager.AdsLoadFail(this);
        });

        this.interstitialAd.InterstitialAdWillLogImpression = (() =>
        {
            Debug.Log("Interstitial ad logged impression.");
        });

        this.interstitialAd.InterstitialAdDidClick = (() =>
        {
            Debug.Log("Interstitial ad clicked.");
        });

        this.interstitialAd.InterstitialAdWillClose = (() =>
        {
            Debug.Log("Interstitial ad will close.");
        });

        this.interstitialAd.InterstitialAdDidClose = (() =>
        {
            Debug.Log("Interstitial ad did close.");
            // An interstitial has no end-of-view event; its close, clicked or not, is the completed view.
            manager.AdsCallbackhandler(EAdsResult.Finished);
            // The next ad is loaded on the same object, so Show works again once it arrives.
            this.interstitialAd.LoadAd();
        });

        this.interstitialAd.LoadAd();
    }

    public bool IsReady()
    {
        // A null ad means the last load failed. This call starts a rebuild as a side effect and
        // returns false until InterstitialAdDidLoad fires.
        if (this.interstitialAd != null)
        {
            return this.isLoaded;
        }
        else
        {
            LoadInterstitalAd();
            return false;
        }
    }

    public bool IsReady(string placementId)
    {
        // The placement id is ignored; readiness is the same for every placement.
        return IsReady();
    }

    public void Show()
    {
        // Does nothing if the ad was cleared after a load failure.
        if (this.interstitialAd == null)
        {
            return;
        }
        this.interstitialAd.Show();
    }

    public void Show(string placement)
    {
        Show();
    }

    public void Load(string zoneId)
    {
        // The zone id is ignored; this reloads the single interstitial.
        this.interstitialAd.LoadAd();
    }
}

// Stand-in for the AdColony plugin (AdColony.Ads and its option and ad types): ads load at once and showing one finishes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public class AppOptions
    {
        public string OriginStore { get; set; }

        public AdOrientationType AdOrientation { get; set; }
    }

    public class AdOptions
    {
    }

    public class InterstitialAd
    {
        internal InterstitialAd(string zoneId)
        {
            ZoneId = zoneId;
        }

        public string ZoneId { get; private set; }
    }

    /// <summary>
    /// RequestInterstitialAd loads at once (OnRequestInterstitial); ShowAd plays it through and
    /// reports OnClosed. Ads do not expire.
    /// </summary>
    public class Ads
    {
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<InterstitialAd> OnClosed;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            Debug.Log("[AdColony] Configure " + appId + " zones: " + (zoneIds == null ? string.Empty : string.Join(",", zoneIds)));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions = null)
        {
            Debug.Log("[AdColony] RequestInterstitialAd " + zoneId);
            if (OnRequestInterstitial != null)
            {
                OnRequestInterstitial(new InterstitialAd(zoneId));
            }
        }

        public static void ShowAd(InterstitialAd ad)
        {
            Debug.Log("[AdColony] ShowAd " + (ad == null ? "null" : ad.ZoneId));
            if (ad != null && OnClosed != null)
            {
                OnClosed(ad);
            }
        }
    }
}

// Stand-in for AudienceNetwork.InterstitialAd (Facebook Audience Network): loads at once; showing it logs an impression and closes.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public sealed class InterstitialAd : IDisposable
    {
        private readonly string placementId;
        private bool loaded;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression { get; set; }
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClick { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdWillClose { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClose { get; set; }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            Debug.Log("[AudienceNetwork] LoadAd " + placementId);
            // Loads at once and never fails, so InterstitialAdDidFailWithError is never called;
            // the SDK loads over the network and calls back later.
            loaded = true;
            if (InterstitialAdDidLoad != null)
            {
                InterstitialAdDidLoad();
            }
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            Debug.Log("[AudienceNetwork] Show " + placementId);
            loaded = false;
            if (InterstitialAdWillLogImpression != null) InterstitialAdWillLogImpression();
            if (InterstitialAdWillClose != null) InterstitialAdWillClose();
            if (InterstitialAdDidClose != null) InterstitialAdDidClose();
            return true;
        }

        public void Dispose()
        {
        }
    }
}

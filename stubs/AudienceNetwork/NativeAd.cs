// Stand-in for AudienceNetwork.NativeAd (Facebook Audience Network): an ad with no images.
using System;

namespace AudienceNetwork
{
    public sealed class NativeAd : IDisposable
    {
        public NativeAd(string placementId)
        {
        }

        public string IconImageURL
        {
            get { return string.Empty; }
        }

        public string CoverImageURL
        {
            get { return string.Empty; }
        }

        public void Dispose()
        {
        }
    }
}

// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): InterstitialAd and AdRequest.
// No network: LoadAd makes the ad loaded at once; Show raises OnAdOpening then OnAdClosed
// (counted in InterstitialAd.ShowCount).
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        // Test hook: number of interstitials shown.
        public static int ShowCount;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (!destroyed) loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        // An interstitial is shown once; it must be loaded again before the next Show.
        public void Show()
        {
            if (!loaded)
            {
                UnityEngine.Debug.Log("InterstitialAd: Show called before the ad was loaded (" + adUnitId + ")");
                return;
            }
            loaded = false;
            ShowCount++;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        internal static void Reset() { ShowCount = 0; }
    }
}

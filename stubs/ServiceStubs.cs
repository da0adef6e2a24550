// Reset hook for the service and SDK stand-ins in stubs/: puts every stateful static back to its
// start value. The test driver calls it between tests.
namespace UnityEngine
{
    public static class ServiceStubs
    {
        public static void ResetAll()
        {
            UnityEngine.Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.InterstitialAd.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            UnityEngine.Social.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Facebook.Unity.FB.Reset();
            Area730.Notifications.AndroidNotifications.Reset();
            UnityEngine.Analytics.Analytics.Reset();
            GoogleAnalyticsV4.Reset();
            SmartLocalization.LanguageManager.Reset();
        }
    }
}

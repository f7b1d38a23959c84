// Stand-in for the Heyzap ads SDK, an ad service: nothing is shown, each call prints what it would
// show. Interstitials are available once the SDK is started; a rewarded video is available after
// Fetch and used up by Show.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        public static void Start(string publisherId, int options)
        {
            started = true;
            Debug.Log("Ads: started for publisher " + publisherId);
        }

        public static void ShowMediationTestSuite() { Debug.Log("Ads: mediation test suite shown"); }
    }

    public static class HZInterstitialAd
    {
        public static bool IsAvailable() => HeyzapAds.started;
        public static void Show() { Debug.Log("Ads: interstitial shown"); }
    }

    public static class HZIncentivizedAd
    {
        static bool fetched;

        public static void Fetch() { fetched = HeyzapAds.started; }
        public static bool IsAvailable() => fetched;

        public static void Show()
        {
            if (!fetched) return;
            fetched = false;
            Debug.Log("Ads: rewarded video shown");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) { Debug.Log("Ads: banner shown at the " + options.Position); }
        public static void Hide() { Debug.Log("Ads: banner hidden"); }
    }
}

/*
 * Static ad gate over the Heyzap SDK. Initialize must run before the other calls: it zeroes the
 * skip counters, reads the saved no-ads flag and starts the SDK with a first rewarded-video fetch.
 * The check methods refuse a set number of calls, counted in shared static counters, before they
 * ask the SDK, and showing an ad resets those counters.
 */
using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour
{
	static int noVideoAd, noInterstitialAd;
	static bool canShowAds;
	static int currentVideoID, currentInterstitialID;

	//methods
	public static void Initialize()
	{
		noVideoAd = 0;
		noInterstitialAd = 0;

		canShowAds = !SaveManager.NoAdsPurchased;

		string id = "YOUR_HEYZAP_PUBLISHER_ID";
		HeyzapAds.Start(id, 0);
		HZIncentivizedAd.Fetch();
	}

	public static void ShowMediationSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

	public static bool CanShowVideoAd()
	{
		// Refuses the first two calls after a reset and lets the third ask the SDK: counts 0 and 1
		// are bumped and refused, and at 2 the counter resets.
		if(noVideoAd < 2){
			noVideoAd++;
			return false;
		}	
		noVideoAd = 0;

		return HZIncentivizedAd.IsAvailable();
	}

	public static bool CanShowInterstitialAd(){
        // The counter still climbs while ads are off, so with ads on the fifth call after a show
        // is the first that can return true.
        if (!canShowAds || noInterstitialAd < 4){
            noInterstitialAd++;
            return false;
        }
		return HZInterstitialAd.IsAvailable();
	}

	public static bool ShowVideoAd(){
		if (!HZIncentivizedAd.IsAvailable()) return false;
		HZIncentivizedAd.Show();
		// Fetching right after showing queues the next video, and clearing both counters makes the
		// next interstitial wait its full count.
		HZIncentivizedAd.Fetch();
		noInterstitialAd = 0;
		noVideoAd = 0;
		AnalyticsManager.VideoAdPlayed ();
		return true;
	}

	public static void ShowInterstitialAd(){
		HZInterstitialAd.Show();
		noInterstitialAd = 0;
	}

	public static void ShowBannerAd(){
		HZBannerShowOptions showOptions = new HZBannerShowOptions();
		showOptions.Position = "bottom";
		HZBannerAd.ShowWithOptions(showOptions);
	}
	public static void HideAds(){
		canShowAds = false;
		HZBannerAd.Hide();
	}
}

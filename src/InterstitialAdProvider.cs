/*
 * Abstract interstitial ad component with a priority number, an availability check and a show
 * operation.
 */
using UnityEngine;

public abstract class InterstitialAdProvider : MonoBehaviour {

	public int priority;
	public abstract bool CanShowInterstitialAd();

	public abstract void ShowInterstitialAd();
}

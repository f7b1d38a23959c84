/*
 * Abstract banner ad component with a priority number and show and hide operations for subclasses.
 */
using UnityEngine;

public abstract class BannerAdProvider : MonoBehaviour 
{
	public int priority;
	public abstract void ShowBannerAd();

	public abstract void HideAd();
}

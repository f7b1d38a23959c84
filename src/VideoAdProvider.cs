using UnityEngine;

public abstract class VideoAdProvider : MonoBehaviour
{	

	/// <summary>
	/// Base for rewarded video sources; callers check CanShowVideoAd before ShowVideoAd.
	/// </summary>
	public int priority;
	public abstract bool CanShowVideoAd();

	public abstract void ShowVideoAd();
}

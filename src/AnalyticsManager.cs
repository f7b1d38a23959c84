/*
 * Forwards game events to Unity Analytics: a rewarded-video event carrying the saved coin count,
 * purchase transactions with store receipts, and the player's gender and birth year.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticsManager{
	public static void VideoAdPlayed()
	{
		string eventName = "videoAd";
		Analytics.CustomEvent(eventName, new Dictionary<string, object>{
			{"crystals", SaveManager.Coins}
		});
	}

	public static void InAppPurchaseUsed(string id, decimal price, string currency, string recepitDataIOS, string recepitDataAndroid)
	{
		Analytics.Transaction(id, price, currency, recepitDataIOS, recepitDataAndroid);
	}

	public static void SetUserData(Gender gender, int birthYear)
	{
		Analytics.SetUserGender(gender);
		Analytics.SetUserBirthYear(birthYear);
	}
}

// Replaces the Chartboost ads plug-in: calls are accepted and logged; no interstitial is shown.
using UnityEngine;

public static class Chartboost
{
	public static void init(string appId, string appSignature, string secondAppId, string secondAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost.init " + appId);
	}

	public static void showInterstitial(string location) { Debug.Log("Chartboost.showInterstitial " + location); }
}

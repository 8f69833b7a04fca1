// Replaces the Prime31 Flurry analytics plug-in (FlurryAndroid): calls are accepted and logged.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	/// <summary>
	/// Starts no Flurry session, unlike the plug-in; all three arguments are ignored.
	/// </summary>
	public static void onStartSession(string apiKey, bool initializeInAppPurchaseTracking, bool enableTestAds)
	{
		Debug.Log("FlurryAndroid.onStartSession");
	}

	public static void setUserID(string userId) { Debug.Log("FlurryAndroid.setUserID " + userId); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("FlurryAndroid.logEvent " + eventName + (parameters == null ? "" : " " + MiniJSON.jsonEncode(parameters)));
	}

	public static void onError(string errorId, string message, string errorClass)
	{
		Debug.Log("FlurryAndroid.onError " + errorId + ": " + message + " (" + errorClass + ")");
	}
}

// Replaces the Tapjoy ads plug-in (TapjoyPlugin, TapjoyViewType): calls are accepted and logged; no ad is ever available.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TapjoyViewType
{
	OFFERWALL,
}

public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action videoAdCompleted;
	public static event Action videoAdFailed;
	public static event Action<TapjoyViewType> viewClosed;

	/// <summary>
	/// Only logs; the Tapjoy plug-in connects and then raises connectCallSucceeded, which never
	/// fires here.
	/// </summary>
	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags)
	{
		Debug.Log("TapjoyPlugin.RequestTapjoyConnect " + appId);
	}

	public static void SetUserID(string userId) { Debug.Log("TapjoyPlugin.SetUserID " + userId); }

	public static void ActionComplete(string actionId) { Debug.Log("TapjoyPlugin.ActionComplete " + actionId); }

	/// <summary>
	/// Logs only, where the Tapjoy plug-in shows its offer wall; viewClosed never fires.
	/// </summary>
	public static void ShowOffers() { Debug.Log("TapjoyPlugin.ShowOffers"); }

	public static void ShowOffersWithCurrencyID(string currencyId, bool enableCurrencySelector)
	{
		Debug.Log("TapjoyPlugin.ShowOffersWithCurrencyID " + currencyId);
	}

	/// <summary>No ad network here: the request is logged and answered with getFullScreenAdFailed.</summary>
	public static void GetFullScreenAd()
	{
		Debug.Log("TapjoyPlugin.GetFullScreenAd: no ad available");
		if (getFullScreenAdFailed != null)
			getFullScreenAdFailed();
	}

	public static void GetFullScreenAdWithCurrencyID(string currencyId)
	{
		Debug.Log("TapjoyPlugin.GetFullScreenAdWithCurrencyID " + currencyId + ": no ad available");
		if (getFullScreenAdFailed != null)
			getFullScreenAdFailed();
	}

	public static void ShowFullScreenAd() { Debug.Log("TapjoyPlugin.ShowFullScreenAd"); }

	public static void HideDisplayAd() { Debug.Log("TapjoyPlugin.HideDisplayAd"); }

	public static void EnableDisplayAdAutoRefresh(bool enable) { Debug.Log("TapjoyPlugin.EnableDisplayAdAutoRefresh " + enable); }
}

// Replaces the Prime31 Google Play billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): a store that works and holds nothing paid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public string developerPayload;
	public string originalJson;
	public string signature;

	public override string ToString()
	{
		return string.Format("<GooglePurchase> orderId: {0}, productId: {1}, developerPayload: {2}", orderId, productId, developerPayload);
	}
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;

	public override string ToString() { return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price); }
}

/// <summary>
/// A working store where nothing is paid: init reports billing supported, a purchase ends unpaid (the buyer
/// does not pay), an inventory query (also a restore's) answers with the purchases owned and no store prices.
/// Only GoogleIABManager.TestCompletePurchase (for tests) makes a purchase, which can then be consumed.
/// </summary>
public static class GoogleIAB
{
	internal const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

	internal static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB.init: billing supported");
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void unbindService() { Debug.Log("GoogleIAB.unbindService"); }

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB.queryInventory " + string.Join(",", skus) + ": " + ownedPurchases.Count + " purchase(s) owned");
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(ownedPurchases), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Debug.Log("GoogleIAB.purchaseProduct " + sku + ": not paid");
		GoogleIABManager.RaisePurchaseFailed("User canceled.", BILLING_RESPONSE_RESULT_USER_CANCELED);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = ownedPurchases.Find(p => p.productId == sku);
		if (purchase == null) {
			Debug.Log("GoogleIAB.consumeProduct " + sku + ": not owned");
			GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
			return;
		}
		ownedPurchases.Remove(purchase);
		Debug.Log("GoogleIAB.consumeProduct " + sku);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}
}

/// <summary>The object the plug-in reports to; its static events carry the results.</summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static int testOrderCount;

	/// <summary>
	/// TESTS ONLY: stands for the store completing a paid purchase of productId. The purchase is
	/// owned (consumeProduct finds it) and purchaseSucceededEvent is raised with it. Its
	/// originalJson is the store's order JSON (orderId, productId, purchaseTime, purchaseState 0,
	/// developerPayload, purchaseToken) and its signature is "TEST". The game never calls this.
	/// </summary>
	public static GooglePurchase TestCompletePurchase(string productId, string developerPayload)
	{
		testOrderCount++;
		GooglePurchase purchase = new GooglePurchase();
		purchase.orderId = "TEST." + testOrderCount;
		purchase.productId = productId;
		purchase.developerPayload = developerPayload;
		Hashtable order = new Hashtable();
		order["orderId"] = purchase.orderId;
		order["productId"] = productId;
		order["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		order["purchaseState"] = 0;
		order["developerPayload"] = developerPayload;
		order["purchaseToken"] = "test-token-" + testOrderCount;
		purchase.originalJson = MiniJSON.jsonEncode(order);
		purchase.signature = "TEST";
		GoogleIAB.ownedPurchases.Add(purchase);
		Debug.Log("GoogleIABManager.TestCompletePurchase " + purchase);
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
		return purchase;
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

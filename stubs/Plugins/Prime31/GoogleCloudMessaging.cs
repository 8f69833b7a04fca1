// Replaces the Prime31 Google Cloud Messaging plug-in (GoogleCloudMessaging, GoogleCloudMessagingManager): push registration is accepted and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Calls are logged; no registration id and no notification ever arrives.</summary>
public static class GoogleCloudMessaging
{
	public static void register(string gcmSenderId) { Debug.Log("GoogleCloudMessaging.register " + gcmSenderId); }

	public static void cancelAll() { Debug.Log("GoogleCloudMessaging.cancelAll"); }

	public static void checkForNotifications() { Debug.Log("GoogleCloudMessaging.checkForNotifications"); }
}

public class GoogleCloudMessagingManager : MonoBehaviour
{
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> registrationFailedEvent;
	public static event Action<Dictionary<string, object>> notificationReceivedEvent;
}

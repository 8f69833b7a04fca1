// Replaces the Kontagent analytics plug-in (KontagentBinding): calls are accepted and logged.
using System.Collections.Generic;
using UnityEngine;

public static class KontagentBinding
{
	public static void startSession(string apiKey, bool testMode, string senderId, bool shouldSendApplicationAddedAutomatically,
		string customId, string apiKeyForTimezone, string apiKeyTimezoneOffset, string fbAppId, bool enableAcquisitionTracking)
	{
		Debug.Log("KontagentBinding.startSession test=" + testMode);
	}

	public static void stopSession() { Debug.Log("KontagentBinding.stopSession"); }

	public static void sendDeviceInformation(Dictionary<string, string> optionalParams) { Debug.Log("KontagentBinding.sendDeviceInformation"); }

	public static void revenueTracking(int value, Dictionary<string, string> optionalParams) { Debug.Log("KontagentBinding.revenueTracking " + value); }
}

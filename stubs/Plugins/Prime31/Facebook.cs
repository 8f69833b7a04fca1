// Replaces the Prime31 Facebook plug-in (Facebook, FacebookAndroid, FacebookManager, P31Error, HTTPVerb) for a user who is not signed in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return message; }
	}

	public enum HTTPVerb
	{
		GET,
	}

	public static class JsonExtensions
	{
		public static string toJson(IDictionary obj) { return MiniJSON.jsonEncode(obj); }
	}
}

public enum FacebookSessionLoginBehavior
{
	SSO_ONLY,
}

/// <summary>No Facebook session: there is no token, logins and dialogs fail through FacebookManager's events.</summary>
public static class FacebookAndroid
{
	public static string getAccessToken() { return string.Empty; }

	public static bool isSessionValid() { return false; }

	public static void logout() { Debug.Log("FacebookAndroid.logout (not signed in)"); }

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior)
	{
		Debug.Log("FacebookAndroid.setSessionLoginBehavior " + loginBehavior);
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("FacebookAndroid.loginWithReadPermissions " + string.Join(",", permissions) + ": not signed in");
		FacebookManager.RaiseLoginFailed(new Prime31.P31Error("Facebook login failed: not signed in"));
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Debug.Log("FacebookAndroid.showDialog " + dialogType + " " + string.Join(", ", options.Select(option => option.Key + "=" + option.Value)) + ": not signed in");
		FacebookManager.RaiseDialogFailed(new Prime31.P31Error("Facebook dialog failed: not signed in"));
	}
}

/// <summary>The object the plug-in reports to; its static events carry the results.</summary>
public class FacebookManager : MonoBehaviour
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<Prime31.P31Error> dialogFailedEvent;

	internal static void RaiseLoginFailed(Prime31.P31Error error)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(error);
	}

	internal static void RaiseDialogFailed(Prime31.P31Error error)
	{
		if (dialogFailedEvent != null)
			dialogFailedEvent(error);
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	/// <summary>Without a session the request is not sent; the handler gets the error and no result.</summary>
	public void graphRequest(string graphPath, Prime31.HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		Debug.Log("Facebook.graphRequest " + httpMethod + " " + graphPath + ": not signed in");
		if (completionHandler != null)
			completionHandler("Facebook request failed: not signed in", null);
	}
}

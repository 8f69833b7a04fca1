using System;
using UnityEngine;

/// <summary>
/// The game's logging front: every call goes to the Unity log (Debug.Log*), so it reaches the console
/// and Application.RegisterLogCallback listeners. Assert, Break and the error reports log as errors.
/// </summary>
public static class DebugUtils
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	/// <summary>Reports a failed assertion: the message (or the object, e.g. a response) as an error.</summary>
	public static void Assert(object message)
	{
		Debug.LogError("Assertion failed: " + message);
	}

	/// <summary>Marks a point where the editor would pause; here it logs the reason as an error.</summary>
	public static void Break(object message)
	{
		Debug.LogError("Break: " + message);
	}

	public static void Trace(object message)
	{
		Debug.Log(message + "\n" + Environment.StackTrace);
	}

	public static void BeginError(object message)
	{
		Debug.LogError(message);
	}

	public static void LogWarningEnhanced(object message)
	{
		Debug.LogWarning(message + "\n" + Environment.StackTrace);
	}

	public static void LogEventAndConsole(object message)
	{
		Debug.Log(message);
	}

	public static void LogTime(object message)
	{
		Debug.Log("[" + Time.realtimeSinceStartup.ToString("F3") + "] " + message);
	}

	/// <summary>Logs a server response that the caller could not handle: its code and message.</summary>
	public static void LogResponse(CommonResponse response)
	{
		Debug.LogError("Response " + response.Code + ": " + response.Message);
	}

	public static void SendExceptionReport(object message)
	{
		Debug.LogError(message + "\n" + Environment.StackTrace);
	}

}

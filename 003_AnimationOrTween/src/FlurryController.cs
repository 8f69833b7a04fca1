/*
 * Keeps one persistent instance that opens a FlurryAndroid session at Start. It also reports the
 * stored user_id whenever a login or logout message arrives. The static LogEvent and LogError
 * helpers work without an instance. LogEvent drops entries with empty keys or values, and LogError
 * forwards only errors and exceptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Skill.UI/FlurryController")]

public class FlurryController : MonoBehaviour
{
	static FlurryController instance = null;
	public void Awake()
	{
		// The first instance survives scene loads, and any later copy destroys its whole
		// GameObject.
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void OnEnable () 
	{ 
		Messenger.AddListener ("OnLogedOut", OnUserIDChanged); 
		Messenger.AddListener ("OnLogedIn", OnUserIDChanged); 
	} 

	public void OnDisable () 
	{ 
		Messenger.RemoveListener ("OnLogedOut", OnUserIDChanged); 
		Messenger.RemoveListener ("OnLogedIn", OnUserIDChanged); 
	}

	public void OnUserIDChanged()
	{		
		string userID = PlayerPrefsExt.GetString("user_id").ToString();		
		FlurryAndroid.setUserID(userID);
	}

	void Start()
	{
		FlurryAndroid.onStartSession(GameSettings.FlurryID, false, false);
	}
	public static void LogEvent(string eventName, Dictionary<string, string> values)
	{	
		// Collected into an array first, because removing from a dictionary while enumerating it
		// throws. The caller's dictionary is itself modified.
		var test = values.Where(item => string.IsNullOrEmpty(item.Value) || string.IsNullOrEmpty(item.Key) ).ToArray();
		foreach(var item in test)
		{
			values.Remove(item.Key);
		}
		
		FlurryAndroid.logEvent(eventName, values);
	}
	
	public static void LogError(string name, string message, LogType type)
	{		
		// Warnings, asserts and plain logs return here without being sent.
		if (type != LogType.Error && type != LogType.Exception)
			return;

		string logType = type.ToString();
		FlurryAndroid.onError(name, message, logType);
	}
	
	private static string PrepareException (string exception)
	{
		exception = exception.Replace ("[0x00000] in <filename unknown>:0", string.Empty);
		exception = exception.Replace ("\r", string.Empty);
		
		string[] lines = exception.Split ('\n');
		for (int i = 0; i < lines.Length; i++)
			lines[i] = lines[i].Trim ();
		
		lines = lines.Where (item => !string.IsNullOrEmpty (item)).ToArray ();
		
		exception = string.Join ("|", lines);
		
		return exception;
	}
}

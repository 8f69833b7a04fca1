// Replaces the GameAnalytics plug-in (GA, GA_Queue, GA_Submit, GA_ServerFieldTypes): events are accepted and logged.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public static readonly GA_API API = new GA_API();

	public class GA_API
	{
		public readonly GA_User User = new GA_User();

		public void Submit(string gameKey, string secretKey) { Debug.Log("GA.API.Submit"); }
	}

	public class GA_User
	{
		public void NewUser(string userId) { Debug.Log("GA.API.User.NewUser " + userId); }
	}
}

public static class GA_Submit
{
	public enum CategoryType
	{
		GA_Event,
	}
}

public static class GA_ServerFieldTypes
{
	public enum FieldType
	{
		EventID,
		Value,
	}

	public static readonly Dictionary<FieldType, string> FieldNames = new Dictionary<FieldType, string> {
		{ FieldType.EventID, "event_id" },
		{ FieldType.Value, "value" },
	};
}

public static class GA_Queue
{
	public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool stack)
	{
		Debug.Log("GA_Queue.AddItem " + type + " " + MiniJSON.jsonEncode(parameters));
	}
}

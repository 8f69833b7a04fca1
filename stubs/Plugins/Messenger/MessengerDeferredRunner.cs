// Part of the Messenger replacement: the hidden object whose Update sends the broadcasts deferred with Messenger.DefferedBroadcast.
using UnityEngine;

/// <summary>Created on the first deferred broadcast and kept across scene loads.</summary>
public class MessengerDeferredRunner : MonoBehaviour
{
	static MessengerDeferredRunner instance;

	public static void Ensure()
	{
		if (instance != null)
			return;
		GameObject runner = new GameObject("MessengerDeferredRunner");
		DontDestroyOnLoad(runner);
		instance = runner.AddComponent<MessengerDeferredRunner>();
	}

	void Update()
	{
		Messenger.FlushDeferred();
	}
}

/*
 * Persists across scene loads and has Messenger drop its registered messages when disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnDisable()
	{
		Messenger.RemoveAllRegisterdMessages();
	}
}

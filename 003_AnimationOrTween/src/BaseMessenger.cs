using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Events of one object (a unit, a hex trigger): listeners added on the object hear the messages the
/// object sends. Static messages also reach the filtered callbacks that an object registered for its
/// own messages (AddStaticFilteredCallback). Handlers take the sent values as they are, so a listener
/// for a base type hears messages sent with a derived type.
/// </summary>
public class BaseMessenger : MonoBehaviour
{
	readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
	readonly Dictionary<string, List<Delegate>> filteredCallbacks = new Dictionary<string, List<Delegate>>();

	static void Add(Dictionary<string, List<Delegate>> table, string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (!table.TryGetValue(eventName, out list)) {
			list = new List<Delegate>();
			table[eventName] = list;
		}
		list.Add(handler);
	}

	static void Remove(Dictionary<string, List<Delegate>> table, string eventName, Delegate handler)
	{
		List<Delegate> list;
		if (table.TryGetValue(eventName, out list))
			list.Remove(handler);
	}

	static void Invoke(Dictionary<string, List<Delegate>> table, string eventName, object[] args)
	{
		List<Delegate> list;
		if (!table.TryGetValue(eventName, out list))
			return;
		// A handler may add or remove listeners while the message is delivered. A handler that takes
		// fewer values than the message carries gets the first ones (OnDealDamage's sender).
		foreach (Delegate handler in list.ToArray()) {
			int count = handler.Method.GetParameters().Length;
			object[] handlerArgs = args;
			if (count < args.Length) {
				handlerArgs = new object[count];
				Array.Copy(args, handlerArgs, count);
			}
			handler.DynamicInvoke(handlerArgs);
		}
	}

	public void AddListener<T>(string eventName, Callback<T> handler) { Add(listeners, eventName, handler); }
	public void AddListener<T, U>(string eventName, Callback<T, U> handler) { Add(listeners, eventName, handler); }
	public void RemoveListener<T>(string eventName, Callback<T> handler) { Remove(listeners, eventName, handler); }
	public void RemoveListener<T, U>(string eventName, Callback<T, U> handler) { Remove(listeners, eventName, handler); }

	public void RegisterForEvent<T>(string eventName, Callback<T> handler) { AddListener(eventName, handler); }
	public void UnregisterForEvent<T>(string eventName, Callback<T> handler) { RemoveListener(eventName, handler); }

	/// <summary>Attaches the handler once: attaching the same handler again keeps a single entry.</summary>
	public void AttachToEventAlways<T>(string eventName, Callback<T> handler)
	{
		Remove(listeners, eventName, handler);
		Add(listeners, eventName, handler);
	}

	/// <summary>Detaches one attachment of the handler.</summary>
	public void RevokeOnceFromTargetsEventAndCallback<T>(string eventName, Callback<T> handler)
	{
		Remove(listeners, eventName, handler);
	}

	public void AddStaticFilteredCallback<T>(string eventName, Callback<T> handler) { Add(filteredCallbacks, eventName, handler); }
	public void AddStaticFilteredCallback<T, U, V>(string eventName, Callback<T, U, V> handler) { Add(filteredCallbacks, eventName, handler); }
	public void RemoveStaticFilteredCallback<T>(string eventName, Callback<T> handler) { Remove(filteredCallbacks, eventName, handler); }
	public void RemoveStaticFilteredCallback<T, U, V>(string eventName, Callback<T, U, V> handler) { Remove(filteredCallbacks, eventName, handler); }

	public void Broadcast<T>(string eventName, T arg1) { Invoke(listeners, eventName, new object[] { arg1 }); }

	public void SendMessage<T, U>(string eventName, T arg1, U arg2) { Invoke(listeners, eventName, new object[] { arg1, arg2 }); }

	public void SendStaticMessage<T>(string eventName, T arg1) { SendStatic(eventName, new object[] { arg1 }); }
	public void SendStaticMessage<T, U>(string eventName, T arg1, U arg2) { SendStatic(eventName, new object[] { arg1, arg2 }); }
	public void SendStaticMessage<T, U, V>(string eventName, T arg1, U arg2, V arg3) { SendStatic(eventName, new object[] { arg1, arg2, arg3 }); }

	void SendStatic(string eventName, object[] args)
	{
		Invoke(listeners, eventName, args);
		Invoke(filteredCallbacks, eventName, args);
	}
}

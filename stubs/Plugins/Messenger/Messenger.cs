// Replaces the Messenger plug-in: string-keyed events with 0-3 typed arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Listeners are kept per event name as one multicast delegate of the matching Action type. The game's
/// Callback delegates live in the game's assembly, so handlers arrive either as method groups (bound
/// to the Action overloads) or as Callback instances (the Delegate overloads), which are rebound to
/// the same Action type; adding and removing the same method therefore match whichever form was used.
/// </summary>
static public class Messenger
{
	static public Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static readonly List<string> deferredEvents = new List<string>();

	#region AddListener
	static public void AddListener(string eventType, Action handler) { Add(eventType, handler); }
	static public void AddListener(string eventType, Delegate handler) { Add(eventType, Rebind(handler, null)); }
	static public void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
	static public void AddListener<T>(string eventType, Delegate handler) { Add(eventType, Rebind(handler, typeof(Action<T>))); }
	static public void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
	static public void AddListener<T, U>(string eventType, Delegate handler) { Add(eventType, Rebind(handler, typeof(Action<T, U>))); }
	static public void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }
	static public void AddListener<T, U, V>(string eventType, Delegate handler) { Add(eventType, Rebind(handler, typeof(Action<T, U, V>))); }
	#endregion

	#region RemoveListener
	static public void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
	static public void RemoveListener(string eventType, Delegate handler) { Remove(eventType, Rebind(handler, null)); }
	static public void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
	static public void RemoveListener<T>(string eventType, Delegate handler) { Remove(eventType, Rebind(handler, typeof(Action<T>))); }
	static public void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }
	static public void RemoveListener<T, U>(string eventType, Delegate handler) { Remove(eventType, Rebind(handler, typeof(Action<T, U>))); }
	static public void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler) { Remove(eventType, handler); }
	static public void RemoveListener<T, U, V>(string eventType, Delegate handler) { Remove(eventType, Rebind(handler, typeof(Action<T, U, V>))); }

	/// <summary>Forgets every listener (MessengerHelper calls it when it is disabled).</summary>
	static public void RemoveAllRegisterdMessages()
	{
		eventTable.Clear();
		deferredEvents.Clear();
	}
	#endregion

	#region Broadcast
	static public void Broadcast(string eventType)
	{
		foreach (Delegate listener in Listeners(eventType)) {
			Action callback = listener as Action;
			if (callback == null)
				throw SignatureMismatch(eventType, listener, typeof(Action));
			callback();
		}
	}

	static public void Broadcast<T>(string eventType, T arg1)
	{
		foreach (Delegate listener in Listeners(eventType)) {
			Action<T> callback = listener as Action<T>;
			if (callback == null)
				throw SignatureMismatch(eventType, listener, typeof(Action<T>));
			callback(arg1);
		}
	}

	static public void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		foreach (Delegate listener in Listeners(eventType)) {
			Action<T, U> callback = listener as Action<T, U>;
			if (callback == null)
				throw SignatureMismatch(eventType, listener, typeof(Action<T, U>));
			callback(arg1, arg2);
		}
	}

	static public void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		foreach (Delegate listener in Listeners(eventType)) {
			Action<T, U, V> callback = listener as Action<T, U, V>;
			if (callback == null)
				throw SignatureMismatch(eventType, listener, typeof(Action<T, U, V>));
			callback(arg1, arg2, arg3);
		}
	}

	/// <summary>
	/// Broadcasts the event later, from MessengerDeferredRunner's Update, after the code that asked
	/// for it (and any listener changes it makes) has finished.
	/// </summary>
	static public void DefferedBroadcast(string eventType)
	{
		deferredEvents.Add(eventType);
		MessengerDeferredRunner.Ensure();
	}

	/// <summary>Called each frame by MessengerDeferredRunner: sends the events deferred so far.</summary>
	static public void FlushDeferred()
	{
		if (deferredEvents.Count == 0)
			return;
		string[] events = deferredEvents.ToArray();
		deferredEvents.Clear();
		foreach (string eventType in events)
			Broadcast(eventType);
	}
	#endregion

	#region Table
	/// <summary>All listeners of one event take the same arguments.</summary>
	static void Add(string eventType, Delegate handler)
	{
		Delegate current;
		eventTable.TryGetValue(eventType, out current);
		if (current != null && current.GetType() != handler.GetType())
			throw new InvalidOperationException(string.Format("Messenger: adding a {0} listener to \"{1}\", whose listeners are {2}",
				handler.GetType(), eventType, current.GetType()));
		eventTable[eventType] = Delegate.Combine(current, handler);
	}

	/// <summary>Removing a listener that is not registered does nothing; the event's entry goes when its last listener does.</summary>
	static void Remove(string eventType, Delegate handler)
	{
		Delegate current;
		if (!eventTable.TryGetValue(eventType, out current))
			return;
		if (current.GetType() != handler.GetType())
			return;
		Delegate rest = Delegate.Remove(current, handler);
		if (rest == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = rest;
	}

	static Delegate[] Listeners(string eventType)
	{
		Delegate current;
		if (!eventTable.TryGetValue(eventType, out current) || current == null)
			return new Delegate[0];
		return current.GetInvocationList();
	}

	/// <summary>
	/// Rebinds a handler of another delegate type (the game's Callback delegates) to the Action type
	/// given, or to the Action type of its own parameters.
	/// </summary>
	static Delegate Rebind(Delegate handler, Type actionType)
	{
		if (handler == null)
			throw new ArgumentNullException("handler");
		if (actionType == null)
			actionType = Expression.GetActionType(handler.Method.GetParameters().Select(p => p.ParameterType).ToArray());
		if (handler.GetType() == actionType)
			return handler;
		return Delegate.CreateDelegate(actionType, handler.Target, handler.Method);
	}

	static Exception SignatureMismatch(string eventType, Delegate listener, Type expected)
	{
		return new InvalidOperationException(string.Format("Messenger: broadcasting \"{0}\" as {1}, but a listener is {2} ({3}.{4})",
			eventType, expected, listener.GetType(), listener.Method.DeclaringType, listener.Method.Name));
	}
	#endregion
}

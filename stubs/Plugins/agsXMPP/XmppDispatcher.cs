// Part of the agsXMPP replacement: the hidden object whose Update raises the connection's events on the Unity main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace agsXMPP
{
	/// <summary>Created with the first connection and kept across scene loads; runs what the network tasks post, in order.</summary>
	public class XmppDispatcher : MonoBehaviour
	{
		static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
		static XmppDispatcher instance;

		public static void Ensure()
		{
			if (instance != null)
				return;
			GameObject dispatcher = new GameObject("XmppDispatcher");
			DontDestroyOnLoad(dispatcher);
			instance = dispatcher.AddComponent<XmppDispatcher>();
		}

		internal static void Post(Action action) { pending.Enqueue(action); }

		void Update()
		{
			Action action;
			while (pending.TryDequeue(out action)) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}

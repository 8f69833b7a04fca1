// Part of the agsXMPP replacement: the hidden object whose Update raises the connection's events on the Unity main thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace agsXMPP
{
	/// <summary>
	/// Created with the first connection and kept across scene loads; runs what the network tasks
	/// post, in order. While a connection is being opened, a frame waits for its login outcome (up
	/// to ConnectTimeout real seconds), as the engine's frames wait for WWW requests, so OnLogin
	/// arrives on the frame after the connection opens.
	/// </summary>
	public class XmppDispatcher : MonoBehaviour
	{
		static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
		static XmppDispatcher instance;
		static int connecting;

		public static float ConnectTimeout = 10f;

		public static void Ensure()
		{
			if (instance != null)
				return;
			GameObject dispatcher = new GameObject("XmppDispatcher");
			DontDestroyOnLoad(dispatcher);
			instance = dispatcher.AddComponent<XmppDispatcher>();
		}

		internal static void Post(Action action) { pending.Enqueue(action); }

		internal static void BeginConnect() { Interlocked.Increment(ref connecting); }

		internal static void EndConnect() { Interlocked.Decrement(ref connecting); }

		void Update()
		{
			SpinWait.SpinUntil(() => Volatile.Read(ref connecting) == 0, (int)(ConnectTimeout * 1000));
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

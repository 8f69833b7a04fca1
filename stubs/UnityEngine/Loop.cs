// Part of the stand-in for the Unity engine: the player loop on a simulated clock (Time, lifecycle messages,
// coroutines, Invoke, deferred destruction) and its public entry UnityEngine.Internal.PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Internal {
	// The entry the Player and the tests use to run the engine. One frame = FrameDuration simulated seconds
	// (Time.deltaTime = FrameDuration * Time.timeScale). Order inside a frame, as in Unity: unfinished WWW
	// requests settle (a frame waits for them up to WebTimeout real seconds), pending async scene loads,
	// FixedUpdate, Start (before an object's first Update), Update, Invoke, coroutines, LateUpdate,
	// WaitForEndOfFrame coroutines, Destroy, then a pending Application.LoadLevel.
	public static class PlayerLoop {
		public static float FrameDuration = 0.02f;
		public static float WebTimeout = 30f;

		public static void RunFrame() { Runtime.RunFrame(); }

		public static void RunFrames(int count) {
			for (int i = 0; i < count; i++) Runtime.RunFrame();
		}

		// Runs frames until `seconds` of simulated (unscaled) time have passed.
		public static void RunSeconds(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameDuration - 1e-4);
			RunFrames(Math.Max(frames, 1));
		}

		// Runs frames until `condition` holds (checked before each frame) or `maxSeconds` of simulated time pass.
		public static bool RunUntil(Func<bool> condition, float maxSeconds) {
			float end = Time.realtimeSinceStartup + maxSeconds;
			while (!condition()) {
				if (Time.realtimeSinceStartup >= end) return false;
				Runtime.RunFrame();
			}
			return true;
		}

		// Set by Application.Quit.
		public static bool QuitRequested { get { return Runtime.quitRequested; } }

		// Destroys every object (kept ones too) at once, drops coroutines, invokes and cached resources,
		// and restarts the clock: a fresh engine for the next test.
		public static void Reset() { Runtime.Reset(); }
	}
}

namespace UnityEngine {
	public static class Time {
		internal static float levelLoadTime;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Returns deltaTime unchanged, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		/// <summary>
		/// This clock advances by exactly FrameDuration inside each RunFrame, not with the wall
		/// clock as Unity's does, so it stands still between frames and RunUntil measures its limit
		/// in simulated time.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float unscaledTime { get { return realtimeSinceStartup; } }
		public static int frameCount { get; internal set; }
		public static int renderedFrameCount { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		static Time() { Reset(); }

		internal static void Reset() {
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			Internal.Mouse.ReleasedFrame = -1;
			renderedFrameCount = 0;
			levelLoadTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			deltaTime = Internal.PlayerLoop.FrameDuration;
			unscaledDeltaTime = Internal.PlayerLoop.FrameDuration;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal float resumeTime;
		internal int waitFrame;
		internal bool done;

		internal Coroutine() { }
	}

	static class Coroutines {
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				c.done = true;
				Debug.LogException(e);
				return;
			}
			object current = c.routine.Current;
			c.waitFrame = Runtime.frame;
			if (current is IEnumerator) current = Start(c.owner, (IEnumerator)current, null);
			else if (current is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			c.waitFor = current;
		}

		static bool Ready(Coroutine c, bool endOfFrame) {
			object w = c.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WaitForSeconds) return Runtime.frame > c.waitFrame && Time.time + 1e-5f >= c.resumeTime;
			// WaitForFixedUpdate reaches this default too, so here it resumes in the next frame's
			// pass after Update and Invoke, whereas Unity resumes it right after the physics step.
			return Runtime.frame > c.waitFrame;
		}

		internal static void Run(bool endOfFrame) {
			foreach (Coroutine c in running.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match) {
			foreach (Coroutine c in running)
				if (c.owner == owner && match(c)) c.done = true;
		}

		internal static void Clear() { running.Clear(); }
	}

	static class Invokes {
		class Invocation {
			public MonoBehaviour owner;
			public string methodName;
			public float due;
			public float rate;
			public int frame;
			public bool cancelled;
		}

		static readonly List<Invocation> pending = new List<Invocation>();

		internal static void Add(MonoBehaviour owner, string methodName, float time, float rate) {
			Invocation i = new Invocation();
			i.owner = owner;
			i.methodName = methodName;
			i.due = Time.time + time;
			i.rate = rate;
			i.frame = Runtime.frame;
			pending.Add(i);
		}

		// A call made during a frame runs in a later frame at the earliest, even with a zero delay.
		internal static void Run() {
			foreach (Invocation i in pending.ToArray()) {
				if (i.cancelled) continue;
				if (i.owner.destroyed) { i.cancelled = true; continue; }
				if (Time.time + 1e-5f < i.due || Runtime.frame <= i.frame) continue;
				i.frame = Runtime.frame;
				if (i.rate >= 0f) i.due += i.rate; else i.cancelled = true;
				MethodInfo method = null;
				foreach (MethodInfo m in Messages.Methods(i.owner.GetType(), i.methodName))
					if (m.GetParameters().Length == 0) method = m;
				if (method == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
				else Messages.Call(i.owner, method, null);
			}
			pending.RemoveAll(i => i.cancelled);
		}

		internal static void Cancel(MonoBehaviour owner, string methodName) {
			foreach (Invocation i in pending)
				if (i.owner == owner && (methodName == null || i.methodName == methodName)) i.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName) {
			foreach (Invocation i in pending)
				if (!i.cancelled && i.owner == owner && (methodName == null || i.methodName == methodName)) return true;
			return false;
		}

		internal static void Clear() { pending.Clear(); }
	}

	// The engine's bookkeeping: scene objects, lifecycle messages, deferred Awake, destruction, frames.
	static class Runtime {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static int deferDepth;
		internal static int assetDepth;
		internal static int frame;
		internal static bool inFrame;
		internal static bool quitRequested;
		internal static string pendingLevel;
		internal static float fixedAccumulator;

		internal static void Register(GameObject go) {
			if (assetDepth > 0) go.isAsset = true;
			else objects.Add(go);
		}

		// Moving objects between a prefab asset and the scene.
		internal static void SetAsset(GameObject go, bool asset) {
			foreach (GameObject g in Messages.Subtree(go)) {
				g.isAsset = asset;
				if (asset) objects.Remove(g);
				else if (!objects.Contains(g)) objects.Add(g);
			}
		}

		internal static GameObject[] SceneObjects() {
			objects.RemoveAll(go => go.destroyed);
			return objects.ToArray();
		}

		internal static Type ConcreteComponentType(Type type) {
			if (!type.IsAbstract) return type;
			// Unity refuses to add an abstract component type, but this stub maps Collider to
			// BoxCollider and Renderer to MeshRenderer, and it throws only for other abstract
			// types.
			if (type == typeof(Collider)) return typeof(BoxCollider);
			if (type == typeof(Renderer)) return typeof(MeshRenderer);
			throw new ArgumentException("Cannot add an abstract component: " + type.Name);
		}

		// Lifecycle messages take no parameters; an IEnumerator result runs as a coroutine (IEnumerator Start).
		internal static void Message(MonoBehaviour script, string name) {
			foreach (MethodInfo m in Messages.Methods(script.GetType(), name)) {
				if (m.GetParameters().Length != 0) continue;
				Messages.Call(script, m, null);
				return;
			}
		}

		// Brings the scripts of an active object up to date: Awake once, then OnEnable when enabled.
		internal static void Awaken(GameObject go) {
			if (go.isAsset || go.destroyed) return;
			if (deferDepth > 0) {
				if (!deferred.Contains(go)) deferred.Add(go);
				return;
			}
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script == null || script.destroyed) continue;
				if (!script.awoken) {
					script.awoken = true;
					Message(script, "Awake");
				}
				if (script.destroyed || !go.activeInHierarchy) continue;
				if (script.enabledFlag && !script.enableCalled) {
					script.enableCalled = true;
					Message(script, "OnEnable");
				}
			}
		}

		internal static void RunDeferred() {
			if (deferDepth > 0) return;
			while (deferred.Count > 0) {
				GameObject[] batch = deferred.ToArray();
				deferred.Clear();
				foreach (GameObject go in batch) Awaken(go);
			}
		}

		static void Disable(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script == null) continue;
				Coroutines.Stop(script, x => true);
				if (script.enableCalled) {
					script.enableCalled = false;
					Message(script, "OnDisable");
				}
			}
		}

		internal static void UpdateEnabled(MonoBehaviour script) {
			if (script.owner == null || !script.awoken || !script.owner.activeInHierarchy) return;
			if (script.enabledFlag && !script.enableCalled) {
				script.enableCalled = true;
				Message(script, "OnEnable");
			} else if (!script.enabledFlag && script.enableCalled) {
				script.enableCalled = false;
				Message(script, "OnDisable");
			}
		}

		// The object itself and the descendants whose own active flags are set.
		static List<GameObject> ActiveSubtree(GameObject go) {
			List<GameObject> list = new List<GameObject>();
			AddActive(go, list);
			return list;
		}

		static void AddActive(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) AddActive(child.gameObject, list);
		}

		// Runs `change` (SetActive, reparenting) and sends OnEnable/OnDisable where activeInHierarchy changed.
		internal static void ChangeActivation(GameObject go, Action change) {
			bool was = go.activeInHierarchy;
			change();
			bool now = go.activeInHierarchy;
			if (was == now) return;
			foreach (GameObject g in ActiveSubtree(go)) {
				if (now) Awaken(g); else Disable(g);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static bool IsPendingDestroy(MonoBehaviour script) {
			foreach (KeyValuePair<Object, float> p in pendingDestroy)
				if (p.Value <= Time.time + 1e-5f && ((object)p.Key == script || (object)p.Key == script.owner)) return true;
			return false;
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.transform.parentTransform != null) {
					go.transform.parentTransform.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				List<GameObject> subtree = Messages.Subtree(go);
				if (go.activeInHierarchy) foreach (GameObject g in ActiveSubtree(go)) Disable(g);
				foreach (GameObject g in subtree) {
					foreach (Component c in g.components.ToArray()) {
						MonoBehaviour script = c as MonoBehaviour;
						if (script != null && script.awoken && !script.destroyed) Message(script, "OnDestroy");
					}
				}
				foreach (GameObject g in subtree) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				return;
			}
			Component component = obj as Component;
			if (component != null) {
				// A Transform is skipped silently here, while Unity logs an error when code tries
				// to destroy a Transform.
				if (component is Transform) return;
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null) {
					Coroutines.Stop(script, x => true);
					if (script.enableCalled) {
						script.enableCalled = false;
						Message(script, "OnDisable");
					}
					if (script.awoken) Message(script, "OnDestroy");
				}
				component.destroyed = true;
				if (component.owner != null) component.owner.components.Remove(component);
				return;
			}
			obj.destroyed = true;
		}

		static List<MonoBehaviour> Scripts(bool startedOnly) {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					MonoBehaviour script = c as MonoBehaviour;
					if (script != null && script.enabledFlag && script.awoken && script.started == startedOnly) list.Add(script);
				}
			}
			return list;
		}

		static bool Live(MonoBehaviour script) {
			return !script.destroyed && script.enabledFlag && script.owner.activeInHierarchy;
		}

		static void RunStarts() {
			foreach (MonoBehaviour script in Scripts(false)) {
				if (script.started || !Live(script) || IsPendingDestroy(script)) continue;
				script.started = true;
				Message(script, "Start");
			}
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour script in Scripts(true))
				if (Live(script)) Message(script, message);
		}

		internal static void RunFrame() {
			if (inFrame) throw new InvalidOperationException("PlayerLoop.RunFrame called inside a frame");
			inFrame = true;
			try {
				frame++;
				WWW.Settle();
				float step = Internal.PlayerLoop.FrameDuration;
				Time.frameCount = frame;
				Time.unscaledDeltaTime = step;
				Time.realtimeSinceStartup += step;
				Time.deltaTime = step * Time.timeScale;
				Time.time += Time.deltaTime;
				AsyncOperation.RunPendingLoads();
				RunStarts();
				fixedAccumulator += Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
					fixedAccumulator -= Time.fixedDeltaTime;
					Broadcast("FixedUpdate");
				}
				Broadcast("Update");
				Invokes.Run();
				Coroutines.Run(false);
				RunStarts();
				Broadcast("LateUpdate");
				Coroutines.Run(true);
				RunDestroys();
				Time.renderedFrameCount = frame;
			} finally {
				inFrame = false;
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				Internal.Scenes.Load(level);
			}
		}

		static void RunDestroys() {
			while (true) {
				KeyValuePair<Object, float>[] due = pendingDestroy.FindAll(p => p.Value <= Time.time + 1e-5f).ToArray();
				if (due.Length == 0) return;
				pendingDestroy.RemoveAll(p => p.Value <= Time.time + 1e-5f);
				foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			}
		}

		internal static void Reset() {
			foreach (GameObject go in SceneObjects())
				if (go.transform.parentTransform == null) DestroyNow(go);
			objects.Clear();
			deferred.Clear();
			pendingDestroy.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			AsyncOperation.ClearPendingLoads();
			Resources.ClearCache();
			deferDepth = 0;
			assetDepth = 0;
			frame = 0;
			fixedAccumulator = 0f;
			pendingLevel = null;
			quitRequested = false;
			Application.loadedLevelName = string.Empty;
			Application.loadedLevel = -1;
			Time.Reset();
		}
	}
}

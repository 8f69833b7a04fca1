// Part of the stand-in for the Unity engine: Application, scene loading (UnityEngine.Internal.Scenes),
// prefab building (UnityEngine.Internal.Prefabs) and serialized-reference placeholders (UnityEngine.Internal.Placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Internal;

namespace UnityEngine.Internal {
	public static class Scenes {
		// Set by the Player: creates the root objects (and their components and fields) of the named scene.
		// It runs inside Build, so Awake/OnEnable come after it returns, with placeholders filled in, as in Unity.
		public static Action<string> Builder;

		// All root objects of the scene, active or not (for the Player's paths and screen listing).
		public static GameObject[] Roots() {
			return Array.FindAll(Runtime.SceneObjects(), go => go.transform.parent == null);
		}

		// Scene names in build order: gives Application.loadedLevel and the OnLevelWasLoaded(int) argument.
		public static List<string> BuildOrder = new List<string>();

		// Loads a scene now: destroys the root objects not kept by DontDestroyOnLoad, builds the scene
		// through Builder, then sends OnLevelWasLoaded. Application.LoadLevel(Async) ends up here.
		public static void Load(string name) {
			foreach (GameObject go in Runtime.SceneObjects())
				if (go.transform.parent == null && !go.keepOnLoad) Runtime.DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = BuildOrder.IndexOf(name);
			Time.levelLoadTime = Time.time;
			Build(delegate { if (Builder != null) Builder(name); });
			int level = Application.loadedLevel;
			foreach (GameObject go in Runtime.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour script = c as MonoBehaviour;
					if (script == null || !script.awoken || script.destroyed) continue;
					MethodInfo m = Messages.FindMethod(script.GetType(), "OnLevelWasLoaded", level, true);
					if (m != null) Messages.Call(script, m, level);
				}
			}
		}

		// Runs `build` (which creates scene objects) with Awake/OnEnable held back; then fills the
		// placeholders of the new objects and runs their Awake/OnEnable. For scene objects built outside Load.
		public static void Build(Action build) {
			HashSet<GameObject> before = new HashSet<GameObject>(Runtime.SceneObjects());
			Runtime.deferDepth++;
			try {
				build();
				foreach (GameObject go in Runtime.SceneObjects())
					if (!before.Contains(go) && go.transform.parent == null) Placeholders.Fill(go);
			} finally {
				Runtime.deferDepth--;
			}
			Runtime.RunDeferred();
		}
	}

	public static class Prefabs {
		// Set by the Player: Resources path (as the code passes it, e.g. "HUD/CardInfoPopup") -> builder of the prefab.
		// Resources.Load builds each prefab once (through Create) and returns the same asset afterwards.
		public static Dictionary<string, Func<GameObject>> Table = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);

		// Builds a prefab asset: objects created inside are not in the scene and get no Awake/Start/Update;
		// placeholders are filled. Instantiate of the result gives live copies.
		public static GameObject Create(Func<GameObject> build) {
			GameObject prefab;
			Runtime.assetDepth++;
			try {
				prefab = build();
				if (prefab != null) {
					MarkAsset(prefab);
					Placeholders.Fill(prefab);
				}
			} finally {
				Runtime.assetDepth--;
			}
			return prefab;
		}

		static void MarkAsset(GameObject go) {
			go.isAsset = true;
			foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
		}
	}

	// Stands in for the scene and prefab data that is not here. Each null field that Unity would serialize
	// (public or [SerializeField], not static) on the scripts below `root` gets: for GameObject or component
	// types, a blank child GameObject named after the field (with that component); for assets (clip, texture,
	// material, font, ...), a blank asset. Null arrays/lists become empty and null strings "", as Unity's
	// deserialization leaves them. In the outside libraries' scripts only the assets are filled (there a
	// null reference to an object usually means "use the default").
	public static class Placeholders {
		const int MaxDepth = 3;

		// Fields ("Type.field") that the scenes leave empty, because the code sets them at run time: not filled.
		public static HashSet<string> Skip = new HashSet<string>();

		public static void Fill(GameObject root) { Fill(root, 0); }

		static void Fill(GameObject go, int depth) {
			Transform[] children = go.transform.children.ToArray();
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script != null) FillFields(script, depth);
			}
			foreach (Transform child in children) Fill(child.gameObject, depth);
		}

		static void FillFields(MonoBehaviour script, int depth) {
			string assembly = script.GetType().Assembly.GetName().Name;
			if (assembly == "UnityEngine") return;
			foreach (FieldInfo f in Cloner.SerializedFields(script.GetType(), typeof(MonoBehaviour))) {
				if (f.Name.StartsWith("<") || Skip.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
				object value = f.GetValue(script);
				Type type = f.FieldType;
				if (assembly == "Plugins" && (!typeof(Object).IsAssignableFrom(type) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) continue;
				if (value is Object ? (Object)value != null : value != null) continue;
				if (type == typeof(string)) f.SetValue(script, string.Empty);
				else if (type.IsArray) f.SetValue(script, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(script, Activator.CreateInstance(type));
				else if (typeof(Object).IsAssignableFrom(type) && depth < MaxDepth) {
					Object placeholder = Make(type, f.Name, script.gameObject, depth);
					if (placeholder != null) f.SetValue(script, placeholder);
				}
			}
		}

		static Object Make(Type type, string name, GameObject parent, int depth) {
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				if (type.IsAbstract && type != typeof(Collider) && type != typeof(Renderer) && type != typeof(Component)) return null;
				GameObject child = new GameObject(name);
				child.transform.parent = parent.transform;
				if (type == typeof(GameObject)) return child;
				if (type == typeof(Transform) || type == typeof(Component)) return child.transform;
				Component c = child.AddComponent(type);
				Fill(child, depth + 1);
				return c;
			}
			return Assets.Blank(type, name);
		}
	}
}

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		static readonly List<KeyValuePair<AsyncOperation, string>> pendingLoads = new List<KeyValuePair<AsyncOperation, string>>();

		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }

		internal static AsyncOperation LoadLater(string level) {
			AsyncOperation op = new AsyncOperation();
			pendingLoads.Add(new KeyValuePair<AsyncOperation, string>(op, level));
			return op;
		}

		// At the start of the next frame.
		internal static void RunPendingLoads() {
			KeyValuePair<AsyncOperation, string>[] loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (KeyValuePair<AsyncOperation, string> load in loads) {
				Scenes.Load(load.Value);
				load.Key.isDone = true;
			}
		}

		internal static void ClearPendingLoads() { pendingLoads.Clear(); }
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;
		internal static LogCallback logCallbackThreaded;

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static string absoluteURL { get { return string.Empty; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); } }
		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		static Application() {
			loadedLevelName = string.Empty;
			loadedLevel = -1;
		}

		// Loads at the end of the current frame (at once when called between frames).
		public static void LoadLevel(string name) {
			if (Runtime.inFrame) Runtime.pendingLevel = name;
			else Scenes.Load(name);
		}

		public static void LoadLevel(int index) { LoadLevel(Scenes.BuildOrder[index]); }

		// Loads at the start of the next frame; isDone is then true.
		public static AsyncOperation LoadLevelAsync(string levelName) { return AsyncOperation.LoadLater(levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Scenes.BuildOrder[index]); }

		public static void Quit() {
			if (Runtime.quitRequested) return;
			Runtime.quitRequested = true;
			foreach (GameObject go in Runtime.SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Runtime.Message((MonoBehaviour)c, "OnApplicationQuit");
		}

		public static void OpenURL(string url) { Console.WriteLine("[Application.OpenURL] " + url); }

		public static void ExternalCall(string functionName, params object[] args) {
			Console.WriteLine("[Application.ExternalCall] " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => "" + a)) + ")");
		}

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { logCallbackThreaded = handler; }
	}
}

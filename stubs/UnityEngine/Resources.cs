// Part of the stand-in for the Unity engine: Resources (TextAssets from the Resources folders on disk, prefabs
// from the Player's table, blank art), the asset types, AssetBundle and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Internal;

namespace UnityEngine.Internal {
	/// <summary>
	/// Imitates Unity's Resources and asset types: Load looks for a text file under these roots,
	/// then a prefab builder in the Player's table, then falls back to a blank object or asset,
	/// caching each hit by path and type; the asset classes hold only the data set on them.
	/// </summary>
	public static class ResourceFolders {
		// Folders searched by Resources.Load, in order. Default: the first 003_AnimationOrTween/Resources found
		// walking up from the current directory (then from the program's directory).
		public static List<string> Roots = new List<string>(DefaultRoots());

		static IEnumerable<string> DefaultRoots() {
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					string candidate = Path.Combine(d.FullName, "003_AnimationOrTween", "Resources");
					if (Directory.Exists(candidate)) {
						yield return candidate;
						yield break;
					}
				}
			}
		}
	}
}

namespace UnityEngine {
	static class Assets {
		// A blank asset of the given type (art stays blank).
		internal static Object Blank(Type type, string name) {
			if (type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) return null;
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			path = path.Replace('\\', '/');
			string key = path + "|" + systemTypeInstance.FullName;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null) return found;
			found = Find(path, systemTypeInstance);
			if (found != null) cache[key] = found;
			return found;
		}

		static Object Find(string path, Type type) {
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				TextAsset text = LoadText(path);
				if (text != null) return text;
			}
			Func<GameObject> factory;
			if (type.IsAssignableFrom(typeof(GameObject)) && Prefabs.Table.TryGetValue(path, out factory)) {
				GameObject prefab = Prefabs.Create(factory);
				if (prefab != null && prefab.name.Length == 0) prefab.name = Path.GetFileName(path);
				return prefab;
			}
			// A path with no matching asset still gives a blank GameObject or component here,
			// where Unity's Resources.Load returns null.
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) {
				GameObject blank = Prefabs.Create(() => new GameObject(Path.GetFileName(path)));
				return type.IsAssignableFrom(typeof(GameObject)) ? (Object)blank : blank.GetComponent(type);
			}
			// Other asset types likewise come back blank instead of null.
			return Assets.Blank(type, Path.GetFileName(path));
		}

		// Any file whose path below a root, without extension, matches (ignoring case, as Unity does).
		static TextAsset LoadText(string path) {
			foreach (string root in ResourceFolders.Roots) {
				if (!Directory.Exists(root)) continue;
				foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)) {
					if (file.EndsWith(".meta")) continue;
					string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
					if (string.Equals(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length), path, StringComparison.OrdinalIgnoreCase))
						return TextAsset.FromFile(file);
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object {
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		// The text files under the folder (and its subfolders), and the table's prefabs under that path.
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
			List<Object> found = new List<Object>();
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
				foreach (string root in ResourceFolders.Roots) {
					string dir = Path.Combine(root, path);
					if (!Directory.Exists(dir)) continue;
					foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) {
						if (file.EndsWith(".meta")) continue;
						string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
						Object text = Load(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length), typeof(TextAsset));
						if (text != null) found.Add(text);
					}
				}
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
				foreach (string key in new List<string>(Prefabs.Table.Keys))
					if (path.Length == 0 || key.StartsWith(path + "/")) found.Add(Load(key, typeof(GameObject)));
			return found.ToArray();
		}

		/// <summary>
		/// Does nothing in this stub; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object {
		byte[] data = new byte[0];
		string content = string.Empty;

		public TextAsset() { }

		internal static TextAsset FromFile(string file) {
			TextAsset asset = new TextAsset();
			asset.name = Path.GetFileNameWithoutExtension(file);
			asset.data = File.ReadAllBytes(file);
			asset.content = Encoding.UTF8.GetString(asset.data);
			if (asset.content.Length > 0 && asset.content[0] == '\uFEFF') asset.content = asset.content.Substring(1);
			return asset;
		}

		public string text { get { return content; } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return content; }
	}

	public class Texture : Object {
		internal int widthValue = 2;
		internal int heightValue = 2;

		public virtual int width { get { return widthValue; } set { widthValue = value; } }
		public virtual int height { get { return heightValue; } set { heightValue = value; } }
	}

	public class Texture2D : Texture {
		internal Texture2D() { }

		public Texture2D(int width, int height) {
			widthValue = width;
			heightValue = height;
		}

		// Reads the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P') {
				widthValue = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				heightValue = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 8 < data.Length; ) {
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1];
					int length = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) {
						heightValue = data[i + 5] << 8 | data[i + 6];
						widthValue = data[i + 7] << 8 | data[i + 8];
						return true;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		public void Resize(int width, int height) {
			widthValue = width;
			heightValue = height;
		}

	}

	public class Shader : Object {
		internal Shader() { }

		/// <summary>
		/// Any name gives a new Shader here, including names for which Unity returns null.
		/// </summary>
		public static Shader Find(string name) {
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material() { shader = Shader.Find("Diffuse"); }

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset;
			foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// A property exists once it has been set (the shaders themselves are not here).
		public bool HasProperty(string propertyName) {
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f));
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat(string propertyName) {
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}

	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	public class Font : Object { }

	public class Mesh : Object {
		readonly List<int[]> subMeshes = new List<int[]>();

		public int subMeshCount {
			get { return subMeshes.Count; }
			set {
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
				while (subMeshes.Count > value) subMeshes.RemoveAt(subMeshes.Count - 1);
			}
		}

		public int[] GetTriangles(int submesh) { return submesh < subMeshes.Count ? (int[])subMeshes[submesh].Clone() : new int[0]; }

		public void SetTriangles(int[] triangles, int submesh) {
			if (submesh >= subMeshes.Count) subMeshCount = submesh + 1;
			subMeshes[submesh] = (int[])triangles.Clone();
		}

		public void Optimize() { }
	}

	public class AssetBundle : Object {
		readonly Dictionary<string, Object> contents = new Dictionary<string, Object>();

		public bool Contains(string name) { return contents.ContainsKey(name); }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		/// <summary>
		/// Nothing ever fills contents, so Load and LoadAsync always give null in this stub, unlike
		/// Unity, which returns the bundle's asset.
		/// </summary>
		public Object Load(string name, Type type) {
			Object o;
			return contents.TryGetValue(name, out o) && type.IsInstanceOfType(o) ? o : null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type) {
			AssetBundleRequest request = new AssetBundleRequest();
			request.asset = Load(name, type);
			request.isDone = true;
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}

	public static class Caching {
		public static bool IsVersionCached(string url, int version) { return false; }
	}
}

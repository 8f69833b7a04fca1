// Part of the stand-in for the Unity engine: Object (null semantics of destroyed objects, Instantiate, Destroy, lookups).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
	public class Object {
		static int lastInstanceId;
		int instanceId = Interlocked.Increment(ref lastInstanceId);
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }
		internal void NewInstanceId() { instanceId = Interlocked.Increment(ref lastInstanceId); }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) {
			Object o = other as Object;
			if (other != null && (object)o == null) return false;
			return this == o;
		}

		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation);
		}

		// Takes effect at the end of the frame (or after t seconds of game time).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			Runtime.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// Active scene objects and their components only, as in Unity.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}
	}

	// Instantiate: copies a GameObject with its children and components (Unity's serialized fields copied,
	// references inside the copy remapped), then runs Awake/OnEnable on the copy. Assets are shallow-copied.
	static class Cloner {
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original as GameObject;
			if (sourceObject == null && original is Component) sourceObject = ((Component)original).gameObject;
			if (sourceObject == null) {
				Object copy = original is Material ? new Material((Material)original) : (Object)MemberwiseCopy(original);
				copy.NewInstanceId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			Runtime.deferDepth++;
			try {
				List<GameObject> copies = new List<GameObject>();
				clone = CloneTree(sourceObject, null, map, copies);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				clone.name = sourceObject.name + "(Clone)";
				if (position.HasValue) {
					clone.transform.localPosition = position.Value;
					clone.transform.localRotation = rotation;
				}
				foreach (GameObject copy in copies) Runtime.Awaken(copy);
			} finally {
				Runtime.deferDepth--;
			}
			Runtime.RunDeferred();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies) {
			GameObject copy = new GameObject(source.name, false);
			copies.Add(copy);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			Transform t = copy.transform;
			map[source.transform] = t;
			if (parent != null) {
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			Runtime.Register(copy);
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, t, map, copies);
			return copy;
		}

		static object MemberwiseCopy(object o) {
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt) {
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					// A name starting with "<" is a compiler-made backing field of an
					// auto-property, so this stub copies auto-properties into clones, which
					// Unity's serializer does not do unless the field is marked for serialization.
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.StartsWith("<");
					if (serialized && IsSerializableType(f.FieldType)) yield return f;
				}
			}
		}

		static bool IsSerializableType(Type type) {
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsPointer) return false;
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
			if (type.IsValueType) return type.Namespace == "UnityEngine" || type.IsSerializable;
			string assembly = type.Assembly.GetName().Name;
			bool library = assembly.StartsWith("System") || assembly == "mscorlib" || assembly == "netstandard";
			return type.IsSerializable && !type.IsGenericType && !type.IsAbstract && !library;
		}

		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map) {
			Type stopAt = source is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component);
			if (source is Behaviour) ((Behaviour)target).enabledFlag = ((Behaviour)source).enabledFlag;
			foreach (FieldInfo f in SerializedFields(source.GetType(), stopAt))
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			// A null value stays null in the copy; Unity's serializer cannot hold null for a
			// serializable class of its own and gives the clone a new, empty instance instead.
			if (value == null) return null;
			Object unityObject = value as Object;
			if ((object)unityObject != null) {
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			// Past depth 7 the value is no longer copied, so the clone and the original share the
			// same object from there on.
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 7) return value;
			if (type.IsArray) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList && type.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsValueType && type.Namespace == "UnityEngine") return value;
			object clone = MemberwiseCopy(value);
			foreach (FieldInfo f in SerializedFields(type, null))
				f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
			return clone;
		}
	}
}

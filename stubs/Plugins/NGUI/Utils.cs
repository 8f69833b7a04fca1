// Replaces NGUI (UI toolkit) for this project: BetterList, EventDelegate, NGUITools, NGUIMath.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Growable array list.
/// </summary>
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator ()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator(); }

	public void Add (T item)
	{
		if (buffer == null) buffer = new T[32];
		else if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length << 1, 32));
		buffer[size++] = item;
	}

	public int IndexOf (T item)
	{
		return buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size);
	}

	public bool Contains (T item) { return IndexOf(item) >= 0; }

	public bool Remove (T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt (int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	// Empties the list but keeps the storage.
	public void Clear ()
	{
		// NGUI's BetterList.Clear only sets size to zero, while this stub also resets the used
		// slots to their default values.
		if (buffer != null) Array.Clear(buffer, 0, size);
		size = 0;
	}

	// Empties the list and drops the storage.
	public void Release ()
	{
		size = 0;
		buffer = null;
	}

	public T[] ToArray ()
	{
		T[] result = new T[size];
		if (size > 0) Array.Copy(buffer, result, size);
		return result;
	}

	// Stable insertion sort, as the callers sort short lists and keep equal items in order.
	public void Sort (Comparison<T> comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0) { buffer[j + 1] = buffer[j]; --j; }
			buffer[j + 1] = item;
		}
	}
}

/// <summary>
/// A callback kept in a list (onFinished, onChange, onClick): a delegate, or a target and a method
/// name as a scene would store it (serialized, as a prefab's lists are copied into its clones).
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate () { }
	public EventDelegate (Callback call) { mCallback = call; }
	public EventDelegate (MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute ()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			// Only instance methods with no parameters are found here, while NGUI's EventDelegate
			// can also call a method that takes parameters.
			System.Reflection.MethodInfo method = target.GetType().GetMethod(methodName,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, Type.EmptyTypes, null);
			if (method == null) return false;
			method.Invoke(target, null);
			return true;
		}
		return false;
	}

	bool Matches (Callback call) { return mCallback != null && mCallback == call; }

	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			// Null entries are removed from the list here, while NGUI skips them and leaves them
			// in place.
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			// The callback may have changed the list; one-shot entries go once they have run.
			if (i < list.Count && list[i] == del && del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Matches(callback)) return del;
		EventDelegate added = new EventDelegate(callback);
		added.oneShot = oneShot;
		list.Add(added);
		return added;
	}

	public static bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int index = list.FindIndex(del => del != null && del.Matches(callback));
		if (index < 0) return false;
		list.RemoveAt(index);
		return true;
	}
}

public static class NGUITools
{
	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T> (GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The camera that draws the given layer: a UI camera first, then any camera, then the main one.
	public static Camera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera ui in UICamera.list)
			if (ui != null && ui.cachedCamera != null && (ui.cachedCamera.cullingMask & mask) != 0) return ui.cachedCamera;
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = o as Camera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		// This stub returns Camera.main even when it does not draw the layer, while NGUI returns
		// null when no camera draws it.
		return Camera.main;
	}

	// One above the highest widget depth under the object's panel root.
	public static int CalculateNextDepth (GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild(go).AddComponent<T>();
		widget.depth = depth;
		widget.name = typeof(T).Name;
		return widget;
	}

	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.name = spriteName;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static void Destroy (UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		// This stub always calls Object.Destroy and passes a Transform on as it is, while NGUI
		// destroys at once outside play mode and destroys a Transform's GameObject instead.
		UnityEngine.Object.Destroy(obj);
	}
}

public static class NGUIMath
{
	// Frame-rate independent fraction of the way a spring of this strength moves in deltaTime.
	public static float SpringLerp (float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	public static Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	// Decays the momentum and returns the distance it covered this step.
	public static Vector3 SpringDampen (ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 offset = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return offset * 0.06f;
	}

	// Offset that moves the rectangle [minRect,maxRect] inside the area [minArea,maxArea]
	// (or centres it along an axis where it is larger than the area).
	public static Vector2 ConstrainRect (Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;

		if (contentX > areaX)
		{
			float diff = contentX - areaX;
			minArea.x -= diff;
			maxArea.x += diff;
		}
		if (contentY > areaY)
		{
			float diff = contentY - areaY;
			minArea.y -= diff;
			maxArea.y += diff;
		}

		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	// World-space bounds of every enabled widget under the transform.
	public static Bounds CalculateAbsoluteWidgetBounds (Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		bool found = false;
		Bounds b = new Bounds(trans.position, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				if (!found) { b = new Bounds(corner, Vector3.zero); found = true; }
				else b.Encapsulate(corner);
			}
		}
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds (Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }

	public static Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

	// Bounds of the widgets under content, in the local space of relativeTo.
	public static Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content, bool considerInactive)
	{
		if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool found = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 local = relativeTo.InverseTransformPoint(corner);
				if (!found) { b = new Bounds(local, Vector3.zero); found = true; }
				else b.Encapsulate(local);
			}
		}
		return b;
	}
}

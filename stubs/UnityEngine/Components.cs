// Part of the stand-in for the Unity engine: built-in components (camera, renderers, colliders, rigidbody,
// audio, legacy Animation, Animator, ParticleSystem) keeping their state; nothing is drawn or simulated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main {
			get {
				foreach (Object o in FindObjectsOfType(typeof(Camera))) {
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		// Screen point (pixels, z = distance in front of the camera) to world, for a perspective or orthographic camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float nx = (position.x - pixelRect.x) / Math.Max(1, pixelWidth) * 2f - 1f;
			float ny = (position.y - pixelRect.y) / Math.Max(1, pixelHeight) * 2f - 1f;
			float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(nx * halfHeight * aspect, ny * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : Math.Abs(local.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (halfHeight == 0f) halfHeight = 1f;
			float nx = local.x / (halfHeight * aspect), ny = local.y / halfHeight;
			return new Vector3(pixelRect.x + (nx + 1f) * 0.5f * pixelWidth, pixelRect.y + (ny + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			return ScreenToWorldPoint(new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3((s.x - pixelRect.x) / Math.Max(1, pixelWidth), (s.y - pixelRect.y) / Math.Max(1, pixelHeight), s.z);
		}
	}

	public class AudioListener : Behaviour {
	}

	public abstract class Renderer : Component {
		[SerializeField] Material[] materialList = new Material[] { new Material(Shader.Find("Diffuse")) };
		bool instanced;

		public bool enabled = true;


		// Reading material(s) gives this renderer its own copies, as in Unity.
		public Material material {
			get { return materials.Length > 0 ? materials[0] : null; }
			set { materialList = new Material[] { value }; instanced = true; }
		}

		public Material[] materials {
			get {
				if (!instanced) {
					instanced = true;
					for (int i = 0; i < materialList.Length; i++)
						if (materialList[i] != null) materialList[i] = new Material(materialList[i]);
				}
				return (Material[])materialList.Clone();
			}
			set { materialList = (Material[])value.Clone(); instanced = true; }
		}

		public Material[] sharedMaterials {
			get { return (Material[])materialList.Clone(); }
			set { materialList = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh = new Mesh();
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
	}

	public class Rigidbody : Component {

		public Quaternion rotation {
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>
		/// Sets the transform at once; Unity's MoveRotation applies the rotation during the next
		/// physics step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class AudioSource : Behaviour {
		float playStart = -1f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;

		// Playing until the clip's length has passed (forever when looping).
		public bool isPlaying {
			// Pitch plays no part here; in Unity pitch also changes playback speed, and so how
			// soon a non-looping clip ends.
			get { return playStart >= 0f && clip != null && (loop || Time.realtimeSinceStartup - playStart < clip.length); }
		}

		public void Play() { playStart = Time.realtimeSinceStartup; }
		public void Stop() { playStart = -1f; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object {
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}

	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() { keys = new Keyframe[0]; }

		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }

		// Hermite interpolation between the surrounding keys, clamped at the ends.
		public float Evaluate(float time) {
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 0; i < keys.Length - 1; i++) {
				Keyframe a = keys[i], b = keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
			}
			return last.value;
		}

		/// <summary>
		/// A key at a time that already has one is added as a duplicate here, unlike Unity, which
		/// adds nothing and returns -1.
		/// </summary>
		public int AddKey(float time, float value) {
			List<Keyframe> list = new List<Keyframe>(keys);
			list.Add(new Keyframe(time, value));
			list.Sort((x, y) => x.time.CompareTo(y.time));
			keys = list.ToArray();
			return list.FindIndex(k => k.time == time);
		}
	}

	[Serializable]
	public class AnimationState {
		float startTime;
		float storedTime;
		float speedValue = 1f;
		bool playing;

		public string name;
		public AnimationClip clip;
		public int layer;
		public float weight = 1f;
		public WrapMode wrapMode;

		// A Once/Clamp/Default state stops by itself at the clip's end, its time back at 0.
		public bool enabled {
			get {
				bool ends = wrapMode == WrapMode.Once || wrapMode == WrapMode.Default;
				if (playing && ends && time >= length) {
					playing = false;
					storedTime = 0f;
				}
				return playing;
			}
			set {
				float t = time;
				playing = value;
				time = t;
			}
		}

		public float length { get { return clip == null ? 0f : clip.length; } }

		public float speed {
			get { return speedValue; }
			set {
				float t = time;
				speedValue = value;
				time = t;
			}
		}

		// Playing time follows the game clock while enabled.
		public float time {
			get { return playing && speedValue != 0f ? (Time.time - startTime) * speedValue : storedTime; }
			set {
				storedTime = value;
				startTime = speedValue == 0f ? Time.time : Time.time - value / speedValue;
			}
		}

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class AnimationEvent {
		public string stringParameter = string.Empty;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public string functionName = string.Empty;
		public float time;
		public AnimationState animationState;
	}

	public class Animation : Behaviour, IEnumerable {
		[SerializeField] List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in states) if (s.name == name) return s;
				return null;
			}
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public AnimationClip GetClip(string name) {
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		public void AddClip(AnimationClip clip, string newName) {
			RemoveClip(newName);
			AnimationState s = new AnimationState();
			s.name = newName;
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
			states.Add(s);
		}

		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

		public bool isPlaying {
			get {
				foreach (AnimationState s in states) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		/// <summary>
		/// The mode is ignored here, so other states are stopped by layer only; Unity applies the
		/// given mode to the default clip.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode) {
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState other in states)
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.enabled = false;
			s.enabled = true;
			s.time = 0f;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored and the clip starts at full weight at once; Unity blends it
		/// in over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f); }

		/// <summary>
		/// Nothing is queued here: the clip plays at once only if nothing is playing, and the
		/// existing state is returned; Unity queues a copy of the state to start after the current
		/// ones end.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength) {
			if (!isPlaying) Play(animation);
			return this[animation];
		}


		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }

		public void Stop(string name) {
			AnimationState s = this[name];
			if (s != null) s.enabled = false;
		}

		/// <summary>
		/// Does nothing here; Unity applies the current animation state to the object's transforms.
		/// </summary>
		public void Sample() { }
	}

	public struct AnimatorStateInfo {
		internal string stateName;
		public bool IsName(string name) { return stateName == name; }
		/// <summary>
		/// Fixed at 0 in this stub; Unity reports the current state's real progress and length.
		/// </summary>
		public float normalizedTime { get { return 0f; } }
		public float length { get { return 0f; } }
	}

	// Keeps the parameters it is given; the state machine is not here (no state is current).
	public class Animator : Behaviour {
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed = 1f;

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	// Plays for `duration` seconds of game time (forever when looping).
	public class ParticleSystem : Component {
		float playStart = -1f;

		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public Color startColor = Color.white;
		public float startLifetime = 1f;

		public bool isPlaying { get { return playStart >= 0f && (loop || Time.time - playStart < duration); } }

		public void Play() { playStart = Time.time; }
		public void Stop() { playStart = -1f; }
		public void Clear() { }
		/// <summary>
		/// Same as isPlaying here; in Unity IsAlive stays true after Stop while emitted particles
		/// remain.
		/// </summary>
		public bool IsAlive() { return isPlaying; }
	}
}

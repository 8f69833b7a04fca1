// Part of the stand-in for the Unity engine: input, screen, system info, gizmos, layers, raycast results,
// attributes, enums, UnityException, AndroidJNI and the Social API (not signed in).
using System;
using System.Collections.Generic;

namespace UnityEngine.Internal {
	// A tap's release: Input.GetMouseButtonUp(button) is true until the next frame runs.
	public static class Mouse {
		internal static int ReleasedButton = -1, ReleasedFrame = -1;

		public static void Release(int button) {
			ReleasedButton = button;
			ReleasedFrame = Time.frameCount;
		}
	}
}

namespace UnityEngine {
	// No device is attached: nothing is touched; a mouse button reads released only while a tap the Player
	// delivers (UnityEngine.Internal.Mouse.Release) is being handled.
	public static class Input {
		/// <summary>
		/// No device is read: the pointer position is always zero and GetKeyDown,
		/// GetMouseButtonDown and GetAxis always give false or 0, while Unity reports the real
		/// mouse, keys and axes.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		/// <summary>
		/// Unlike Unity, this is true only for the button given to the last Internal.Mouse.Release
		/// call, and only in the frame of that call: a release in frame 5 reads true while
		/// Time.frameCount is 5 and false from frame 6 on.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return Internal.Mouse.ReleasedButton == button && Internal.Mouse.ReleasedFrame == Time.frameCount; }
		/// <summary>
		/// Unity throws ArgumentException for an axis name not set up in the input manager; this
		/// stub gives 0 for any name.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; }
		public static int sleepTimeout { get; set; }

		public static Resolution[] GetResolution {
			get {
				return new Resolution[] {
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1366, height = 768 },
					new Resolution { width = 1920, height = 1080 }
				};
			}
		}

		static Screen() {
			width = 1366;
			height = 768;
			showCursor = true;
		}

		/// <summary>
		/// The new size is stored at once and read back by width and height, while Unity applies a
		/// resolution change later and reports the actual window size.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo {
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		/// <summary>
		/// Both draw methods have empty bodies, where Unity draws the shape in the scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public struct LayerMask {
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly List<string> names = new List<string>(builtIn);

		public int value;

		// Built-in layers have Unity's numbers; any other name gets the next free user layer.
		public static int NameToLayer(string layerName) {
			int index = names.IndexOf(layerName);
			if (index >= 0) return index;
			while (names.Count < 8) names.Add(string.Empty);
			names.Add(layerName);
			return names.Count - 1;
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Unity gives the transform of the hit collider's rigidbody when it has one; this stub
		/// always uses the collider's own transform.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class UnityException : Exception {
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class AndroidJNI {
		public static int AttachCurrentThread() { return 0; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, MetroPlayerX86 = 18, WP8Player = 20, BB10Player = 22, TizenPlayer = 23
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	// Attributes: markers for the inspector and the serializer; RequireComponent is honoured by AddComponent.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) { }
	}

	// Unity 4 Flash-export markers.
	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotRenamedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotConvertedAttribute : Attribute { }

	public class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute {
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute {
		/// <summary>
		/// The header text is dropped, while Unity keeps it in the attribute's header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute {
		/// <summary>
		/// The tooltip text is dropped, while Unity keeps it in the attribute's tooltip field.
		/// </summary>
		public TooltipAttribute(string tooltip) { }
	}


	public static class Social {
		static readonly SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return user; } }
		public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) { callback(new SocialPlatforms.IAchievement[0]); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
		public static void ShowAchievementsUI() { }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface IAchievement {
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface ILocalUser {
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	// Sign-in services stand in as "not signed in".
	class LocalUser : ILocalUser {
		public bool authenticated { get { return false; } }
		public string userName { get { return string.Empty; } }
		public string id { get { return string.Empty; } }
		public void Authenticate(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public class GameCenterPlatform {
		public static void ResetAllAchievements(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.EventSystems {
	// Only a `using` line refers to this namespace.
	static class Namespace { }
}

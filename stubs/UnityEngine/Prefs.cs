// Part of the stand-in for the Unity engine: Debug (standard output and the log callbacks) and PlayerPrefs
// (persisted to a file: UNITY_PREFS_FILE, else playerprefs.txt in the temp folder; see UnityEngine.Internal.Prefs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine.Internal {
	/// <summary>
	/// Imitates Unity's Debug and PlayerPrefs: each log call prints to standard output, then goes
	/// to the Listener and the registered callbacks, while PlayerPrefs keep int, float and string
	/// values in a dictionary read lazily from a tab-separated file, which Prefs can switch or
	/// reset.
	/// </summary>
	public static class Prefs {
		// The file PlayerPrefs are kept in; setting it drops what is in memory and reads the new file.
		public static string File {
			get { return PlayerPrefs.file; }
			set {
				PlayerPrefs.file = value;
				PlayerPrefs.values = null;
			}
		}

		// Empties PlayerPrefs and deletes their file (for tests).
		public static void Reset() {
			PlayerPrefs.values = new Dictionary<string, object>();
			if (System.IO.File.Exists(PlayerPrefs.file)) System.IO.File.Delete(PlayerPrefs.file);
		}
	}
}

namespace UnityEngine.Internal {
	public static class Logs {
		// Called for every Debug.Log* (and every exception a script throws into the engine), besides the
		// game's own Application.RegisterLogCallback handler: lets the Player and tests watch the log.
		public static Application.LogCallback Listener;
	}
}

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message) {
			string condition;
			string stackTrace = string.Empty;
			Exception exception = message as Exception;
			if (exception != null) {
				condition = exception.GetType().Name + ": " + exception.Message;
				stackTrace = exception.StackTrace ?? string.Empty;
			} else {
				condition = message == null ? "Null" : message.ToString();
				if (Application.logCallback != null || Application.logCallbackThreaded != null || Internal.Logs.Listener != null) stackTrace = new StackTrace(2, false).ToString();
			}
			string prefix = type == LogType.Log ? string.Empty : "[" + type + "] ";
			lock (Console.Out) {
				Console.WriteLine(prefix + condition);
				if (exception != null) Console.WriteLine(stackTrace);
			}
			Application.LogCallback handler = Internal.Logs.Listener;
			if (handler != null) handler(condition, stackTrace, type);
			handler = Application.logCallback;
			if (handler != null) handler(condition, stackTrace, type);
			handler = Application.logCallbackThreaded;
			if (handler != null) handler(condition, stackTrace, type);
		}
	}

	public static class PlayerPrefs {
		internal static string file = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE") is string f && f.Length > 0
			? f : Path.Combine(Path.GetTempPath(), "playerprefs.txt");
		internal static Dictionary<string, object> values;

		static Dictionary<string, object> Values {
			get {
				if (values == null) values = Read();
				return values;
			}
		}

		// One entry a line: type letter (i, f, s), tab, key, tab, value; tabs, newlines and backslashes escaped.
		static Dictionary<string, object> Read() {
			Dictionary<string, object> read = new Dictionary<string, object>();
			if (!File.Exists(file)) return read;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") read[key] = int.Parse(value);
				else if (parts[0] == "f") read[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
				else read[key] = value;
			}
			return read;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save() {
			StringBuilder b = new StringBuilder();
			lock (Values) {
				foreach (KeyValuePair<string, object> p in Values) {
					string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
					string value = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
					b.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
				}
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, b.ToString(), Encoding.UTF8);
		}

		static void Set(string key, object value) {
			lock (Values) Values[key] = value;
			// Each Set, DeleteKey and DeleteAll rewrites the whole file at once in this stub,
			// whereas Unity keeps changes in memory until Save or application quit.
			Save();
		}

		static T Get<T>(string key, T defaultValue) {
			object value;
			lock (Values) {
				if (Values.TryGetValue(key, out value) && value is T) return (T)value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, string.Empty); }

		public static bool HasKey(string key) {
			lock (Values) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			lock (Values) Values.Remove(key);
			Save();
		}

		public static void DeleteAll() {
			lock (Values) Values.Clear();
			Save();
		}
	}
}

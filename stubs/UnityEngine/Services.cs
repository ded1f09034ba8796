// Stand-in for the engine: time, input, settings storage, application, screen and log, as the
// game's scripts use them. Not the engine's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		// The host runs 50 frames for each second of game time.
		public const float kFrameTime = 0.02f;
		static float s_DeltaTime;
		internal static bool s_InFixed;

		public static float timeScale = 1;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// Fixed at 0.02 and read-only here, whereas in Unity fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
		/// <summary>
		/// There is no smoothing: it is the raw frame time, where Unity averages over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }

		internal static void Reset() { time = 0; frameCount = 0; s_DeltaTime = 0; timeScale = 1; }

		internal static void BeginFrame()
		{
			s_DeltaTime = kFrameTime * timeScale;
			time += s_DeltaTime;
			frameCount++;
		}
	}

	public static class Input
	{
		static HashSet<string> s_Held = new HashSet<string>();
		static HashSet<string> s_Down = new HashSet<string>();
		static HashSet<string> s_WasHeld = new HashSet<string>();
		static HashSet<string> s_Pressed = new HashSet<string>();
		static bool s_Mouse;
		static bool s_Cleared;

		// The fixed input map: axes and buttons by name, each made of keys.
		static readonly Dictionary<string, string[]> s_Axes = new Dictionary<string, string[]>
		{
			{ "Horizontal", new[] { "left", "right" } },
			{ "Vertical", new[] { "down", "up" } },
			{ "HorizontalTilt", new[] { "a", "d" } },
			{ "VerticalTilt", new[] { "s", "w" } },
			{ "StateUp", new[] { null, "space" } },
			{ "StateDown", new[] { null, "c" } },
		};

		// What the host holds down.
		public static void SetKey(string key, bool held)
		{
			if (held) { s_Held.Add(key); s_Pressed.Add(key); }
			else s_Held.Remove(key);
		}
		public static void SetMouseButton(bool held) { s_Mouse = held; }

		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_WasHeld.Clear(); s_Pressed.Clear(); s_Mouse = false; s_Cleared = false; }

		internal static void BeginFrame()
		{
			s_Down = new HashSet<string>(s_Held);
			s_Down.ExceptWith(s_WasHeld);
			s_Down.UnionWith(s_Pressed);
			s_Pressed.Clear();
			s_WasHeld = new HashSet<string>(s_Held);
			s_Cleared = false;
		}

		public static bool GetKey(string key) { return !s_Cleared && s_Held.Contains(key); }
		public static bool GetKeyDown(string key) { return !s_Cleared && s_Down.Contains(key); }
		/// <summary>
		/// Only the left button (0) is ever held here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return !s_Cleared && button == 0 && s_Mouse; }
		public static bool anyKey { get { return !s_Cleared && (s_Held.Count > 0 || s_Mouse); } }
		public static bool anyKeyDown { get { return !s_Cleared && s_Down.Count > 0; } }
		public static void ResetInputAxes() { s_Cleared = true; }

		public static float GetAxis(string name)
		{
			string[] keys = s_Axes[name];
			// The axis jumps straight to -1, 0 or 1 with no ramp up or down, unlike Unity's
			// keyboard axes, which move toward the target over time.
			float value = 0;
			if (keys[0] != null && GetKey(keys[0])) value -= 1;
			if (GetKey(keys[1])) value += 1;
			return value;
		}

		public static bool GetButton(string name) { return GetAxis(name) != 0; }
		public static bool GetButtonDown(string name) { string[] keys = s_Axes[name]; return (keys[0] != null && GetKeyDown(keys[0])) || GetKeyDown(keys[1]); }
	}

	// Settings kept in a file whose path the host sets, one "kind<TAB>key<TAB>value" a line.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_Path;
		static bool s_Dirty;

		internal static void Open(string path)
		{
			s_Path = path;
			s_Values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				if (parts[0] == "i") s_Values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else if (parts[0] == "f") s_Values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				else s_Values[parts[1]] = parts[2];
			}
		}

		internal static void Flush()
		{
			if (!s_Dirty || s_Path == null) return;
			s_Dirty = false;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				lines.Add(kind + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(s_Path, lines);
		}

		static void Set(string key, object value) { s_Values[key] = value; s_Dirty = true; }
		static T Get<T>(string key, T fallback) { object v; return s_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int fallback) { return Get(key, fallback); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float fallback) { return Get(key, fallback); }
		public static string GetString(string key) { return Get(key, ""); }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
	}

	public static class Application
	{
		internal static int s_LoadedLevel;

		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static void LoadLevel(int level) { Engine.RequestLoad(level); }
		public static void DontDestroyOnLoad(Object obj) { Object.DontDestroyOnLoad(obj); }

		public static void Quit()
		{
			PlayerPrefs.Flush();
			Engine.quitting = true;
		}

		// The purchase check: this stand-in is always the unregistered trial. Only a test may set
		// the full-version flag, to test the full catalogue.
		public static bool isPanther { get; internal set; }

		// The registration stand-in refuses; nothing unlocks.
		public static void RegisterAmbrosiaNow() { Debug.Log("Registration is not available here; the game stays a trial."); }

		// No newer version is ever offered.
		public static string LatestVersionOfGooball() { return null; }
		public static void DownloadLatestVersionNow() { Debug.Log("No download is available here."); }
	}

	public static class Screen
	{
		public static bool showCursor = true;
		public static bool fullScreen = true;
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void Log(object message, Object context) { Log(message); }
		/// <summary>
		/// Draws nothing, whereas Unity shows the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to, Color color) { }
		public static void DrawRay(Vector3 from, Vector3 direction, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}

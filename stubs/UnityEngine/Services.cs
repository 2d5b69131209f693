// Stand-in for the Unity engine's static services: Time, Input, Application, Screen,
// QualitySettings, PlayerPrefs and Debug. Input and the screen come from the host (Engine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; }

		internal static void Advance (float frame) {
			frameCount++;
			deltaTime = frame * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void Reset () {
			deltaTime = time = timeSinceLevelLoad = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1
	}

	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey (KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
	}

	public enum RuntimePlatform { WindowsWebPlayer, OSXWebPlayer, LinuxPlayer }

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount { get { return Engine.scenes.Count; } }
		/// <summary>
		/// Always LinuxPlayer in this stub, whereas Unity reports the platform the game is running
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void LoadLevel (int index) { Engine.pendingLevel = index; }
		public static void LoadLevel (string name) {
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in Engine.scenes)
				if (s.Value.Key == name) Engine.pendingLevel = s.Key;
		}
		public static float GetStreamProgressForLevel (int index) { return 1f; }
		public static bool CanStreamedLevelBeLoaded (int index) { return true; }
		/// <summary>
		/// Both calls only print a line to the host's log. In Unity, ExternalEval runs the script
		/// in the page hosting the web player, and OpenURL opens the address.
		/// </summary>
		public static void ExternalEval (string script) { Engine.Print("ExternalEval: " + script); }
		public static void OpenURL (string url) { Engine.Print("OpenURL: " + url); }
	}

	public static class Screen {
		static bool full, nextFull;
		static int nextWidth, nextHeight;

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool showCursor { get; set; }
		/// <summary>
		/// Fixed at 1920 by 1080 here, whereas Unity reports the display's current mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		// A change of mode or size takes effect at the end of the frame, as in the engine.
		public static bool fullScreen { get { return full; } set { nextFull = value; } }
		public static void SetResolution (int w, int h, bool fullscreen) {
			nextWidth = w;
			nextHeight = h;
			nextFull = fullscreen;
		}

		internal static void Apply () {
			full = nextFull;
			width = nextWidth;
			height = nextHeight;
		}

		internal static void Reset () {
			full = nextFull = false;
			width = nextWidth = 960;
			height = nextHeight = 540;
			showCursor = true;
		}
	}

	public static class QualitySettings {
		public static string[] names { get; set; }
		public static int level { get; private set; }
		public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }
	}

	// Keys in memory; Save writes them to the file the host named with Open.
	public static class PlayerPrefs {
		static Dictionary<string, string> keys = new Dictionary<string, string>();
		static string file;

		public static void Open (string path) {
			file = path;
			keys.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				int tab = line.IndexOf('\t');
				if (tab > 0) keys[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static bool HasKey (string key) { return keys.ContainsKey(key); }
		public static void SetInt (string key, int value) { keys[key] = value.ToString(); }
		public static int GetInt (string key, int defaultValue = 0) {
			int v;
			return keys.ContainsKey(key) && int.TryParse(keys[key], out v) ? v : defaultValue;
		}
		public static void SetString (string key, string value) { keys[key] = value; }
		public static string GetString (string key, string defaultValue = "") {
			return keys.ContainsKey(key) ? keys[key] : defaultValue;
		}

		public static void Save () {
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> k in keys) lines.Add(k.Key + "\t" + k.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Debug {
		public static void Log (object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}
}

// Stand-in for the engine (UnityEngine): log, time, application, screen, input, saved settings
// (PlayerPrefs), data files (Resources) and the device's Java bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The log, written to the console.</summary>
	public static class Debug
	{
		/// <summary>When set, nothing is written.</summary>
		public static bool Quiet;
		public static void Log(object message) { if (!Quiet) Console.WriteLine(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
	}

	/// <summary>Frame time. deltaTime is scaled by timeScale; in FixedUpdate it is fixedDeltaTime.</summary>
	public static class Time
	{
		static float _delta;
		internal static bool inFixedStep;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _delta; } }
		public static float time { get; private set; }
		/// <summary>The host's real clock: unscaled seconds since it started.</summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			_delta = dt * timeScale;
			time += _delta;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			_delta = time = realtimeSinceStartup = 0;
			frameCount = 0;
		}
	}

	/// <summary>The running application and its levels (the levels themselves are host data).</summary>
	public static class Application
	{
		public static string loadedLevelName = "";
		public static int targetFrameRate = -1;
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		/// <summary>Drops the objects not kept by DontDestroyOnLoad, at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadLevel(name); }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>This frame's touches, reported by the host.</summary>
	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
	}

	/// <summary>
	/// Saved settings, kept in a file so that a second start sees the first's: the file named by the
	/// environment variable PLAYERPREFS_PATH, else playerprefs.json in the working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _values;

		public static string Path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path)) : new Dictionary<string, JsonElement>();
				return _values;
			}
		}

		/// <summary>Reads the file again, as a new start of the program does.</summary>
		public static void Reload() { _values = null; }

		static void Put(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save() { File.WriteAllText(Path, JsonSerializer.Serialize(Values)); }
	}

	/// <summary>A data file's text.</summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	/// <summary>Data under Resources/ beside the build (any extension), or objects the host registered.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (Host.Resources.TryGetValue(path, out Object o) && type.IsInstanceOfType(o)) return o;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == System.IO.Path.GetFileName(path)) : null;
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			return new TextAsset { name = System.IO.Path.GetFileNameWithoutExtension(file), bytes = bytes, text = Encoding.UTF8.GetString(bytes) };
		}
	}

	/// <summary>The device's Java bridge. Not on a device: every query answers the default (0).</summary>
	public class AndroidJavaObject : IDisposable
	{
		public T Call<T>(string method, params object[] args) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string field) { return default(T); }
		public void CallStatic(string method, params object[] args) { }
		public T CallStatic<T>(string method, params object[] args) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
	}
}

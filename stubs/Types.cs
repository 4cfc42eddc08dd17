// Stand-in for Unity's value types and services (UnityEngine): vectors, colours, time, screen,
// camera, input, audio, prefs, resources and the application. No rendering and no speaker: a clip
// that starts writes one line. Only what this game's scripts call; it is a stand-in, not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}

	/// <summary>Kept as Euler angles: nothing here turns a vector.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }

		public static bool operator ==(Color c, Color d) { return c.r == d.r && c.g == d.g && c.b == d.b && c.a == d.a; }
		public static bool operator !=(Color c, Color d) { return !(c == d); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return this == green ? "green" : this == red ? "red" : string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==(Rect r, Rect s) { return r.x == s.x && r.y == s.y && r.width == s.width && r.height == s.height; }
		public static bool operator !=(Rect r, Rect s) { return !(r == s); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine("log: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	/// <summary>Game time only, never the wall clock: each Engine.Step adds deltaTime.</summary>
	public static class Time
	{
		public const float deltaTime = 1f / 30f;
		internal static double now;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1;

		/// <summary>The first enabled camera in the scene.</summary>
		public static Camera main { get { return Engine.roots.ToList().Select(First).FirstOrDefault(c => c != null); } }

		static Camera First(Transform t)
		{
			if (!t.gameObject.activeSelf) return null;
			Camera c = t.gameObject.GetComponent<Camera>();
			for (int i = 0; (c == null || !c.enabled) && i < t.childCount; i++) c = First(t.GetChild(i));
			return c != null && c.enabled ? c : null;
		}

		/// <summary>Maps a world point to Screen's pixels as an orthographic camera does.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float pixelsPerUnit = h / (2 * orthographicSize);
			Vector3 d = p - transform.position;
			return new Vector3(rect.x * Screen.width + w / 2 + d.x * pixelsPerUnit, rect.y * Screen.height + h / 2 + d.y * pixelsPerUnit, d.z);
		}
	}

	public class BoxCollider : Behaviour { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>No speaker: each clip that starts on a source that is not muted writes one line.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; Sound(clip); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { Sound(oneShot); }
		public void Stop() { isPlaying = false; }

		void Sound(AudioClip c)
		{
			if (!mute && c != null) Console.WriteLine("sound: " + c.name);
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		/// <summary>Android unless set: the game is built for Android and iOS.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		/// <summary>PERSISTENT_DATA_PATH when set, else a folder in the user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Hearts");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>At the end of the frame the scene that is up is destroyed and the named one built.</summary>
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
	}

	/// <summary>Kept in prefs.txt in Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values()
		{
			string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
			if (path != file)
			{
				file = path;
				values = new Dictionary<string, int>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
						values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(file, Values().Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public static class Resources
	{
		/// <summary>The prefab registered under that name with Engine.AddPrefab.</summary>
		public static Object Load(string path) { return Engine.Prefab(path); }
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The host sets these for the next frame; keys, buttons and touches clear after it.</summary>
	public static class Input
	{
		public static readonly List<KeyCode> keysUp = new List<KeyCode>();
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly bool[] mouseButtonsDown = new bool[3], mouseButtonsUp = new bool[3];
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp[button]; }

		internal static void EndFrame()
		{
			keysUp.Clear();
			touches.Clear();
			Array.Clear(mouseButtonsDown);
			Array.Clear(mouseButtonsUp);
		}
	}
}

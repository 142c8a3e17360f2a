// Stand-in for the Unity engine (the host program): objects, components, prefs, resources, audio
// sources, input, time, screen and immediate-mode GUI, as far as the game calls them. Nothing is
// rendered and no sound is output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
	}

	public class Transform
	{
		public Quaternion localRotation;
	}

	public class GameObject : Object
	{
		public string name;
		public Transform transform = new Transform();
		List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Creates the component with new and records it; unlike Unity, this stub never calls
		/// Awake, OnEnable or Start on the component.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Calls the named method, public or not, on every component that has it.
		public void SendMessage(string methodName, object arg = null)
		{
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (m == null)
					continue;
				try
				{
					m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditModeAttribute : Attribute { }

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in this dictionary and are lost when the program exits; Unity writes
		/// them to disk.
		/// </summary>
		static SortedDictionary<string, object> prefs = new SortedDictionary<string, object>();

		public static IEnumerable<KeyValuePair<string, object>> All { get { return prefs; } }

		static T Get<T>(string key, T def)
		{
			object v;
			return prefs.TryGetValue(key, out v) && v is T ? (T)v : def;
		}

		public static int GetInt(string key, int def = 0) { return Get(key, def); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key, float def = 0f) { return Get(key, def); }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static string GetString(string key, string def = "") { return Get(key, def); }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class AudioClip : Object
	{
		public string name;
		public float length;
	}

	public static class Resources
	{
		static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" };

		// Finds Resources/<path>.<any extension> beside the program.
		public static Object Load(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".txt" || ext == ".json")
				{
					Debug.Log("Resources: loaded " + path);
					return new TextAsset { bytes = File.ReadAllBytes(file) };
				}
				if (Array.IndexOf(audioExtensions, ext) >= 0)
					return new AudioClip { name = path };
			}
			return null;
		}

		public static void UnloadAsset(Object asset) { }
		public static void UnloadUnusedAssets() { }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get
			{
				// Playback is simulated from Time.time, ignoring pitch: a non-looping clip counts
				// as stopped once its length has passed. A clip from Resources.Load has length 0,
				// so it stops as soon as time moves, whereas Unity reports real audio output.
				if (playing && !loop && Time.time - startTime > clip.length)
					playing = false;
				return playing;
			}
		}

		public void Play()
		{
			playing = clip != null;
			startTime = Time.time;
			if (playing)
				Debug.Log("Audio: " + clip.name + " pitch " + pitch.ToString("0.00") + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR " + message); }
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, assignable values; in Unity these are read-only and report the real screen.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout;
	}

	public static class Time
	{
		/// <summary>
		/// Never advanced here; the caller must set both each frame, which Unity does itself.
		/// </summary>
		public static float deltaTime;
		public static float time;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		// Origin bottom-left, as on the device.
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static Vector3 acceleration;

		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
	}

	// Immediate-mode GUI: records what is drawn each frame. Rects have their origin top-left.
	public static class GUI
	{
		public static Color color = Color.white;
		public static List<string> drawn = new List<string>();
		static bool clicked, wasDown;

		// Called by the start at the beginning of each frame.
		public static void NewFrame()
		{
			drawn.Clear();
			clicked = Input.GetMouseButton(0) && !wasDown;
			wasDown = Input.GetMouseButton(0);
		}

		public static void Label(Rect r, string text)
		{
			drawn.Add("label " + text);
		}

		public static bool Button(Rect r, string text)
		{
			drawn.Add("button " + text);
			// True on the frame the mouse goes down inside the rect; Unity's GUI.Button fires when
			// the press is released over the button.
			return clicked && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public class WWW
	{
		public bool isDone;
		public string error;
		public string text;
	}
}

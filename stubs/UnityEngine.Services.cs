// Stand-in for the Unity engine (UnityEngine): Application, PlayerPrefs, Time, Screen, Input, TouchScreenKeyboard, GUI, Debug,
// WWW, Physics, AndroidJavaClass and the engine's enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform
	{
		Android
	}

	public enum SystemLanguage
	{
		Arabic,
		Chinese,
		Danish,
		Dutch,
		English,
		French,
		German,
		Indonesian,
		Italian,
		Japanese,
		Korean,
		Polish,
		Portuguese,
		Russian,
		Spanish,
		Thai,
		Turkish
	}

	public enum ThreadPriority
	{
		Low,
		BelowNormal,
		Normal,
		High
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// An Android device, online unless UNITY_OFFLINE=1; persistentDataPath is UNITY_PERSISTENT_DATA_PATH when set.
	/// </summary>
	public static class Application
	{
		/// <summary>The last URL given to OpenURL (the stand-in's record; nothing is opened).</summary>
		public static string lastOpenedURL;

		public static string loadedLevelName { get; internal set; } = "";
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), out language) ? language : SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DragRacing");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		internal static bool Offline { get { return Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1"; } }

		public static void LoadLevel(string name)
		{
			EngineLoop.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineLoop.LoadSceneAsync(name);
		}

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
		}
	}

	/// <summary>
	/// Kept in memory, read lazily from PlayerPrefs.json under Application.persistentDataPath; Save() writes it.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};
		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
				{
					store = new Store();
					if (File.Exists(FilePath))
					{
						try
						{
							store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store();
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("PlayerPrefs: " + FilePath + " could not be read: " + e.Message);
						}
					}
				}
				return store;
			}
		}

		internal static void Drop()
		{
			store = null;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void DeleteAll()
		{
			store = new Store();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float value;
			return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			Data.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			Data.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			Data.strings[key] = value;
		}
	}

	/// <summary>Set by EngineLoop.Frame: time advances a fixed step a frame; deltaTime is that step scaled by timeScale.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>A landscape phone screen.</summary>
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}

	/// <summary>
	/// The device's keyboard: Open shows it over the screen with a text; EngineLoop.TypeText types into the open one and
	/// presses done, which closes it; the back key closes it with its text unchanged.
	/// </summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;

		public string text { get; set; }
		public bool done { get; internal set; }

		public bool active
		{
			get { return open == this; }
			set { if (!value && open == this) open = null; }
		}

		public static TouchScreenKeyboard Open(string text)
		{
			open = new TouchScreenKeyboard { text = text };
			return open;
		}
	}

	/// <summary>
	/// Immediate-mode GUI: each OnGUI pass records the labels drawn; a button clicked through EngineLoop.Tap returns
	/// true once, in the next pass.
	/// </summary>
	public static class GUI
	{
		static List<string> labels = new List<string>();
		static List<string> buttons = new List<string>();
		internal static List<string> lastLabels = new List<string>();
		internal static List<string> lastButtons = new List<string>();
		internal static string clicked;
		internal static string held;

		internal static void BeginPass()
		{
			labels = new List<string>();
			buttons = new List<string>();
		}

		internal static void EndPass()
		{
			lastLabels = labels;
			lastButtons = buttons;
			clicked = null;
		}

		internal static void Clear()
		{
			BeginPass();
			EndPass();
			held = null;
		}

		public static bool Button(Rect position, string text)
		{
			labels.Add(text);
			buttons.Add(text);
			if (clicked != null && clicked == text)
			{
				clicked = null;
				return true;
			}
			return false;
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return Button(position, text) || (held != null && held == text);
		}

		public static void Box(Rect position, string text)
		{
			labels.Add(text);
		}

		public static string TextField(Rect position, string text)
		{
			labels.Add(text);
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	/// <summary>The engine's log, written to stderr.</summary>
	/// <summary>
	/// The game's log goes to stderr only with UNITY_LOG=1, as a player's log is not on screen.
	/// </summary>
	public static class Debug
	{
		static readonly bool enabled = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

		public static void Log(object message)
		{
			if (enabled)
				Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			if (enabled)
				Console.Error.WriteLine("Warning: " + message);
		}
	}

	/// <summary>
	/// The web that UNITY_WWW_FOLDER names: the URL's host and path are a file under that folder, or a missing
	/// page. Offline (UNITY_OFFLINE=1), or without the setting, the server is not here and the request fails at once.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		bool done;
		string failure;
		byte[] data;

		public WWW(string url)
		{
			if (Application.Offline)
			{
				failure = "Could not resolve host: the device is offline";
				done = true;
				return;
			}
			string web = Environment.GetEnvironmentVariable("UNITY_WWW_FOLDER");
			if (!string.IsNullOrEmpty(web))
			{
				Uri uri = new Uri(url);
				string file = Path.Combine(web, uri.Host, uri.AbsolutePath.TrimStart('/'));
				if (File.Exists(file))
					data = File.ReadAllBytes(file);
				else
					failure = "404 Not Found";
				done = true;
				return;
			}
			failure = "Could not resolve host: " + new Uri(url).Host;
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : ""; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

		/// <summary>A blank texture, sized from the downloaded PNG when it is one.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public override bool keepWaiting { get { return !done; } }

		public void Dispose()
		{
		}
	}

	/// <summary>There is no physics scene: nothing is ever hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	/// <summary>There is no Java VM: calls do nothing, but those to the Play Games expansion plug-in, which its stand-in answers.</summary>
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (className == "com.syrivex.gpsexpansion.UnityPlugin")
			{
				Prime31.PlayGameServices.CallExpansion(methodName, args);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>The game's files import this namespace but use none of its types.</summary>
	internal static class NamespacePlaceholder
	{
	}
}

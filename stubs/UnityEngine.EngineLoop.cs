// Stand-in for the Unity engine (UnityEngine): the frame loop that drives behaviours, coroutines, invokes, scene loads and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's player loop, driven by play/ and the tests: messages are sent by name through reflection,
	/// as Unity sends them, and game time advances by a fixed step a frame.
	/// </summary>
	public static class EngineLoop
	{
		public const float FrameStep = 1f / 30f;

		/// <summary>Raised once a frame, after LateUpdate.</summary>
		public static event Action Ticked;
		/// <summary>Raised at the end of Reset, for the other stand-ins to clear their state.</summary>
		public static event Action ResetDone;

		class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static string pendingScene;
		static string asyncScene;
		static AsyncOperation asyncLoad;
		static int frameCount;
		/// <summary>Game time scaled by Time.timeScale, which WaitForSeconds and Invoke count in.</summary>
		static double clock;

		public static IEnumerable<GameObject> All { get { return objects.ToArray(); } }

		/// <summary>Another app's screen over the game (a plug-in's own view): `screen` shows it, the back key closes it.</summary>
		public static string Overlay;

		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		/// <summary>The load happens at the start of the next frame.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = name;
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			asyncScene = name;
			asyncLoad = new AsyncOperation();
			return asyncLoad;
		}

		public static void Frame()
		{
			frameCount++;
			Time.time += FrameStep;
			Time.deltaTime = FrameStep * Time.timeScale;
			clock += Time.deltaTime;
			Input.keysDown = Input.pendingKeys;
			Input.pendingKeys = new HashSet<KeyCode>();
			if (Overlay != null && Input.keysDown.Remove(KeyCode.Escape))
			{
				Overlay = null;
			}

			LoadPendingScene();
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.live && !b.started)
				{
					b.started = true;
					Send(b, "Start", true);
				}
			}
			SendToStarted("Update");
			RunInvokes();
			RunCoroutines();
			SendToStarted("LateUpdate");
			if (Ticked != null)
			{
				foreach (Action handler in Ticked.GetInvocationList())
				{
					Safely(handler);
				}
			}
			GUI.BeginPass();
			SendToStarted("OnGUI");
			GUI.EndPass();
			DestroyPending();
			Input.keysDown.Clear();
		}

		/// <summary>Frames until that much game time has passed, at least one.</summary>
		public static void Run(float seconds)
		{
			for (int i = FramesFor(seconds); i > 0; i--)
			{
				Frame();
			}
		}

		/// <summary>The application quits: every behaviour of a live object gets OnApplicationQuit, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			foreach (GameObject go in objects.ToArray())
			{
				SendToObject(go, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (ReferenceEquals(go.transform.parent, null))
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			toDestroy.Clear();
			delayedDestroys.Clear();
			pendingScene = null;
			asyncScene = null;
			asyncLoad = null;
			frameCount = 0;
			clock = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.mousePosition = Vector3.zero;
			Input.keysDown.Clear();
			Input.pendingKeys.Clear();
			TouchScreenKeyboard.open = null;
			GUI.Clear();
			Application.loadedLevelName = "";
			Application.lastOpenedURL = null;
			Overlay = null;
			PlayerPrefs.Drop();
			Resources.Clear();
			if (ResetDone != null)
			{
				ResetDone();
			}
		}

		/// <summary>
		/// Presses and releases on the active object of that name, or else clicks the GUI button of that label
		/// (as `screen` shows it, line breaks as " | ") drawn in the last OnGUI pass. False when there is neither.
		/// </summary>
		public static bool Tap(string name)
		{
			GameObject go = Find(name);
			if (!ReferenceEquals(go, null))
			{
				go = InFront(go);
				Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
				SendToObject(go, "OnMouseDown");
				Frame();
				SendToObject(go, "OnMouseUp");
				SendToObject(go, "OnMouseUpAsButton");
				Frame();
				return true;
			}
			string label = GUI.lastButtons.FirstOrDefault(l => l == name || OneLine(l) == name);
			if (label != null)
			{
				ClickGUI(label);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Presses, keeps pressed for that much game time (OnMouseDrag each frame, or GUI.RepeatButton true), releases.
		/// </summary>
		public static bool Hold(string name, float seconds)
		{
			if (Drag(name, 0f, seconds))
			{
				return true;
			}
			if (GUI.lastButtons.Contains(name))
			{
				GUI.held = name;
				Run(seconds);
				GUI.held = null;
				ClickGUI(name);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Presses on the active object of that name at the screen's centre, moves the finger dx screen pixels along x
		/// at an even pace over that much game time (OnMouseDrag each frame), releases. False when there is none.
		/// </summary>
		public static bool Drag(string name, float dx, float seconds)
		{
			GameObject go = Find(name);
			if (ReferenceEquals(go, null))
			{
				return false;
			}
			go = InFront(go);
			Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Input.mousePosition = from;
			SendToObject(go, "OnMouseDown");
			int frames = FramesFor(seconds);
			for (int i = 1; i <= frames; i++)
			{
				Frame();
				Input.mousePosition = from + new Vector3(dx * i / frames, 0f, 0f);
				SendToObject(go, "OnMouseDrag");
			}
			SendToObject(go, "OnMouseUp");
			SendToObject(go, "OnMouseUpAsButton");
			Frame();
			return true;
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame only; the back key closes an open keyboard instead.</summary>
		public static void PressKey(KeyCode key)
		{
			if (key == KeyCode.Escape && TouchScreenKeyboard.open != null)
			{
				TouchScreenKeyboard.open.active = false;
				return;
			}
			Input.pendingKeys.Add(key);
		}

		/// <summary>
		/// Types the text into the open keyboard and presses done, then runs a frame. False when no keyboard is open.
		/// </summary>
		public static bool TypeText(string text)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.open;
			if (keyboard == null)
			{
				return false;
			}
			keyboard.text = text;
			keyboard.done = true;
			keyboard.active = false;
			Frame();
			return true;
		}

		/// <summary>
		/// The active objects that show something, one a line, indented two spaces a level, then the labels drawn
		/// in the last OnGUI pass.
		/// </summary>
		public static string Describe()
		{
			if (Overlay != null)
			{
				return Overlay;
			}
			List<string> lines = new List<string>();
			foreach (GameObject root in Roots())
			{
				DescribeInto(root, 0, lines);
			}
			foreach (string label in GUI.lastLabels)
			{
				lines.Add("[gui] " + OneLine(label));
			}
			return string.Join("\n", lines);
		}

		/// <summary>
		/// What a scene file or prefab would hold for the fields that no one set: Unity's serializer leaves no
		/// array, list or string null, and each display field gets a blank child named after it (with that
		/// component on it, filled the same way down to three levels) or blank art; an animation clip, which a
		/// prefab sets only where its model animates, stays unset. Fields typed as a bare
		/// MonoBehaviour, Behaviour or Component, or as a controller, are left alone. A child's Awake runs after
		/// its fields are set.
		/// </summary>
		public static T FillPlaceholders<T>(T component) where T : Component
		{
			FillPlaceholders(component, 0);
			return component;
		}

		static void FillPlaceholders(Component component, int depth)
		{
			FillFields(component, component.transform, depth, string.Empty);
		}

		/// <summary>
		/// A [Serializable] class field is made too, as the serializer makes it, its own fields filled
		/// under the same owner with names prefixed by the field's.
		/// </summary>
		static void FillFields(object target, Transform owner, int depth, string prefix)
		{
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				object value = field.GetValue(target);
				if (value is Object ? (Object)value != null : value != null)
				{
					continue;
				}
				if (type == typeof(string))
				{
					value = string.Empty;
				}
				else if (type.IsArray)
				{
					value = Array.CreateInstance(type.GetElementType(), 0);
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					value = Activator.CreateInstance(type);
				}
				else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					if (type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || depth > 2
						|| IsController(type))
					{
						continue;
					}
					var child = new GameObject(prefix + field.Name);
					child.SetActive(false);
					child.transform.parent = owner;
					if (type == typeof(GameObject))
					{
						value = child;
					}
					else
					{
						Component part = type == typeof(Transform) ? child.transform : child.AddComponent(type);
						FillPlaceholders(part, depth + 1);
						value = part;
					}
					field.SetValue(target, value);
					child.SetActive(true);
					continue;
				}
				else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(AnimationClip))
				{
					value = PlaceholderArt(type, field.Name);
				}
				else if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
					&& type.GetConstructor(Type.EmptyTypes) != null && depth <= 2)
				{
					value = Activator.CreateInstance(type);
					FillFields(value, owner, depth + 1, prefix + field.Name + ".");
				}
				else
				{
					continue;
				}
				field.SetValue(target, value);
			}
		}

		/// <summary>
		/// A field that points at a controller (a …Control, …Controller or …Manager, a pane, or a
		/// class with a static instance of itself) refers to the one in the scene, which the builder wires.
		/// </summary>
		static bool IsController(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name.EndsWith("Control") || t.Name.EndsWith("Controller") || t.Name.EndsWith("Manager") || t.Name == "Pane")
				{
					return true;
				}
			}
			return type.GetFields(BindingFlags.Public | BindingFlags.Static).Any(f => f.FieldType == type)
				|| type.GetProperties(BindingFlags.Public | BindingFlags.Static).Any(p => p.PropertyType == type);
		}

		static Object PlaceholderArt(Type type, string name)
		{
			MethodInfo load = typeof(Resources).GetMethods().First(m => m.Name == "Load" && m.IsGenericMethodDefinition);
			return (Object)load.MakeGenericMethod(type).Invoke(null, new object[] { name });
		}

		/// <summary>
		/// The frontmost active object with that name, as a finger reaches it: the first, depth first from the scene
		/// roots, that no collider in front covers (see InFront), else the first.
		/// </summary>
		public static GameObject Find(string name)
		{
			GameObject first = null;
			foreach (GameObject root in Roots())
			{
				GameObject found = Find(root, name);
				if (!ReferenceEquals(found, null) && ReferenceEquals(InFront(found), found))
				{
					return found;
				}
				first = first ?? found;
			}
			return first;
		}

		/// <summary>
		/// The object touched, unless the last made of the active, enabled colliders (a popup's background, a
		/// window's lock) covers the screen in front of it: then that collider takes the touch, and only what
		/// stands under the collider's parent is reached. What is kept across loads (a loading screen) is drawn
		/// over the scene.
		/// </summary>
		static GameObject InFront(GameObject go)
		{
			GameObject front = objects.LastOrDefault(o => o.activeInHierarchy && o.components.OfType<Collider>().Any(c => c.enabled));
			if (ReferenceEquals(front, null) || ReferenceEquals(front.transform.parent, null) || go.transform.root.gameObject.keepOnLoad)
			{
				return go;
			}
			for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
			{
				if (ReferenceEquals(t, front.transform.parent))
				{
					return go;
				}
			}
			return front;
		}

		static GameObject Find(GameObject go, string name)
		{
			if (!go.activeInHierarchy)
			{
				return null;
			}
			if (go.name == name)
			{
				return go;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				GameObject found = Find(child.gameObject, name);
				if (!ReferenceEquals(found, null))
				{
					return found;
				}
			}
			return null;
		}

		static List<GameObject> Roots()
		{
			return objects.Where(go => ReferenceEquals(go.transform.parent, null)).ToList();
		}

		static bool DescribeInto(GameObject go, int depth, List<string> lines)
		{
			if (!go.activeSelf)
			{
				return false;
			}
			string text = null;
			foreach (Component c in go.components)
			{
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled)
				{
					continue;
				}
				string shown = c.ScreenText;
				if (!string.IsNullOrEmpty(shown))
				{
					text = shown;
					break;
				}
			}
			int at = lines.Count;
			bool childShown = false;
			foreach (Transform child in go.transform.children)
			{
				childShown |= DescribeInto(child.gameObject, depth + 1, lines);
			}
			if (text == null && !childShown)
			{
				return false;
			}
			lines.Insert(at, new string(' ', depth * 2) + go.name + (text == null ? "" : ": " + OneLine(text)));
			return true;
		}

		static string OneLine(string text)
		{
			return text.Replace("\r", "").Replace("\n", " | ");
		}

		static int FramesFor(float seconds)
		{
			return Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001));
		}

		static void ClickGUI(string label)
		{
			GUI.clicked = label;
			Frame();
			GUI.clicked = null;
		}

		static void LoadPendingScene()
		{
			AsyncOperation done = null;
			if (asyncLoad != null)
			{
				if (asyncLoad.progress < 0.89f)
				{
					asyncLoad.progress = Math.Min(0.9f, asyncLoad.progress + 0.3f);
				}
				else
				{
					pendingScene = asyncScene;
					done = asyncLoad;
					asyncLoad = null;
				}
			}
			if (pendingScene == null)
			{
				return;
			}
			string name = pendingScene;
			pendingScene = null;
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: no scene of that name is registered.");
				return;
			}
			foreach (GameObject root in Roots())
			{
				if (!root.keepOnLoad)
				{
					DestroyNow(root);
				}
			}
			Application.loadedLevelName = name;
			Safely(builder);
			if (done != null)
			{
				done.progress = 1f;
				done.isDone = true;
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.live)
					{
						list.Add(b);
					}
				}
			}
			return list;
		}

		static void SendToStarted(string message)
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.live && b.started)
				{
					Send(b, message, false);
				}
			}
		}

		internal static void SendToObject(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.enabled && !mb.destroyed && go.activeInHierarchy)
				{
					Send(mb, message, true);
				}
			}
		}

		static void Safely(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		/// <summary>
		/// The instance method of that name without parameters, of any access level, declared on the type or the
		/// nearest of its base types; null when there is none.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>
		/// Calls the message's method if the behaviour has one; a method returning IEnumerator runs as a coroutine
		/// when asCoroutine. An exception is printed to stderr and the game goes on, as Unity logs it.
		/// </summary>
		static void Send(Behaviour target, string message, bool asCoroutine)
		{
			MethodInfo m = FindMethod(target.GetType(), message);
			if (m == null)
			{
				return;
			}
			object result;
			try
			{
				result = m.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (asCoroutine && routine != null && mb != null)
			{
				StartCoroutine(mb, routine);
			}
		}

		internal static void Awaken(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake", false);
			}
		}

		/// <summary>Sends OnEnable or OnDisable when the behaviour's liveness changes.</summary>
		internal static void SetLive(Behaviour b, bool live)
		{
			if (b.live == live || (live && !b.enabled))
			{
				return;
			}
			b.live = live;
			Send(b, live ? "OnEnable" : "OnDisable", false);
		}

		// Invokes

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new PendingInvoke { target = target, method = method, due = clock + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.Where(i => i.due <= clock + 0.0001).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(i))
				{
					continue;
				}
				if (i.target.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.repeat > 0f)
				{
					i.due += i.repeat;
				}
				else
				{
					invokes.Remove(i);
				}
				if (FindMethod(i.target.GetType(), i.method) == null)
				{
					Console.Error.WriteLine("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
					continue;
				}
				Send(i.target, i.method, false);
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (ReferenceEquals(owner.gameObject, null) || !owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList())
			{
				Finish(c);
			}
		}

		internal static void StopCoroutines(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb);
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		/// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine c)
		{
			object current;
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
				current = c.routine.Current;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				Finish(c);
				return;
			}
			c.frame = frameCount;
			if (current is IEnumerator && !(current is CustomYieldInstruction))
			{
				current = StartCoroutine(c.owner, (IEnumerator)current);
			}
			WaitForSeconds wait = current as WaitForSeconds;
			if (wait != null)
			{
				c.resumeAt = clock + wait.seconds;
			}
			c.waitFor = current;
		}

		static bool Ready(Coroutine c)
		{
			if (c.frame >= frameCount)
			{
				return false;
			}
			if (c.waitFor is WaitForSeconds)
			{
				return clock >= c.resumeAt - 0.0001;
			}
			if (c.waitFor is Coroutine)
			{
				return ((Coroutine)c.waitFor).done;
			}
			if (c.waitFor is AsyncOperation)
			{
				return ((AsyncOperation)c.waitFor).isDone;
			}
			if (c.waitFor is CustomYieldInstruction)
			{
				return !((CustomYieldInstruction)c.waitFor).keepWaiting;
			}
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
				{
					continue;
				}
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if (Ready(c))
				{
					Step(c);
				}
			}
		}

		// Destroying

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (t > 0f)
			{
				delayedDestroys.Add(new KeyValuePair<Object, double>(obj, clock + t));
			}
			else if (!toDestroy.Contains(obj))
			{
				toDestroy.Add(obj);
			}
		}

		static void DestroyPending()
		{
			foreach (KeyValuePair<Object, double> d in delayedDestroys.Where(d => d.Value <= clock + 0.0001).ToList())
			{
				delayedDestroys.Remove(d);
				if (!toDestroy.Contains(d.Key))
				{
					toDestroy.Add(d.Key);
				}
			}
			Object[] list = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in list)
			{
				DestroyNow(o);
			}
		}

		/// <summary>Destroys at once: a game object with its children, a component, or an asset.</summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				foreach (Component c in go.components.ToArray())
				{
					RemoveComponent(c);
				}
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				go.destroyed = true;
				go.transform.destroyed = true;
				Transform parent = go.transform.parentTransform;
				if (!ReferenceEquals(parent, null))
				{
					parent.children.Remove(go.transform);
				}
				objects.Remove(go);
			}
			else if (component is Transform)
			{
				Console.Error.WriteLine("Can't destroy Transform component of '" + component.name + "'.");
			}
			else if (component != null)
			{
				RemoveComponent(component);
				if (!ReferenceEquals(component.gameObject, null))
				{
					component.gameObject.components.Remove(component);
				}
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void RemoveComponent(Component c)
		{
			if (c is Transform || c.destroyed)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				SetLive(b, false);
				if (b.awoken)
				{
					Send(b, "OnDestroy", false);
				}
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(mb);
					CancelInvoke(mb, null);
				}
			}
			c.destroyed = true;
		}
	}
}

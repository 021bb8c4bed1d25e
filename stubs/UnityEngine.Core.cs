// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms, behaviours, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every object carries a destroyed flag, and the ==, != and bool operators treat a destroyed
	/// object as equal to null. A GameObject keeps its components in a list whose first entry is
	/// its own Transform, and in-scene objects register with EngineLoop. A change of activity or
	/// parent goes through ChangeHierarchy, which records activeInHierarchy for the whole subtree,
	/// applies the change, and then sends Awake, OnEnable or OnDisable through EngineLoop to each
	/// object whose state flipped. MonoBehaviour passes its invokes and coroutines on to
	/// EngineLoop.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// The object goes at the end of the frame (or t seconds of game time later); from then on it equals null.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (!IsNull(go))
			{
				// This stub marks the root of the hierarchy, so calling it on a child keeps the
				// child's whole tree. Unity instead applies DontDestroyOnLoad only to root objects
				// and logs a warning for a child.
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (ReferenceEquals(other, null))
			{
				return IsNull(this);
			}
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal readonly bool inScene;
		bool active = true;
		readonly Transform ownTransform;

		public GameObject(string name) : this(name, true)
		{
		}

		/// <summary>
		/// inScene false makes an asset (a loaded prefab): never active, never sent messages.
		/// </summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (inScene)
			{
				EngineLoop.objects.Add(this);
			}
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = ownTransform.parentTransform;
				return inScene && !destroyed && active && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (value != active)
			{
				ChangeHierarchy(() => active = value);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && activeInHierarchy)
			{
				EngineLoop.Awaken(b);
				if (activeInHierarchy)
				{
					EngineLoop.SetLive(b, true);
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.ownTransform.children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		/// <summary>
		/// Runs a change of activity or parent and sends Awake/OnEnable/OnDisable to every object of the hierarchy
		/// whose activeInHierarchy it changed.
		/// </summary>
		internal void ChangeHierarchy(Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(this, tree);
			List<bool> before = tree.ConvertAll(go => go.activeInHierarchy);
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				bool now = go.activeInHierarchy;
				if (now == before[i])
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || go.activeInHierarchy != now)
					{
						continue;
					}
					if (now)
					{
						EngineLoop.Awaken(b);
						if (go.activeInHierarchy)
						{
							EngineLoop.SetLive(b, true);
						}
					}
					else
					{
						EngineLoop.SetLive(b, false);
						EngineLoop.StopCoroutines(b);
					}
				}
			}
		}

		internal static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.ownTransform.children)
			{
				CollectTree(child.gameObject, tree);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return ReferenceEquals(owner, null) ? null : owner.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>Calls the method of that name on every behaviour of the object, at once.</summary>
		public void SendMessage(string methodName)
		{
			EngineLoop.SendToObject(owner, methodName);
		}

		public override string name
		{
			get { return ReferenceEquals(owner, null) ? base.name : owner.name; }
			set
			{
				if (ReferenceEquals(owner, null))
				{
					base.name = value;
				}
				else
				{
					owner.name = value;
				}
			}
		}

		/// <summary>
		/// What this component shows on screen as text (for EngineLoop.Describe); null when nothing.
		/// </summary>
		public virtual string ScreenText { get { return null; } }

		public T GetComponent<T>()
		{
			return ReferenceEquals(owner, null) ? default(T) : owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return ReferenceEquals(owner, null) ? default(T) : owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return ReferenceEquals(owner, null) ? new T[0] : owner.GetComponentsInChildren<T>(includeInactive);
		}
	}

	/// <summary>
	/// Position, scale and rotation are kept as plain values: position is the parent's position plus localPosition.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Vector3 position
		{
			// The parent's rotation and scale are ignored here, unlike Unity, which transforms
			// localPosition by them. For example, with the parent at (1,0,0) and scaled by 2, a
			// child at local (1,0,0) is placed at (2,0,0) here but at (3,0,0) in Unity.
			get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// This is always (0,0,1) in this stub, whatever the rotation, unlike Unity, where forward
		/// turns with the transform's rotation.
		/// </summary>
		public Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t.parentTransform, null))
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		/// <summary>
		/// Re-parenting keeps the world position, as Unity does.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (ReferenceEquals(value, parentTransform))
				{
					return;
				}
				Vector3 world = position;
				gameObject.ChangeHierarchy(() =>
				{
					if (!ReferenceEquals(parentTransform, null))
					{
						parentTransform.children.Remove(this);
					}
					parentTransform = value;
					if (!ReferenceEquals(value, null))
					{
						value.children.Add(this);
					}
				});
				position = world;
			}
		}

		/// <summary>
		/// A direct child by name, or a path of names separated by '/'.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.Find(c => c.name == part);
				if (ReferenceEquals(current, null))
				{
					return null;
				}
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// The angles are simply added to the stored Euler angles, unlike Unity, which composes
			// the new rotation with the current one in local space. The results therefore differ
			// once rotations about more than one axis are combined.
			localEulerAngles = localEulerAngles + new Vector3(xAngle, yAngle, zAngle);
		}

		public void ResetLocal()
		{
			localPosition = Vector3.zero;
			localEulerAngles = Vector3.zero;
			localScale = Vector3.one;
		}

		public void SetLocalPositionX(float x)
		{
			Vector3 p = localPosition;
			localPosition = new Vector3(x, p.y, p.z);
		}

		public void SetLocalPositionY(float y)
		{
			Vector3 p = localPosition;
			localPosition = new Vector3(p.x, y, p.z);
		}

		public void SetLocalPositionZ(float z)
		{
			Vector3 p = localPosition;
			localPosition = new Vector3(p.x, p.y, z);
		}

		public void SetLocalEulerY(float y)
		{
			Vector3 e = localEulerAngles;
			localEulerAngles = new Vector3(e.x, y, e.z);
		}

		public void SetPositionXY(Vector3 xy)
		{
			position = new Vector3(xy.x, xy.y, position.z);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken;
		internal bool started;
		/// <summary>OnEnable was sent and OnDisable not yet: the behaviour gets Update and the other messages.</summary>
		internal bool live;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if (!value)
				{
					EngineLoop.SetLive(this, false);
				}
				else if (awoken && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy)
				{
					EngineLoop.SetLive(this, true);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo method = EngineLoop.FindMethod(GetType(), methodName);
			if (method == null)
			{
				Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name + ".");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = method.Invoke(this, null) as IEnumerator;
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
			return StartCoroutine(routine);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal double resumeAt;
		internal int frame;
		internal bool done;
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

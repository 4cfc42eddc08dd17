// Stand-in for Unity's runtime (UnityEngine): objects, components, the life cycle, scenes, prefabs
// and a frame step on game time, without rendering. Only what this game's scripts call, plus the
// few members the host example drives it with (Engine). It is a stand-in, not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// As in Unity, a destroyed object tests false and equals null.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Takes effect at the end of the frame, with the whole hierarchy.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.toDestroy.Add(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Copy(original, go => { go.transform.position = position; go.transform.localRotation = rotation; });
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Engine.Copy(original, go => { });
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> prefabBuild;
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this, awoken = true };
			components.Add(transform);
			Engine.roots.Add(transform);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T) return c as T;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName)
		{
			// When no script defines the method, nothing happens here. Unity's default SendMessage
			// instead logs a missing-receiver error.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.Send(c, methodName);
		}
	}

	public class Component : Object
	{
		internal bool awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && !destroyed && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, null, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Schedule(this, methodName, null, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.timers.RemoveAll(t => t.target == (object)this && t.method == methodName);
		}

		/// <summary>Runs at once up to the first yield, as Unity does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(this, routine);
			return new Coroutine();
		}
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>The parent's world position plus the local one; rotation and scale are left out.</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Keeps the world position, as Unity does by default.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform == null) Engine.roots.Remove(this); else parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent == null) Engine.roots.Add(this); else newParent.children.Add(this);
			position = world;
		}

		public Transform FindChild(string childName)
		{
			return children.FirstOrDefault(c => c.name == childName);
		}
	}

	/// <summary>What the host drives: scenes, prefabs and the frame step.</summary>
	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour target;
			public string method;
			public IEnumerator routine;
			public double time;
			public float repeat;
		}

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static string levelToLoad;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Stack<List<Component>> building = new Stack<List<Component>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static IList<Transform> Roots { get { return roots.AsReadOnly(); } }

		/// <summary>Registers code that builds a scene; Application.LoadLevel(name) runs it.</summary>
		public static void AddScene(string name, Action build) { scenes[name] = build; }

		/// <summary>
		/// Registers code that builds one fresh copy; the prefab returned never wakes, and
		/// Resources.Load(name) returns it.
		/// </summary>
		public static GameObject AddPrefab(string name, Func<GameObject> build)
		{
			GameObject prefab = new GameObject(name) { prefabBuild = build };
			roots.Remove(prefab.transform);
			prefabs[name] = prefab;
			return prefab;
		}

		internal static GameObject Prefab(string name)
		{
			GameObject prefab;
			return prefabs.TryGetValue(name, out prefab) ? prefab : null;
		}

		internal static GameObject Copy(Object original, Action<GameObject> place)
		{
			GameObject prefab = original as GameObject;
			// Unity clones any object, including ones already in the scene. Here anything but a
			// registered prefab throws.
			if (prefab == null || prefab.prefabBuild == null)
				throw new NotSupportedException("Only registered prefabs can be instantiated: " + original);
			return Build(() =>
			{
				GameObject go = prefab.prefabBuild();
				go.name = prefab.name + "(Clone)";
				place(go);
				return go;
			});
		}

		/// <summary>Objects built by the code wake only when it is done, as serialized fields are set before Awake.</summary>
		internal static T Build<T>(Func<T> build)
		{
			building.Push(new List<Component>());
			T result;
			List<Component> built;
			try { result = build(); }
			finally { built = building.Pop(); }
			foreach (Component c in built) Wake(c);
			return result;
		}

		internal static void Added(Component c)
		{
			if (building.Count > 0) building.Peek().Add(c); else Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			Send(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool on)
		{
			if (building.Count > 0) return;
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (on && !c.awoken) Wake(c);
				else if (b != null && b.enabled && c.awoken) Send(c, on ? "OnEnable" : "OnDisable");
			}
			for (int i = 0; i < go.transform.childCount; i++)
				if (go.transform.GetChild(i).gameObject.activeSelf) ActiveChanged(go.transform.GetChild(i).gameObject, on);
		}

		/// <summary>Calls a message or method by name, private or public; an exception is logged, as Unity does.</summary>
		internal static void Send(Component c, string methodName)
		{
			MethodInfo m;
			Type type = c.GetType();
			if (!methods.TryGetValue((type, methodName), out m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, methodName)] = m;
			}
			if (m == null) return;
			// Only a parameterless method is invoked, and its return value is dropped. A Start or
			// other message written as an IEnumerator therefore never runs its body, whereas Unity
			// runs such a method as a coroutine.
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Schedule(MonoBehaviour target, string method, IEnumerator routine, double delay, float repeat)
		{
			timers.Add(new Timer { target = target, method = method, routine = routine, time = Time.now + delay, repeat = repeat });
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); return; }
			if (!more) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// Any yield other than WaitForSeconds resumes after no delay. A yielded Coroutine is
			// not waited for, unlike in Unity. A yield made in Start or Update resumes in this
			// same frame's RunTimers, whereas Unity resumes it in the next frame.
			Schedule(owner, null, routine, wait == null ? 0 : wait.seconds, -1);
		}

		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--) Step();
		}

		/// <summary>One frame of Time.deltaTime game time: Start, Update, invokes and coroutines, LateUpdate, then destruction and loading.</summary>
		public static void Step()
		{
			Time.now += Time.deltaTime;
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (Transform root in roots.ToArray()) Collect(root, live);
			foreach (MonoBehaviour b in live)
				if (Live(b) && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in live) if (Live(b)) Send(b, "Update");
			RunTimers();
			foreach (MonoBehaviour b in live) if (Live(b)) Send(b, "LateUpdate");
			Input.EndFrame();
			while (toDestroy.Count > 0)
			{
				List<Object> batch = toDestroy.ToList();
				toDestroy.Clear();
				DestroyNow(batch);
			}
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				// Every root is destroyed on a level load. Unity spares objects marked
				// DontDestroyOnLoad; no such marking exists in this stub.
				DestroyNow(roots.Select(r => (Object)r.gameObject).ToList());
				Build(() => { scenes[level](); return level; });
			}
		}

		static void Collect(Transform t, List<MonoBehaviour> live)
		{
			if (!t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components)
				if (c is MonoBehaviour && Live((MonoBehaviour)c)) live.Add((MonoBehaviour)c);
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), live);
		}

		static bool Live(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void RunTimers()
		{
			foreach (Timer t in timers.OrderBy(t => t.time).ToList())
			{
				while (timers.Contains(t) && t.time <= Time.now)
				{
					// A timer ends here only when its owner is destroyed. Unity also stops an
					// object's coroutines when that object is deactivated.
					if (!t.target)
						timers.Remove(t);
					else if (t.routine != null)
					{
						timers.Remove(t);
						Resume(t.target, t.routine);
					}
					else
					{
						if (t.repeat < 0) timers.Remove(t); else t.time += t.repeat;
						Send(t.target, t.method);
					}
				}
			}
		}

		static void DestroyNow(List<Object> batch)
		{
			List<Component> comps = new List<Component>();
			List<GameObject> gos = new List<GameObject>();
			foreach (Object o in batch)
			{
				if (o is GameObject) CollectAll(((GameObject)o).transform, comps, gos);
				else if (o is Component) comps.Add((Component)o);
			}
			comps = comps.Where(c => !c.destroyed).Distinct().ToList();
			foreach (Component c in comps)
			{
				Behaviour b = c as Behaviour;
				if (b != null && c.awoken && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
			}
			foreach (GameObject go in gos) go.destroyed = true;
			foreach (Component c in comps)
			{
				c.destroyed = true;
				if (c.awoken) Send(c, "OnDestroy");
				if (!gos.Contains(c.gameObject)) c.gameObject.components.Remove(c);
			}
			foreach (GameObject go in gos)
				if (go.transform.parent == null) roots.Remove(go.transform);
				else if (!go.transform.parent.destroyed) go.transform.parent = null;
			roots.RemoveAll(r => r.destroyed);
			timers.RemoveAll(t => !t.target);
		}

		static void CollectAll(Transform t, List<Component> comps, List<GameObject> gos)
		{
			if (t.destroyed) return;
			gos.Add(t.gameObject);
			comps.AddRange(t.gameObject.components);
			for (int i = 0; i < t.childCount; i++) CollectAll(t.GetChild(i), comps, gos);
		}
	}
}

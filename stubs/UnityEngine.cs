// Stand-in for the Unity engine's object model and player loop (UnityEngine): Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, coroutines, scenes and prefabs. The class Engine
// is the stand-in's own door for the example, which does the engine's part: it registers scenes
// and prefabs and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator == (Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

		/// <summary>Destroys the object, its children and their components at the end of the frame.</summary>
		public static void Destroy (Object obj)
		{
			if (obj is GameObject gameObject) Engine.toDestroy.Add (gameObject);
		}

		public static Object Instantiate (Object original)
		{
			return Engine.Build (((Prefab)original).build);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Build (() => {
				GameObject made = ((Prefab)original).build ();
				made.transform.position = position;
				return made;
			});
		}

		public static void DontDestroyOnLoad (Object target)
		{
			Engine.kept.Add (((GameObject)target).transform.root.gameObject);
		}
	}

	/// <summary>What Resources.Load hands out: builds a fresh copy each time it is instantiated.</summary>
	internal class Prefab : Object
	{
		internal Func<GameObject> build;
	}

	public class GameObject : Object
	{
		public Transform transform;
		public int layer;
		internal bool active = true;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			Engine.objects.Add (this);
			transform = new Transform { gameObject = this };
			components.Add (transform);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			if (active != value) Change (() => active = value);
		}

		/// <summary>Makes a change and tells each object below whose activity in the hierarchy it turned.</summary>
		internal void Change (Action change)
		{
			List<GameObject> subtree = Subtree ();
			bool[] wasActive = subtree.Select (o => o.activeInHierarchy).ToArray ();
			change ();
			for (int i = 0; i < subtree.Count; i++) {
				if (wasActive [i] != subtree [i].activeInHierarchy) Engine.Deliver (subtree [i], !wasActive [i]);
			}
		}

		internal List<GameObject> Subtree ()
		{
			var all = new List<GameObject> { this };
			foreach (Transform child in transform.children.ToArray ()) all.AddRange (child.gameObject.Subtree ());
			return all;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (Engine.building == 0 && activeInHierarchy) Engine.TurnOn (component);
			return component;
		}

		public T GetComponent<T> ()
		{
			foreach (Component component in components) if (component is T found) return found;
			return default (T);
		}

		/// <summary>The components on this object and on its active children, depth first.</summary>
		public T[] GetComponentsInChildren<T> ()
		{
			var found = new List<T> (components.OfType<T> ());
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeSelf) found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
			}
			return found.ToArray ();
		}

		/// <summary>The first active object of that name: those kept across scenes first, then the scene's.</summary>
		public static GameObject Find (string name)
		{
			return Engine.objects.Where (o => o.activeInHierarchy && o.name == name)
				.OrderBy (o => Engine.kept.Contains (o.transform.root.gameObject) ? 0 : 1).FirstOrDefault ();
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null, false); }
		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, true); }

		void SendMessage (string methodName, object value, bool withValue)
		{
			bool received = false;
			foreach (Component component in components.ToArray ()) received |= Engine.Call (component, methodName, value, withValue);
			if (!received) Debug.Log ("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, isOn, started;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				isEnabled = value;
				if (value && awoken && gameObject.activeInHierarchy) Engine.TurnOn (this);
				else if (!value) Engine.TurnOff (this);
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield at once; the frames resume it.</summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add (coroutine);
			Engine.Resume (coroutine);
			return coroutine;
		}
	}

	public enum Space { World, Self }

	/// <summary>World position is the parent's world position plus the local one.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);
		public Quaternion localRotation;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				gameObject.Change (() => {
					if (parentTransform != null) parentTransform.children.Remove (this);
					parentTransform = value;
					if (value != null) value.children.Add (this);
				});
				position = world;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public void Translate (Vector3 translation, Space relativeTo) { position = position + translation; }
	}

	/// <summary>
	/// The player loop: Awake and OnEnable once a scene or prefab is wholly built, Start before the
	/// first Update, coroutines, Destroy and scene loads at the end of the frame.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly HashSet<GameObject> kept = new HashSet<GameObject> ();
		internal static readonly List<GameObject> toDestroy = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static int building;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		internal static readonly Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab> ();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]> ();
		static string sceneToLoad;
		internal static AsyncOperation loading;

		/// <summary>The name of the scene on screen.</summary>
		public static string Scene { get; private set; }

		public static void RegisterScene (string name, Action build) { scenes [name] = build; }
		public static void RegisterPrefab (string name, Func<GameObject> build) { prefabs [name] = new Prefab { name = name, build = build }; }

		/// <summary>Active objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> ActiveObjects () { return objects.Where (o => o.activeInHierarchy).ToList (); }

		/// <summary>Builds objects with their fields set first; Awake and OnEnable run once it is all built.</summary>
		public static GameObject Build (Func<GameObject> build)
		{
			int firstNew = objects.Count;
			building++;
			GameObject made;
			try { made = build (); } finally { building--; }
			if (building == 0) {
				foreach (GameObject o in objects.Skip (firstNew).ToList ()) {
					if (o.activeInHierarchy) Deliver (o, true);
				}
			}
			return made;
		}

		internal static void LoadScene (string name) { sceneToLoad = name; }

		/// <summary>One frame of 1/30 s: Start, Update, coroutines, then Destroy and scene loads.</summary>
		public static void Frame ()
		{
			Time.frameCount++;
			foreach (Component c in AllComponents ()) {
				if (c.isOn && !c.started && !c.destroyed) {
					c.started = true;
					Call (c, "Start", null, false);
				}
			}
			foreach (Component c in AllComponents ()) {
				if (c.isOn && c.started && !c.destroyed) Call (c, "Update", null, false);
			}
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				if (coroutines.Contains (coroutine) && Time.time >= coroutine.wakeAt) Resume (coroutine);
			}
			foreach (GameObject o in toDestroy.ToArray ()) DestroyNow (o);
			toDestroy.Clear ();
			if (sceneToLoad != null) {
				foreach (GameObject o in objects.Where (o => o.transform.parent == null && !kept.Contains (o)).ToList ()) DestroyNow (o);
				Scene = sceneToLoad;
				sceneToLoad = null;
				Build (() => { scenes [Scene] (); return null; });
				if (loading != null) loading.isDone = true;
				loading = null;
			}
		}

		static List<Component> AllComponents ()
		{
			return objects.SelectMany (o => o.components).ToList ();
		}

		static void DestroyNow (GameObject gameObject)
		{
			if (gameObject.destroyed) return;
			gameObject.SetActive (false);
			gameObject.transform.parent = null;
			foreach (GameObject o in gameObject.Subtree ()) {
				o.destroyed = true;
				foreach (Component c in o.components) c.destroyed = true;
				objects.Remove (o);
			}
			kept.Remove (gameObject);
			coroutines.RemoveAll (c => c.owner.destroyed);
		}

		/// <summary>The object has just become active (on) or inactive in the hierarchy.</summary>
		internal static void Deliver (GameObject gameObject, bool on)
		{
			if (building > 0) return;
			foreach (Component c in gameObject.components.ToArray ()) {
				if (on && gameObject.activeInHierarchy) TurnOn (c);
				else if (!on) TurnOff (c);
			}
			if (!on) coroutines.RemoveAll (c => c.owner.gameObject == gameObject);
		}

		internal static void TurnOn (Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Call (c, "Awake", null, false);
			}
			if (!c.isOn && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy) {
				c.isOn = true;
				Call (c, "OnEnable", null, false);
			}
		}

		internal static void TurnOff (Component c)
		{
			if (c.isOn) {
				c.isOn = false;
				Call (c, "OnDisable", null, false);
			}
		}

		internal static void Resume (Coroutine coroutine)
		{
			bool more;
			try { more = coroutine.routine.MoveNext (); }
			catch (Exception e) { Report (e, coroutine.owner, "coroutine"); more = false; }
			if (!more) {
				coroutines.Remove (coroutine);
				return;
			}
			var wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.wakeAt = Time.time + (wait == null ? Time.FrameLength / 2 : wait.seconds);
		}

		/// <summary>
		/// Calls a message by name, in any visibility, looked up in the component's class and then in
		/// its base classes; with a value, a method that takes one is preferred.
		/// </summary>
		internal static bool Call (Component c, string name, object value, bool withValue)
		{
			if (!methods.TryGetValue ((c.GetType (), name), out MethodInfo[] found)) {
				found = null;
				for (Type t = c.GetType (); t != null && found == null; t = t.BaseType) {
					MethodInfo[] declared = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where (m => m.Name == name && m.GetParameters ().Length <= 1).ToArray ();
					if (declared.Length > 0) found = declared;
				}
				methods [(c.GetType (), name)] = found;
			}
			if (found == null) return false;
			MethodInfo method = found.FirstOrDefault (m => m.GetParameters ().Length == (withValue ? 1 : 0)) ?? found [0];
			try { method.Invoke (c, method.GetParameters ().Length == 1 ? new [] { value } : null); }
			catch (TargetInvocationException e) { Report (e.InnerException, c, name); }
			return true;
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		static void Report (Exception e, Component c, string where)
		{
			Console.WriteLine ("Exception in " + c.GetType ().Name + "." + where + ": " + e.GetType ().Name + ": " + e.Message);
		}
	}
}

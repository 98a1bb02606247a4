// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components
// and behaviours, headless. Messages and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed, pendingDestroy, keepOnLoad;
		static int lastId;
		internal readonly int id = ++lastId;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator == (Object a, Object b) {
			// A destroyed object counts as null, as in Unity, but here two different destroyed
			// objects also compare equal to each other, where Unity still compares their
			// references.
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate (Object original) {
			return Engine.Clone(original, null, null);
		}
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Engine.Clone(original, position, rotation);
		}
		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Clone(original, null, null); }

		public static void Destroy (Object obj) { Destroy(obj, 0); }
		public static void Destroy (Object obj, float t) {
			if (obj == null) return;
			if (t > 0) Engine.Schedule(t, () => Destroy(obj, 0));
			else Engine.MarkDestroy(obj);
		}
		public static void DestroyImmediate (Object obj) {
			if (obj != null) Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad (Object obj) {
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			// Marks the root of the object's hierarchy, so a child or a component on a child keeps
			// its whole tree. Unity only accepts root objects or components on them and warns
			// otherwise.
			go.transform.root.gameObject.keepOnLoad = true;
		}
		public static T FindObjectOfType<T> () where T : Object {
			foreach (GameObject go in Engine.Live()) {
				T c = go.GetComponent<T>();
				if (c != null && go.activeInHierarchy) return c;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool selfActive = true, isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this("New Game Object") { }
		public GameObject (string name) {
			this.name = name;
			isAsset = Engine.buildingAssets;
			components.Add(new Transform { gameObject = this });
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy {
			get { return selfActive && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive (bool value) {
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}
		public T AddComponent<T> () where T : Component, new() { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.type) == null) AddComponent(r.type);
			}
			Engine.Added(c);
			return c;
		}
		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T> () {
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T> () { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage (string method, object value, SendMessageOptions options) {
			if (!Engine.Send(this, method, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		public static GameObject Find (string name) {
			if (name.Contains("/")) {
				foreach (GameObject go in Engine.Live()) {
					if (go.transform.parent != null || !go.activeInHierarchy) continue;
					Transform t = go.transform.Find(name);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.Live()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined simply gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject go in Engine.Live()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Component GetComponent (Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T> () { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		/// <summary>
		/// Every ancestor is checked whether or not its object is active, while Unity's overload
		/// without includeInactive returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T> () {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		internal virtual void Tick (float dt) { }
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				Changed();
				Engine.EnabledChanged(this);
			}
		}
		internal virtual void Changed () { }
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	/// <summary>Yield instruction of a started coroutine: waits until it ends.</summary>
	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal bool done;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
	}
	public class YieldInstruction { }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine (string methodName, object value) {
			object r = Engine.Invoke(this, methodName, value);
			return r is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)r) : null;
		}

		public void Invoke (string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke () { Engine.CancelInvoke(this, null); }
		public void CancelInvoke (string methodName) { Engine.CancelInvoke(this, methodName); }
		public static void print (object message) { Debug.Log(message); }
	}
}

// Stand-in for the game engine's runtime (UnityEngine), headless: the frame loop, messages by
// name, coroutines, Invoke, Instantiate, Destroy and scene loading. Not part of the engine's API:
// the start (host/) drives it through Engine.LoadScene and Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>While true, new game objects are prefabs: they get no messages and are not found.</summary>
		public static bool buildingAssets;
		public static bool quit;

		static List<GameObject> objects = new List<GameObject>();
		static List<Component> toAwake = new List<Component>();
		static int loading;
		static List<Object> toDestroy = new List<Object>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static string pendingScene;
		static int pendingFrame;
		static AsyncOperation pendingOp;
		static float fixedTime;
		internal static List<Component> ticking = new List<Component>();

		class Timer {
			public MonoBehaviour owner;
			public string method;
			public Action action;
			public float due, repeat;
			public bool done;
		}

		internal class Resume { public float at = -1; public object wait; }

		/// <summary>Registers a scene builder; build indices follow the order of registration.</summary>
		public static void AddScene (string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>Empties the world: every object, timer and scene load (a fresh start for a test).</summary>
		public static void Reset () {
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); toAwake.Clear(); toDestroy.Clear(); routines.Clear(); timers.Clear(); ticking.Clear();
			pendingScene = null; pendingOp = null; quit = false; fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
		}

		internal static void Register (GameObject go) { if (!go.isAsset) objects.Add(go); }

		public static List<GameObject> Live () {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects) if (!go.destroyed) list.Add(go);
			return list;
		}

		// ---- Scenes ----

		public static string loadedScene;

		internal static AsyncOperation RequestLoad (string name, int index, bool async) {
			if (name == null) {
				// A build index of 0 is refused here, and index n builds the n-th registered
				// scene. This differs from Unity, where build index 0 is the first scene of the
				// build.
				if (index < 1 || index > scenes.Count) { Debug.LogError("Scene index " + index + " is not in the build"); return new AsyncOperation(); }
				name = scenes[index - 1].Key;
			}
			pendingScene = name;
			pendingFrame = Time.frameCount + (async ? 1 : 0);
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		/// <summary>Destroys what is not kept on load and builds the named scene.</summary>
		public static void LoadScene (string name) {
			int i = scenes.FindIndex(s => s.Key == name);
			if (i < 0) { Debug.LogError("Scene '" + name + "' is not in the build"); return; }
			foreach (GameObject go in Live()) {
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
			}
			objects.RemoveAll(o => o.destroyed);
			loadedScene = name;
			Console.WriteLine("-- scene " + name);
			loading++;
			try { scenes[i].Value(); }
			finally { loading--; }
			Flush();
		}

		// ---- Frame loop ----

		/// <summary>Runs one frame of the given real duration.</summary>
		public static void Step (float realDelta) {
			Time.BeginFrame(realDelta);
			RunStarts();
			fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			RunStarts();
			Broadcast("Update");
			foreach (Component c in ticking.ToArray()) {
				if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.Tick(Time.deltaTime);
			}
			RunTimers();
			RunRoutines();
			Broadcast("LateUpdate");
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			Input.EndFrame();
			if (pendingScene != null && Time.frameCount >= pendingFrame) {
				string name = pendingScene;
				AsyncOperation op = pendingOp;
				pendingScene = null;
				LoadScene(name);
				op.isDone = true;
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours () {
			foreach (GameObject go in Live()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.awoken && mb.isEnabled && go.activeInHierarchy) yield return mb;
				}
			}
		}

		static void RunStarts () {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started) continue;
				mb.started = true;
				object r = Invoke(mb, "Start", null);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
			}
		}

		static void Broadcast (string message) {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started) Invoke(mb, message, null);
			}
		}

		// ---- Messages ----

		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		/// <summary>The methods of that name on the most derived type that declares one.</summary>
		static MethodInfo[] Methods (Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name) list.Add(m);
				}
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls the named method on the component, with the value when it takes one.</summary>
		internal static object Invoke (Component c, string name, object value) {
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo m = null;
			foreach (MethodInfo cand in ms) {
				ParameterInfo[] ps = cand.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) { m = cand; break; }
				if (ps.Length == 0 && m == null) m = cand;
				if (ps.Length == 1 && value == null && m == null && !ps[0].ParameterType.IsValueType) m = cand;
			}
			if (m == null) m = ms[0];
			ParameterInfo[] mp = m.GetParameters();
			object[] args = new object[mp.Length];
			for (int i = 0; i < mp.Length; i++) {
				args[i] = i == 0 && value != null ? value : mp[i].HasDefaultValue ? mp[i].DefaultValue : null;
				if (args[i] == null && mp[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(mp[i].ParameterType);
				else if (args[i] != null && !mp[i].ParameterType.IsInstanceOfType(args[i])) args[i] = Convert.ChangeType(args[i], mp[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			}
			try {
				return m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException, c.GetType().Name + "." + name);
				return null;
			}
		}

		internal static void Report (Exception e, string where) {
			Console.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
			string trace = e.StackTrace ?? "";
			foreach (string line in trace.Split('\n')) {
				if (line.Contains("UnityEngine.Engine") || line.Contains("System.Reflection")) continue;
				Console.WriteLine("  " + line.Trim());
			}
		}

		/// <summary>Sends a message to every behaviour of the object that has the method.</summary>
		public static bool Send (GameObject go, string name, object value, bool includeInactive = false) {
			if (go == null || (!includeInactive && !go.activeInHierarchy)) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed && Methods(c.GetType(), name).Length > 0) {
					any = true;
					object r = Invoke(c, name, value);
					if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
				}
			}
			return any;
		}

		// ---- Awake, OnEnable, OnDisable ----

		internal static void Added (Component c) {
			if (c is Behaviour && c.GetType().GetCustomAttributes(typeof(TickAttribute), true).Length > 0) ticking.Add(c);
			if (!(c is MonoBehaviour)) return;
			if (loading > 0) toAwake.Add(c);
			else Wake((MonoBehaviour)c);
		}

		static void Wake (MonoBehaviour mb) {
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) {
				mb.awoken = true;
				Invoke(mb, "Awake", null);
			}
			if (mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable", null);
		}

		static void Flush () {
			while (toAwake.Count > 0 && loading == 0) {
				List<Component> list = new List<Component>(toAwake);
				toAwake.Clear();
				foreach (Component c in list) if (!((MonoBehaviour)c).awoken) Wake((MonoBehaviour)c);
			}
		}

		static List<MonoBehaviour> TreeBehaviours (GameObject go) {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			go.transform.Collect(list, true, false);
			return list;
		}

		internal static void ActivationChanged (GameObject go, bool nowActive) {
			foreach (MonoBehaviour mb in TreeBehaviours(go)) {
				if (mb.gameObject.activeInHierarchy != nowActive) continue;
				if (nowActive) {
					if (loading > 0) toAwake.Add(mb);
					else Wake(mb);
				} else {
					StopRoutines(mb);
					if (mb.awoken && mb.isEnabled) Invoke(mb, "OnDisable", null);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b) {
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			Invoke(mb, mb.isEnabled ? "OnEnable" : "OnDisable", null);
		}

		// ---- Instantiate ----

		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation) {
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			loading++;
			GameObject copy;
			try {
				copy = CloneTree(src, map);
				copy.name = src.name + "(Clone)";
				copy.transform.localPosition = position ?? src.transform.localPosition;
				copy.transform.localRotation = rotation ?? src.transform.localRotation;
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				}
			} finally { loading--; }
			Flush();
			return map[original];
		}

		static GameObject CloneTree (GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.selfActive = src.selfActive;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				if (n is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
				map[c] = n;
				Added(n);
			}
			foreach (Transform child in st.children) {
				if (child.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentT = t;
				Transform.version++;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static bool Serialized (FieldInfo f) {
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly && f.DeclaringType.Namespace == "UnityEngine" && !f.IsPublic) return false;
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static void CopyFields (object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f)) continue;
					object v;
					if (CopyValue(f.GetValue(from), f.FieldType, map, out v)) f.SetValue(to, v);
				}
			}
		}

		static bool CopyValue (object v, Type type, Dictionary<Object, Object> map, out object result) {
			result = v;
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object) {
				Object mapped;
				if (map.TryGetValue((Object)v, out mapped)) result = mapped;
				return true;
			}
			if (type.IsValueType) return true;
			if (type.IsArray) {
				Array a = (Array)v, n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e;
					if (CopyValue(a.GetValue(i), type.GetElementType(), map, out e)) n.SetValue(e, i);
				}
				result = n;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList a = (IList)v, n = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (object item in a) {
					object e;
					CopyValue(item, et, map, out e);
					n.Add(e);
				}
				result = n;
				return true;
			}
			if (type.IsSerializable && type.IsClass) {
				object n = Activator.CreateInstance(type, true);
				// Only the public fields of a nested serializable class are copied here. Unity
				// also copies its private fields marked [SerializeField].
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					object e;
					if (CopyValue(f.GetValue(v), f.FieldType, map, out e)) f.SetValue(n, e);
				}
				result = n;
				return true;
			}
			return false;
		}

		// ---- Destroy ----

		internal static void MarkDestroy (Object obj) {
			if (obj.pendingDestroy) return;
			obj.pendingDestroy = true;
			toDestroy.Add(obj);
		}

		internal static void DestroyNow (Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.destroyed = true;
				return;
			}
			Component comp = (Component)obj;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			DestroyComponent(comp);
			comp.gameObject.components.Remove(comp);
		}

		static void DestroyComponent (Component c) {
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				StopRoutines(mb);
				if (mb.awoken && mb.isEnabled && mb.gameObject.activeInHierarchy) Invoke(mb, "OnDisable", null);
				if (mb.awoken) Invoke(mb, "OnDestroy", null);
			}
			c.destroyed = true;
			ticking.Remove(c);
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			Advance(co);
			if (!co.done) routines.Add(co);
			return co;
		}

		static Dictionary<Coroutine, Resume> waits = new Dictionary<Coroutine, Resume>();

		static void Advance (Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e, co.owner.GetType().Name + " coroutine"); more = false; co.stack.Clear(); }
				if (!more) {
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				Resume r = new Resume();
				if (y is WaitForSeconds) r.at = Time.time + ((WaitForSeconds)y).seconds;
				else r.wait = y;
				waits[co] = r;
				return;
			}
		}

		static void Finish (Coroutine co) {
			co.done = true;
			co.owner.coroutines.Remove(co);
			waits.Remove(co);
		}

		static void StopRoutines (MonoBehaviour mb) {
			foreach (Coroutine c in mb.coroutines.ToArray()) Finish(c);
		}

		static void RunRoutines () {
			foreach (Coroutine co in routines.ToArray()) {
				if (co.done || co.owner.destroyed) { Finish(co); continue; }
				Resume r;
				if (waits.TryGetValue(co, out r)) {
					if (r.at >= 0 && Time.time < r.at) continue;
					if (r.wait is Coroutine && !((Coroutine)r.wait).done) continue;
					if (r.wait is AsyncOperation && !((AsyncOperation)r.wait).isDone) continue;
				}
				Advance(co);
			}
			routines.RemoveAll(c => c.done);
		}

		// ---- Invoke and timers ----

		internal static void AddInvoke (MonoBehaviour mb, string method, float time, float repeat) {
			timers.Add(new Timer { owner = mb, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void Schedule (float time, Action action) {
			timers.Add(new Timer { action = action, due = Time.time + time, repeat = -1 });
		}

		internal static void CancelInvoke (MonoBehaviour mb, string method) {
			foreach (Timer t in timers) if (t.owner == mb && (method == null || t.method == method)) t.done = true;
		}

		static void RunTimers () {
			foreach (Timer t in timers.ToArray()) {
				if (t.done || Time.time < t.due) continue;
				if ((object)t.owner != null && t.owner.destroyed) { t.done = true; continue; }
				if (t.repeat > 0) t.due += t.repeat; else t.done = true;
				if (t.action != null) t.action();
				else Send(t.owner, t.method);
			}
			timers.RemoveAll(t => t.done);
		}

		static void Send (MonoBehaviour mb, string method) {
			object r = Invoke(mb, method, null);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
		}
	}

	/// <summary>Marks an engine component that the stand-in steps each frame (Component.Tick).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal class TickAttribute : Attribute { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		/// <summary>
		/// Here allowSceneActivation is only stored: the pending scene still loads and isDone still
		/// turns true. In Unity, false holds the load at progress 0.9 with isDone false.
		/// </summary>
		public bool allowSceneActivation { get; set; }
		/// <summary>
		/// Progress reads 0.9 from the request until the scene is built, then 1. In Unity it rises
		/// from 0 while the scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0.9f; } }
	}
}

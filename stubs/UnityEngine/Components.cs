// Stand-in for the game engine's built-in components (UnityEngine), headless: cameras with a
// top-down mapping, renderers and materials that keep their values, audio and particles that
// play nothing, animation parameters and clip events, and a navigation agent that moves straight.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	/// <summary>Looks straight down: screen point (x, y) is world point (x, z).</summary>
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1;
		public DepthTextureMode depthTextureMode;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public Ray ScreenPointToRay (Vector3 p) { return new Ray(new Vector3(p.x, 100, p.y), Vector3.down); }
		public Vector3 WorldToScreenPoint (Vector3 w) { return new Vector3(w.x, w.z, w.y); }
		public Vector3 ScreenToWorldPoint (Vector3 s) { return new Vector3(s.x, s.z, s.y); }
	}

	public class Material : Object {
		public Color color = Color.white;
		public int renderQueue;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material () { }
		public Material (Material source) {
			name = source.name;
			color = source.color;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public Color GetColor (string property) { Color c; return colors.TryGetValue(property, out c) ? c : color; }
		public void SetColor (string property, Color c) { colors[property] = c; }
		public void SetTextureOffset (string property, Vector2 offset) { offsets[property] = offset; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		Material instance;
		/// <summary>This renderer's own copy of its material.</summary>
		public Material material {
			get { if (instance == null) instance = new Material(sharedMaterial); return instance; }
			set { instance = value; }
		}
		public Material[] materials { get { return new Material[] { material }; } }
	}
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component {
		public bool playOnAwake;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
	}

	public class AudioClip : Object {
		public float length = 1;
	}

	/// <summary>Plays nothing; keeps its clip, volume and mute, and plays for the clip's length.</summary>
	[Tick]
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop, playOnAwake;
		float left;
		public bool isPlaying { get { return left > 0; } }
		public void Play () { left = loop || clip == null ? float.PositiveInfinity : clip.length; }
		public void Stop () { left = 0; }
		internal override void Tick (float dt) { if (left > 0) left -= dt; }
	}

	/// <summary>
	/// An event that an animation clip carries: when the parameter (or the clip of that name)
	/// starts, the function is called on the object with the argument after the delay, and again
	/// every loop seconds while the parameter holds. With reset, firing sets the parameter back.
	/// </summary>
	[Serializable]
	public class ClipEvent {
		public string trigger, function;
		public float delay, loop;
		public int argument;
		public bool reset;
	}

	[Tick]
	public class Animator : Behaviour {
		public float speed = 1;
		public List<ClipEvent> clipEvents = new List<ClipEvent>();
		public Vector3 rootPosition { get; set; }
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		Dictionary<ClipEvent, float> running = new Dictionary<ClipEvent, float>();

		public void SetBool (string name, bool value) { Set(name, value); }
		public void SetFloat (string name, float value) { Set(name, value); }
		public void SetInteger (string name, int value) { Set(name, value); }
		public int GetInteger (string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }

		bool Holds (string name) {
			object v;
			if (!parameters.TryGetValue(name, out v)) return false;
			return v is bool ? (bool)v : v is int ? (int)v != 0 : (float)v != 0;
		}

		void Set (string name, object value) {
			bool was = Holds(name);
			parameters[name] = value;
			if (was || !Holds(name)) return;
			foreach (ClipEvent e in clipEvents) if (e.trigger == name && !running.ContainsKey(e)) running[e] = e.delay;
		}

		internal override void Tick (float dt) {
			foreach (ClipEvent e in new List<ClipEvent>(running.Keys)) {
				if (!running.ContainsKey(e)) continue;
				float left = running[e] - dt * speed;
				if (left > 0) { running[e] = left; continue; }
				if (e.loop > 0 && Holds(e.trigger)) running[e] = left + e.loop;
				else running.Remove(e);
				if (e.reset) parameters[e.trigger] = parameters[e.trigger] is bool ? (object)false : parameters[e.trigger] is int ? (object)0 : (object)0f;
				Engine.Send(gameObject, e.function, e.argument);
			}
		}
	}

	public class AnimationState {
		public float speed = 1;
	}

	/// <summary>Legacy clips: Play starts the clip's events (ClipEvent.trigger is the clip name).</summary>
	[Tick]
	public class Animation : Behaviour {
		public string clip = "Idle";
		public List<ClipEvent> clipEvents = new List<ClipEvent>();
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<KeyValuePair<ClipEvent, float>> pending = new List<KeyValuePair<ClipEvent, float>>();
		string playing;

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool isPlaying { get { return playing != null; } }
		public bool Play () { return Play(clip); }
		public bool Play (string name) {
			if (playing == name && pending.Exists(p => p.Key.trigger == name)) return true;	// a clip still playing does not rewind
			playing = name;
			pending.RemoveAll(p => p.Key.trigger == name);
			foreach (ClipEvent e in clipEvents) if (e.trigger == name) pending.Add(new KeyValuePair<ClipEvent, float>(e, e.delay));
			return true;
		}
		public void Stop () { playing = null; pending.Clear(); }

		internal override void Tick (float dt) {
			for (int i = 0; i < pending.Count; i++) {
				ClipEvent e = pending[i].Key;
				float left = pending[i].Value - dt * this[e.trigger].speed;
				if (left > 0) { pending[i] = new KeyValuePair<ClipEvent, float>(e, left); continue; }
				pending.RemoveAt(i--);
				Engine.Send(gameObject, e.function, e.argument);
			}
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath {
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status;
	}

	/// <summary>Moves its object in a straight line to the destination at its speed.</summary>
	[Tick]
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f, stoppingDistance;
		public bool updateRotation = true;
		Vector3 target;
		bool hasTarget, stopped;
		Vector3 moved;

		public Vector3 destination {
			get { return hasTarget ? target : transform.position; }
			set { SetDestination(value); }
		}
		public bool SetDestination (Vector3 p) { target = p; hasTarget = true; return true; }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return hasTarget ? Flat(target - transform.position).magnitude : 0; } }
		public Vector3 velocity { get { return moved; } }
		// The agent moves its object itself, so its simulated position is the object's
		public Vector3 nextPosition { get { return transform.position; } }
		public Vector3 desiredVelocity { get { return hasTarget && !stopped ? Flat(target - transform.position).normalized * speed : Vector3.zero; } }
		public void Stop () { stopped = true; moved = Vector3.zero; }
		public void Resume () { stopped = false; }
		public void ResetPath () { hasTarget = false; stopped = false; moved = Vector3.zero; }
		// Turned off or on, the agent leaves the navigation mesh or comes back to it without a path
		internal override void Changed () { ResetPath(); }
		public bool CalculatePath (Vector3 p, NavMeshPath path) {
			path.corners = new Vector3[] { transform.position, p };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		static Vector3 Flat (Vector3 v) { return new Vector3(v.x, 0, v.z); }

		internal override void Tick (float dt) {
			moved = Vector3.zero;
			if (!hasTarget || stopped || dt <= 0) return;
			Vector3 pos = transform.position, to = Flat(target - pos);
			float dist = to.magnitude;
			if (dist <= stoppingDistance && stoppingDistance > 0) return;
			float step = speed * dt;
			Vector3 next = step >= dist ? new Vector3(target.x, pos.y, target.z) : pos + to / dist * step;
			moved = (next - pos) / dt;
			transform.position = next;
			if (updateRotation && dist > 0) transform.rotation = Quaternion.LookRotation(to);
		}
	}
}

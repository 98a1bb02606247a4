// The start's small helpers for the scene builders: objects in the hierarchy, widgets, colliders,
// prefabs and the data files. Art is a blank placeholder (a sprite is its name).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Host {
	public static class Build {
		/// <summary>A new object under the parent (null: a root) at a local position, with tag and layer.</summary>
		public static GameObject Obj (string name, GameObject parent = null, string tag = null, string layer = null) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (tag != null) go.tag = tag;
			if (layer != null) go.layer = LayerMask.NameToLayer(layer);
			return go;
		}

		public static GameObject At (this GameObject go, float x, float y, float z) {
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static GameObject Inactive (this GameObject go) {
			go.SetActive(false);
			return go;
		}

		public static T Add<T> (this GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

		public static UILabel Label (string name, GameObject parent, string text = "") {
			UILabel l = Obj(name, parent).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		public static UISprite Sprite (string name, GameObject parent, string spriteName = "") {
			UISprite s = Obj(name, parent).AddComponent<UISprite>();
			s.spriteName = spriteName;
			return s;
		}

		/// <summary>A tappable UI object: a sprite with a collider that UICamera hits.</summary>
		public static GameObject Button (string name, GameObject parent, string spriteName = "") {
			GameObject go = Sprite(name, parent, spriteName).gameObject;
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.layer = LayerMask.NameToLayer("GUI");
			return go;
		}

		/// <summary>Wires the button's tap to a method of the target (with the argument, if it takes one), as its button event would.</summary>
		public static GameObject OnClick (this GameObject button, MonoBehaviour target, string method, UnityEngine.Object argument = null) {
			ButtonEvents events = button.AddComponent<ButtonEvents>();
			events.target = target;
			events.onClick = method;
			events.argument = argument;
			return button;
		}

		/// <summary>Wires the button's press and release to methods of the target, as its event trigger would.</summary>
		public static GameObject OnPress (this GameObject button, MonoBehaviour target, string press, string release = null) {
			ButtonEvents events = button.AddComponent<ButtonEvents>();
			events.target = target;
			events.onPress = press;
			events.onRelease = release;
			return button;
		}

		public static BoxCollider Box (GameObject go, Vector3 size, bool trigger = false) {
			BoxCollider b = go.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		public static SphereCollider Sphere (GameObject go, float radius, bool trigger = true) {
			SphereCollider s = go.AddComponent<SphereCollider>();
			s.radius = radius;
			s.isTrigger = trigger;
			return s;
		}

		/// <summary>Builds a prefab: its objects get no messages until Instantiate clones them.</summary>
		public static GameObject Prefab (Func<GameObject> make) {
			bool was = Engine.buildingAssets;
			Engine.buildingAssets = true;
			try { return make(); }
			finally { Engine.buildingAssets = was; }
		}

		/// <summary>A data file of src/Data (copied beside the program) as a text asset.</summary>
		public static TextAsset Data (string file) {
			TextAsset t = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
			t.name = Path.GetFileNameWithoutExtension(file);
			return t;
		}

		/// <summary>A clip event (ClipEvent) that the prefab's animation would carry.</summary>
		public static ClipEvent Clip (string trigger, float delay, string function, int argument = 0, float loop = 0, bool reset = false) {
			return new ClipEvent { trigger = trigger, delay = delay, function = function, argument = argument, loop = loop, reset = reset };
		}
	}

	/// <summary>
	/// A button's event lists as the scene wires them (NGUI's button and event trigger): the method
	/// of the target script that a tap, a press and a release of the button call.
	/// </summary>
	public class ButtonEvents : MonoBehaviour {
		public MonoBehaviour target;
		public string onClick, onPress, onRelease;
		public UnityEngine.Object argument;

		void OnClick () { Call(onClick); }

		void OnPress (bool pressed) { Call(pressed ? onPress : onRelease); }

		void Call (string method) {
			if (method == null) return;
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { argument }, null);
		}
	}
}

// Stand-in for the game engine's Transform (UnityEngine): the object hierarchy with local
// position, rotation and scale, and world values derived from the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Derives world position, rotation and scale from the parent chain and caches them per
	/// transform. The cache holds until a single static version moves on, and any local change or
	/// reparenting anywhere bumps it, so one change makes every transform recompute on its next
	/// read.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos, scale = Vector3.one, worldPos, worldScale;
		Quaternion localRot = Quaternion.identity, worldRot;
		// Any change of a local value or a parent bumps the version; world values are kept until then
		internal static int version;
		int worldVersion = -1;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; version++; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; version++; } }
		public Vector3 localScale { get { return scale; } set { scale = value; version++; } }

		void Refresh () {
			if (worldVersion == version) return;
			if (parentT == null) { worldPos = localPos; worldRot = localRot; worldScale = scale; }
			else {
				parentT.Refresh();
				worldRot = parentT.worldRot * localRot;
				worldScale = Vector3.Scale(parentT.worldScale, scale);
				worldPos = parentT.worldPos + parentT.worldRot * Vector3.Scale(parentT.worldScale, localPos);
			}
			worldVersion = version;
		}

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}
		public void SetParent (Transform p) { SetParent(p, true); }
		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			version++;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
		}
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator () { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 lossyScale { get { Refresh(); return worldScale; } }
		public Vector3 position {
			get { Refresh(); return worldPos; }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { Refresh(); return worldRot; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection (Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt (Vector3 target) {
			if ((target - position).sqrMagnitude > 0) rotation = Quaternion.LookRotation(target - position);
		}

		/// <summary>Finds a child by name, or by a path of names (A/B).</summary>
		public Transform Find (string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild (string path) { return Find(path); }

		internal void Collect<T> (List<T> list, bool includeInactive, bool first) {
			if (!includeInactive && !gameObject.activeInHierarchy) return;
			foreach (Component c in gameObject.components) {
				if (c is T && !c.destroyed) { list.Add((T)(object)c); if (first) return; }
			}
			foreach (Transform child in children) {
				child.Collect(list, includeInactive, first);
				if (first && list.Count > 0) return;
			}
		}
		public new T GetComponentInChildren<T> () {
			List<T> list = new List<T>();
			Collect(list, false, true);
			return list.Count > 0 ? list[0] : default(T);
		}
		public new T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(list, includeInactive, false);
			return list.ToArray();
		}
	}
}

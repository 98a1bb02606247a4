// Stand-in for the NGUI widget library: the UI event camera, the drag-and-drop item and NGUITools.
// The host delivers the player's taps, presses, drags and releases on UI objects through
// UICamera's static methods (Click, Press, Drag, Release), which send the objects NGUI's messages
// by SendMessage.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends UI objects the touch messages (OnPress, OnDrag, OnDrop, OnClick) and keeps what their
/// handlers read: the current touch, the hit under it and the camera that draws the UI (the camera
/// carrying an enabled UICamera, else the main camera). Only objects with a collider are hit.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour {
	public enum ClickNotification { None, Always, BasedOnDelta }

	/// <summary>
	/// The pointer's touch from press to release: screen position, move since the press, the
	/// pressed object, and whether its release still clicks.
	/// </summary>
	public class MouseOrTouch {
		public Vector2 pos;
		public Vector2 totalDelta;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static RaycastHit lastHit;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	// how far (pixels) a BasedOnDelta touch may move and still click
	public static float clickThreshold = 10f;

	static List<UICamera> list = new List<UICamera>();

	void OnEnable () {
		list.Add(this);
	}

	void OnDisable () {
		list.Remove(this);
	}

	/// <summary>
	/// A tap on go: press and release over it.
	/// </summary>
	public static void Click (GameObject go) {
		Press(go);
		Release(go);
	}

	/// <summary>
	/// The pointer goes down over go; the object hit there is pressed.
	/// </summary>
	public static void Press (GameObject go) {
		currentCamera = list.Count > 0 ? list[0].GetComponent<Camera>() : Camera.main;
		currentTouch = new MouseOrTouch();
		currentTouch.pos = currentCamera.WorldToScreenPoint(go.transform.position);
		currentTouch.pressed = Hit(go);
		Notify(currentTouch.pressed, "OnPress", true);
	}

	/// <summary>
	/// The pressed pointer moves by delta pixels; the pressed object gets OnDrag(delta).
	/// </summary>
	public static void Drag (Vector2 delta) {
		if (currentTouch == null) return;
		currentTouch.pos += delta;
		currentTouch.totalDelta += delta;
		Notify(currentTouch.pressed, "OnDrag", delta);
		if (currentTouch.clickNotification == ClickNotification.BasedOnDelta && currentTouch.totalDelta.magnitude > clickThreshold)
			currentTouch.clickNotification = ClickNotification.None;
	}

	/// <summary>
	/// The pressed pointer comes up over surface: the pressed object gets OnPress(false); then the
	/// object hit there gets OnDrop(pressed object), or OnClick when it is the pressed one.
	/// </summary>
	public static void Release (GameObject surface) {
		if (currentTouch == null) return;
		GameObject pressed = currentTouch.pressed;
		GameObject current = Hit(surface);
		Notify(pressed, "OnPress", false);
		if (current != pressed) Notify(current, "OnDrop", pressed);
		else if (currentTouch.clickNotification != ClickNotification.None) Notify(pressed, "OnClick", null);
		currentTouch = null;
	}

	// The ray over go hits the first enabled collider from go up its parents (a UI object lies over
	// its parent); lastHit keeps the earlier hit when there is none, and go is returned.
	static GameObject Hit (GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			Collider c = t.GetComponent<Collider>();
			if (c != null && c.enabled) {
				lastHit = new RaycastHit { point = go.transform.position, collider = c };
				return t.gameObject;
			}
		}
		return go;
	}

	static void Notify (GameObject go, string message, object arg) {
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Lets the player drag its object while enabled; at the release the object goes back where it was
/// picked up, and the object's own scripts act on the surface under the release (UICamera.lastHit).
/// </summary>
public class UIDragDropItem : MonoBehaviour {
	Vector3 mStartPos;
	bool mDragging;

	void OnPress (bool pressed) {
		if (pressed) {
			mStartPos = transform.localPosition;
		} else if (mDragging) {
			mDragging = false;
			transform.localPosition = mStartPos;
		}
	}

	void OnDrag (Vector2 delta) {
		if (!enabled) return;
		mDragging = true;
		transform.localPosition += (Vector3)delta;
	}
}

/// <summary>
/// NGUI's helpers; the game uses the search up the hierarchy.
/// </summary>
public static class NGUITools {
	/// <summary>
	/// The T on go or on its nearest parent that has one; null if none does.
	/// </summary>
	public static T FindInParents<T> (GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

using UnityEngine;

/// <summary>
/// Turns the camera rig about the hero, in steps or by dragging sideways (right mouse button, or
/// two fingers), and zooms the camera along its view (mouse wheel, or pinch) within limits.
/// Reports 1 on a drag and 2 on a zoom.
/// </summary>
public class CameraDrag : MonoBehaviour {

	public float	rotateStep = 90f;
	public float	dragSpeed = 0.2f;		// degrees per pixel
	public float	zoomSpeed = 10f;		// units per wheel step
	public float	pinchSpeed = 0.02f;		// units per pixel
	public float	zoomMin = -5f;
	public float	zoomMax = 10f;

	public delegate void EventTriggerCallback (GameObject obj, int eventCode);
	public EventTriggerCallback onTriggerEvent;

	private Transform	cam;
	private float		zoom;
	private bool		wasHeld;
	private Vector3		lastPoint;
	private float		lastSpread;

	void Awake () {
		cam = GetComponentInChildren<Camera>().transform;
	}

	void Update () {
		if (GameController.isPaused) return;
		Touch[] touches = Input.touches;
		bool twoFingers = touches.Length >= 2;
		bool held = twoFingers || Input.GetMouseButton(1);
		Vector3 point = twoFingers ? ((Vector3)touches[0].position + (Vector3)touches[1].position) * 0.5f : Input.mousePosition;
		float spread = twoFingers ? Vector3.Distance(touches[0].position, touches[1].position) : lastSpread;
		// Moves count from the second frame of a hold, so a fresh press does not jump.
		if (held && wasHeld) {
			Drag(point.x - lastPoint.x);
			Zoom((spread - lastSpread) * pinchSpeed);
		}
		Zoom(Input.GetAxis("Mouse ScrollWheel") * zoomSpeed);
		wasHeld = held;
		lastPoint = point;
		lastSpread = spread;
	}

	public void RotateCamLeft () {
		transform.eulerAngles -= new Vector3(0f, rotateStep, 0f);
	}

	public void RotateCamRight () {
		transform.eulerAngles += new Vector3(0f, rotateStep, 0f);
	}

	private void Drag (float deltaX) {
		if (deltaX == 0f) return;
		transform.eulerAngles += new Vector3(0f, deltaX * dragSpeed, 0f);
		if (onTriggerEvent != null) onTriggerEvent(gameObject, 1);
	}

	private void Zoom (float amount) {
		if (amount == 0f) return;
		// zoom is how far the camera stands forward of its place in the scene.
		float next = Mathf.Clamp(zoom + amount, zoomMin, zoomMax);
		cam.position += cam.forward * (next - zoom);
		zoom = next;
		if (onTriggerEvent != null) onTriggerEvent(gameObject, 2);
	}
}

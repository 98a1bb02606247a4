using UnityEngine;

/// <summary>
/// Keeps the camera rig (the main camera's parent) on its target, the hero, while followTarget
/// is set.
/// </summary>
public class CameraMove : MonoBehaviour {

	public bool			followTarget;

	private Transform	target;

	public void Follow (Transform newTarget) {
		target = newTarget;
		followTarget = true;
	}

	public void Follow (bool doFollow) {
		followTarget = doFollow;
	}

	void LateUpdate () {
		if (followTarget && target != null) {
			transform.position = target.position;
		}
	}
}

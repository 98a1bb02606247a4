/*
 * Tilts the object to angle about z on press and back to zero on release, keeping the x and y
 * angles captured in Start.
 */
using UnityEngine;

public class AnimateButton : MonoBehaviour {

	private Vector3 startAngles;
	
	public float angle = 15;
	// Use this for initialization
	void Start () {
		startAngles = transform.eulerAngles;
	}
	


	public void OnClickButton() {
		Vector3 newAngles = startAngles;
		newAngles.z = angle;
		transform.eulerAngles = newAngles;
	}

	public void OnReleaseButton () {
		Vector3 newAngles = startAngles;
		newAngles.z = 0;
		transform.eulerAngles = newAngles;
	}
}

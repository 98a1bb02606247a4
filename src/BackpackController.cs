/*
 * Toggles a backpack window by swapping the idle and pressed button objects and moving the window
 * to its parent's origin or to local x 3000; it starts hidden from Awake.
 */
using UnityEngine;

public class BackpackController : MonoBehaviour {

	public GameObject bpButtonIdle;
	public GameObject bpButtonPressed;
	public GameObject bpWindow;

	private void Awake() {
		HideBackpack();
	}

	public void ShowBackpack() {
		bpButtonIdle.SetActive(false);
		bpButtonPressed.SetActive(true);
		bpWindow.transform.localPosition = Vector3.zero;
	}

	public void HideBackpack() {
		bpButtonIdle.SetActive(true);
		bpButtonPressed.SetActive(false);
		bpWindow.transform.localPosition = new Vector3(3000, 0, 0);
	}
}

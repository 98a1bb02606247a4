using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The minimap camera (a child of the WaveHandler object). The enemies' markers are kept turned
/// to it, so they show flat however their unit turns or tumbles.
/// </summary>
public class CameraMinimap : MonoBehaviour {

	public List<Transform> markers = new List<Transform>();

	void LateUpdate () {
		foreach (Transform marker in markers) {
			if (marker != null) {
				marker.rotation = transform.rotation;
			}
		}
	}
}

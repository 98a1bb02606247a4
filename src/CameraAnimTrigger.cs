using UnityEngine;

/// <summary>
/// The first level's intro camera ride: plays the rig's ride clips one by one on its Animation.
/// Each clip's event hands its code to the callback: 1 and 2 at the stops, 3 when the rotation ends.
/// </summary>
public class CameraAnimTrigger : MonoBehaviour {

	public string[]		anims;		// the ride's clip names, in order

	public delegate void AnimEventDelegate (int eventCode);
	private AnimEventDelegate onAnimEvent;
	private int			animIndex;

	public void Init (AnimEventDelegate callback) {
		onAnimEvent = callback;
		animIndex = 0;
		PlayNextAnim();
	}

	public void PlayNextAnim () {
		// Past the last clip the ride is over.
		if (animIndex < anims.Length) {
			GetComponent<Animation>().Play(anims[animIndex]);
			animIndex++;
		}
	}

	// The method the clip events name.
	public void AnimEvent (int eventCode) {
		if (onAnimEvent != null) {
			onAnimEvent(eventCode);
		}
	}
}

using UnityEngine;

/// <summary>
/// Receives the events of the animation clips on this object and hands their int to the unit.
/// </summary>
public class AnimationTrigger : MonoBehaviour {

	public delegate void AnimationEventDelegate (int eventCode);
	private AnimationEventDelegate onAnimationEvent;

	public void Init (AnimationEventDelegate callback) {
		onAnimationEvent = callback;
	}

	// The method the clip events name.
	public void AnimEvent (int eventCode) {
		if (onAnimationEvent != null) {
			onAnimationEvent(eventCode);
		}
	}
}

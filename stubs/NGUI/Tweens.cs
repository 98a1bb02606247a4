// Stand-in for the NGUI widget library: the tweens, which move a value from `from` to `to` over
// time and then call back.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens. While enabled it waits delay seconds, moves its value linearly from `from`
/// to `to` over duration seconds of real time (NGUI's default, so tweens run during a pause too),
/// then disables itself and calls the finished delegates and callWhenFinished on eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float delay = 0f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	List<EventDelegate.Callback> mOnFinished = new List<EventDelegate.Callback>();
	float mTime;

	void Update () {
		mTime += Time.unscaledDeltaTime;
		if (mTime < delay) return;

		float factor = duration > 0f ? Mathf.Clamp01((mTime - delay) / duration) : 1f;
		Sample(factor);
		if (factor < 1f) return;

		enabled = false;
		foreach (EventDelegate.Callback callback in mOnFinished.ToArray()) callback();
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Sets the tweened value at factor (0 at `from`, 1 at `to`).
	/// </summary>
	protected abstract void Sample (float factor);

	public void PlayForward () {
		enabled = true;
	}

	public void AddOnFinished (EventDelegate.Callback callback) {
		if (!mOnFinished.Contains(callback)) mOnFinished.Add(callback);
	}
}

/// <summary>
/// Fades the alpha of the object's widget (or of the first widget under it).
/// </summary>
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float factor) {
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null) widget.alpha = from + (to - from) * factor;
	}
}

/// <summary>
/// Scales the object (local scale).
/// </summary>
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float factor) {
		transform.localScale = from + (to - from) * factor;
	}
}

/// <summary>
/// Moves the object (local position).
/// </summary>
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor) {
		transform.localPosition = from + (to - from) * factor;
	}
}

/// <summary>
/// NGUI's event delegate; the game uses its callback type, which the tweens call when finished.
/// </summary>
public class EventDelegate {
	public delegate void Callback ();
}

using UnityEngine;

/// <summary>
/// A HUD label shown over a world object; its owner rises it with TweenPosition and then calls
/// DestroyMe.
/// </summary>
public class FloatingText : MonoBehaviour {
	private GameObject target;
	private Camera mainCamera;
	private Camera guiCamera;
	private TweenPosition tweenPosition;

	void Awake() {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
	}

	/// <summary>
	/// Puts the text under parent with the given scale, over the target.
	/// </summary>
	public void SpawnAt(GameObject _target, Vector3 size, Transform parent) {
		target = _target;
		transform.parent = parent;
		transform.localScale = size;
		Following();
	}

	public void Init(string text, Color color, GameObject _target) {
		UILabel label = GetComponent<UILabel>();
		label.text = text;
		label.color = color;
		target = _target;
	}

	/// <summary>
	/// Moves the text to where its target is on the screen, through the main and GUI cameras.
	/// </summary>
	public void Following() {
		Vector3 screenPos = mainCamera.WorldToScreenPoint(target.transform.position);
		screenPos.z = 0;
		transform.position = guiCamera.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// The text's position tween, added on first use.
	/// </summary>
	public TweenPosition TweenPosition {
		get {
			if(tweenPosition == null) tweenPosition = gameObject.AddComponent<TweenPosition>();
			return tweenPosition;
		}
	}

	public void DestroyMe() {
		Destroy(gameObject);
	}
}

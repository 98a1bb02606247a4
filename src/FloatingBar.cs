using UnityEngine;

/// <summary>
/// A unit's health bar on the HUD: kept over its unit through the main and GUI cameras, and
/// hidden once showDuration passes without a RefreshDuration.
/// </summary>
public class FloatingBar : MonoBehaviour {
	public UISprite fill_Bar;
	public Vector3 offset;			// world offset above the unit's pivot
	public float showDuration = 3;

	private Transform target;
	private float timeLeft;
	private Camera mainCamera;
	private Camera guiCamera;

	void Awake() {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
	}

	public void Follow(Transform _target) {
		target = _target;
		RefreshDuration();
		LateUpdate();
	}

	public void ChangeAmount(float amount) {
		fill_Bar.fillAmount = amount;
	}

	/// <summary>
	/// Shows the bar again for a full showDuration.
	/// </summary>
	public void RefreshDuration() {
		timeLeft = showDuration;
		gameObject.SetActive(true);
	}

	public void DestroyMe() {
		Destroy(gameObject);
	}

	void Update() {
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0) gameObject.SetActive(false);
	}

	void LateUpdate() {
		if(target == null) return;
		Vector3 screenPos = mainCamera.WorldToScreenPoint(target.position + offset);
		screenPos.z = 0;
		transform.position = guiCamera.ScreenToWorldPoint(screenPos);
	}
}

using UnityEngine;

/// <summary>
/// The buzzsaw trap's saw: shot along the trap's forward up to the wall, cutting every enemy it
/// passes through, then hidden back at its start until the next shot.
/// </summary>
public class Buzzsaw : MonoBehaviour {
	public delegate void OnEventEnter();
	public OnEventEnter callback;		// one call per kill
	public AudioPlayer audioPlayer;

	private string trapId;
	private int damage;
	private float speed;
	private float distance;

	private Vector3 startPos;
	private float travelled;

	void Awake() {
		startPos = transform.localPosition;
	}

	/// <summary>
	/// A distance of 0 means no wall within the trap's 100 unit ray: the saw flies that far.
	/// </summary>
	public void Init(string _trapId, int _damage, float _speed, float _distance) {
		trapId = _trapId;
		damage = _damage;
		speed = _speed;
		distance = _distance > 0 ? _distance : 100f;
	}

	public void Shoot() {
		transform.localPosition = startPos;
		travelled = 0;
		gameObject.SetActive(true);
	}

	void Update() {
		float step = speed * Time.deltaTime;
		transform.position += transform.parent.forward * step;
		travelled += step;
		if(travelled >= distance) {
			transform.localPosition = startPos;
			gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag != "Enemy") return;
		Enemy enemy = other.GetComponent<Enemy>();
		if(enemy == null || enemy.dead || enemy.IsImmuneToTrap(trapId)) return;

		if(enemy.ReceiveDamage(damage, 0, transform.position, false, true, trapId) && callback != null) callback();
	}
}

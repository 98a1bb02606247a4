using UnityEngine;

/// <summary>
/// The cannon trap's ball: shot along the trap's forward, it blows up on the first enemy it meets
/// or at the wall, hurting every enemy within the blast radius, then goes back into the barrel.
/// </summary>
public class CannonBall : MonoBehaviour {
	public delegate void OnExplodeEvent(int amount);
	public OnExplodeEvent callback;				// kills of a blast
	public OnExplodeEvent callbackForCyclop;	// cyclops among them

	private string trapId;
	private int damage;
	private float speed;
	private float distance;
	private float blastRadius;

	private Vector3 startPos;
	private float travelled;
	private bool flying;

	public void Init(string _trapId, int _damage, float _speed, float _distance, float _blastRadius) {
		trapId = _trapId;
		damage = _damage;
		speed = _speed;
		distance = _distance;
		blastRadius = _blastRadius;
		startPos = transform.localPosition;
	}

	public void Shoot() {
		transform.localPosition = startPos;
		travelled = 0;
		flying = true;
	}

	void Update() {
		if(!flying) return;
		float step = speed * Time.deltaTime;
		transform.position += transform.parent.forward * step;
		travelled += step;
		if(travelled >= distance) Explode();
	}

	void OnTriggerEnter(Collider other) {
		Enemy enemy = other.GetComponent<Enemy>();
		if(flying && enemy != null && !enemy.dead) Explode();
	}

	private void Explode() {
		flying = false;
		int kills = 0;
		int cyclopKills = 0;

		foreach(Collider c in Physics.OverlapSphere(transform.position, blastRadius)) {
			if(c.gameObject.tag != "Enemy") continue;
			Enemy enemy = c.GetComponent<Enemy>();
			if(enemy == null || enemy.dead || enemy.IsImmuneToTrap(trapId)) continue;

			if(enemy.ReceiveDamage(damage, 0, transform.position, false, true, trapId)) {
				kills++;
				if(enemy.myType == Enemy.EnemyType.cyclop) cyclopKills++;
			}
		}

		if(kills > 0 && callback != null) callback(kills);
		if(cyclopKills > 0 && callbackForCyclop != null) callbackForCyclop(cyclopKills);
		transform.localPosition = startPos;
	}
}

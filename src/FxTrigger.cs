using UnityEngine;

/// <summary>
/// Drives a hero's visual effects from event callbacks. Attacks spawn a free-standing prefab.
/// Charge, frenzy and knocked effects are parented to this object and reused while they exist.
/// Exiting charge or frenzy fades the effect's parts and stops its dust particles, then destroys
/// the effect two seconds later through Invoke. Frenzy can't restart until that delayed destroy has
/// run.
/// </summary>
public class FxTrigger : MonoBehaviour {
	public enum FxCode { Attack = 1, AttackCollide = 2, Attacked = 3, Skill1 = 4, Skill2 = 5, Death = 6 }	// the hero's events to its onTriggerEvent
	
	public GameObject attackPrefab;
	public GameObject chargePrefab;
	public GameObject frenzyPrefab;
	public GameObject knockedPrefab;

	public float frenzyTime;

	/// <summary>
	/// Cleared on frenzy entry and set again only in DestroyFrenzyFx, so with frenzyTime 5 a new
	/// frenzy is possible 7 seconds after the last one began.
	/// </summary>
	private bool canFrenzy = true;
	
	private GameObject chargeFx;
	private GameObject frenzyFx;
	private GameObject knockedFx;
	
	public void OnAttackEnter() {
		Instantiate( attackPrefab, transform.position, transform.rotation );
	}
	
	public void OnAttackExit() {

	}

	public void OnChargeEnter() {
		// A second enter while the effect still exists keeps the existing instance.
		if( chargeFx == null ) {
			chargeFx = (GameObject) Instantiate(chargePrefab, Vector3.zero, Quaternion.identity);
			chargeFx.transform.parent = transform;
			chargeFx.transform.localPosition = Vector3.zero;
			chargeFx.transform.localRotation = Quaternion.identity;
		}
	}
	
	public void OnChargeExit() {
		if(chargeFx != null) {
			Transform shield = chargeFx.transform.FindChild("EnergyFx/EnergyShield");
			AlphaEffect shieldFade = shield.gameObject.AddComponent<AlphaEffect>();
			shieldFade.FadeOut(0.5f, 0, 1.8f);
			
			Transform force = chargeFx.transform.FindChild("EnergyFx/EnergyForce");
			AlphaEffect forceFade = force.gameObject.AddComponent<AlphaEffect>();
			forceFade.FadeOut(0.5f, 0, 1.8f);
		
			Transform dusts = chargeFx.transform.FindChild("DustTrails");
			dusts.GetComponent<ParticleSystem>().Stop();
		}

		// The two-second delay gives the fades and the stopping particles time to play out before
		// the object is removed.
		Invoke("DestroyChargeFx", 2.0f);
	}

	public void DestroyChargeFx() {
		Destroy(chargeFx);
	}

	public void OnFrenzyEnter() {
		if(canFrenzy) {
			if( frenzyFx == null ) {
				frenzyFx = (GameObject) Instantiate(frenzyPrefab, Vector3.zero, Quaternion.identity);
				frenzyFx.transform.parent = transform;
				frenzyFx.transform.localPosition = Vector3.zero;
				frenzyFx.transform.localRotation = Quaternion.identity;
			}
			// A new AlphaEffect is added on each entry, so repeated frenzies stack components on
			// the same child if the effect object is reused.
			Transform force = frenzyFx.transform.FindChild("EnergyForce");
			AlphaEffect forceFade = force.gameObject.AddComponent<AlphaEffect>();
			forceFade.FadeIn(0.0f, 0.6f, 1.8f);

			canFrenzy = false;
			// The frenzy ends by itself after frenzyTime seconds; nothing else in this class calls
			// OnFrenzyExit.
			Invoke("OnFrenzyExit", frenzyTime);
		}
	}

	public void OnFrenzyExit() {
		if(frenzyFx != null) {			
			Transform force = frenzyFx.transform.FindChild("EnergyForce");
			AlphaEffect forceFade = force.gameObject.AddComponent<AlphaEffect>();
			forceFade.FadeOut(0.6f, 0f, 1.8f);
			
			Transform dusts = frenzyFx.transform.FindChild("DustTrails");
			dusts.GetComponent<ParticleSystem>().Stop();
		}
		
		Invoke("DestroyFrenzyFx", 2.0f);
	}

	public void DestroyFrenzyFx() {
		Destroy(frenzyFx);
		canFrenzy = true;
	}
	
	public void OnKnockedEnter() {
		if( knockedFx == null ) {
			// Like the other attached effects, it is spawned at the origin, then parented and
			// reset to local zero so it follows the hero.
			knockedFx = (GameObject) Instantiate(knockedPrefab, Vector3.zero, Quaternion.identity);
			knockedFx.transform.parent = transform;
			knockedFx.transform.localPosition = Vector3.zero;
			knockedFx.transform.localRotation = Quaternion.identity;
		}
	}
	
	public void OnKnockedExit() {
		Destroy(knockedFx);
	}
	
	public void InstantiateFx(GameObject gameFx, GameObject fxPrefab) {
		gameFx = (GameObject) Instantiate(fxPrefab, Vector3.zero, Quaternion.identity);
		gameFx.transform.parent = transform;
		gameFx.transform.localPosition = Vector3.zero;
		gameFx.transform.localRotation = Quaternion.identity;
	}
}

using UnityEngine;

/// <summary>
/// Setting itsOn plays the turbine effect once: the twister animator's CanFade flag is raised and
/// the smoke plays for 0.7 seconds until StopFx reverses both.
/// </summary>
public class TurbineFxTrigger : MonoBehaviour {
	public GameObject twisterFx;
	public GameObject smokeFx;
	
	public bool itsOn;
	Animator animatorState; 
	
	void Awake() {
		animatorState = twisterFx.GetComponent<Animator>();
	}
	
	void Update() {
		if(itsOn) {
			StartFx();
		}
	}

	public void StartFx() {
		// Cleared first so that Update starts the effect only once for each time the flag is set.
		itsOn = false;		
		animatorState.SetBool("CanFade",true);
		smokeFx.GetComponent<ParticleSystem>().Play();		
		Invoke("StopFx",0.7f);		
	}
	
	private void StopFx() {
		animatorState.SetBool("CanFade",false);		
		smokeFx.GetComponent<ParticleSystem>().Stop();
	}
}

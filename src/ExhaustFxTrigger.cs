/*
 * Starts and stops an exhaust effect by toggling the twister's CanFade animator flag and the smoke
 * particles; itsOn makes repeated StartFx calls do nothing until StopFx runs.
 */
using UnityEngine;

public class ExhaustFxTrigger : MonoBehaviour
{
	public GameObject twisterFx;
	public GameObject smokeFx;

	private Animator animatorState;
	private bool itsOn;

	void Awake()
	{
		animatorState = twisterFx.GetComponent<Animator>();
	}

	public void StartFx(){
		if(!itsOn){
			itsOn = true;
			animatorState.SetBool("CanFade", true);
			smokeFx.GetComponent<ParticleSystem>().Play(); 
		}
	}

	public void StopFx(){
		animatorState.SetBool("CanFade", false);
		smokeFx.GetComponent<ParticleSystem>().Stop();
		itsOn = false;
	}
}

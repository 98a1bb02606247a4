/*
 * Hooks for the buzzsaw effects: startSmoke plays the smoke particles, and startSparks plays the
 * sparks and fires the Buzzsaw cached in Start.
 */
using UnityEngine;

public class BuzzsawFxTrigger : MonoBehaviour
{
	public GameObject buzzsaw;
	public GameObject smokeFx;
	public GameObject sparksFx;

	private Buzzsaw saw;

	void Start ()
	{
		saw = buzzsaw.GetComponent<Buzzsaw>();
	}

	public void startSmoke()
	{
		smokeFx.GetComponent<ParticleSystem>().Play();
	}

	public void startSparks()
	{
		sparksFx.GetComponent<ParticleSystem>().Play();
		saw.Shoot();
	}

}

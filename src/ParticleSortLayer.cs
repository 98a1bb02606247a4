using UnityEngine;

public class ParticleSortLayer:MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		// Fixed queue 3010 places the particles after the standard transparent queue of 3000.
		GetComponent<ParticleSystem>().GetComponent<Renderer>().material.renderQueue = 3010;
	}
}

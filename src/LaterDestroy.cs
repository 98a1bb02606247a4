using UnityEngine;
using System.Collections;

public class LaterDestroy : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// The object removes itself three seconds after Start, counted in scaled time.
		yield return new WaitForSeconds(3);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

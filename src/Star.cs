/*
 * Shows the placeholder star or the real star plus effect; IsAlive reports the real star's state.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	public GameObject star;
	public GameObject fakeStar;
	public GameObject fx;

	public void Init (bool realStar) {
		fakeStar.SetActive(!realStar);
		star.SetActive(realStar);
		fx.SetActive(realStar);
	}
	public bool IsAlive {
		get {
			return star.activeSelf;
		}
	}
	

}

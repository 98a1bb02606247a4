/*
 * At Start, sets child animator speeds to 1/timeScale (0.5 gives 2) to cancel the scale.
 */
using UnityEngine;

public class UnscaledAnimationSpeed : MonoBehaviour {
	void Start () {
		Animator[] animators = transform.GetComponentsInChildren<Animator>();
		
		float speed = 1f / Time.timeScale;
		foreach(Animator a in animators){
			a.speed = speed;
		}
	}
}

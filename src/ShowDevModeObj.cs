/*
 * Keeps this object active only in development builds.
 */
using UnityEngine;

public class ShowDevModeObj : MonoBehaviour {
	void Awake () {
        gameObject.SetActive(Debug.isDebugBuild);
	}
}

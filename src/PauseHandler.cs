using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no effect.
/// </summary>
public class PauseHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	void Update(){
		
	}
}

using UnityEngine;

public class MainMenuController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Loads the menu scene by name, so that scene must be in the build settings.
    /// </summary>
    void OnClickPlay() {
        Application.LoadLevel("MenuTeste");
    }
}

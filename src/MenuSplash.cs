/*
 * Runs the title menu. On a first launch it seeds saved progress, then shows the music and sound
 * settings on the toggles. It also swaps between the menu and credits panels, shows or hides a
 * quit popup on Pause, and loads the next scene.
 */
using UnityEngine;

public class MenuSplash : MonoBehaviour {
	public UISpriteToggle toogle_Music;
	public UISpriteToggle toogle_Audio;
	public AudioSource audioSource;
	public LoadScene loading;
	public GameObject group_Menu;
	public GameObject group_Credits;
	public GameObject popupQuit;
	bool firstPlay;

	void Awake () {
		// GetInt returns 0 for a missing key, so an absent "FirstPlay" marks a first launch. It is
		// set to 1 at the end so the seeding runs once.
		int firstPlayState = PlayerPrefs.GetInt("FirstPlay");
		if (firstPlayState == 0) {
			firstPlay = true;
			// SETUP FIRST PLAY PROGRESS
			PlayerPrefs.SetInt("SelectedHero", 1);
			PlayerPrefs.SetInt(PrefsKeys.CharLevel(1), 1);
			PlayerPrefs.SetInt(PrefsKeys.Skill1StatusByHero("1"), 1);
			
			PlayerPrefs.SetInt("SceneryLevelProfile", 1);
			
			// Slots 0 to 2 get trap ids 1, 10 and 8, and those same ids get status 2. Slot 3 is
			// left unset.
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("0"), 1);
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("1"), 10);
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("2"), 8);
			
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("1"), 2);
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("10"), 2);
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("8"), 2);
			
			PlayerPrefs.SetInt(PrefsKeys.ItemAmount("1"), 3);
			PlayerPrefs.SetInt(PrefsKeys.ItemAmount("2"), 3);
			PlayerPrefs.SetInt("FirstPlay", 1);
		}
	}
	
	void Start () {
		toogle_Music.ToggleTo(GeneralConfig.allowMusic);
		toogle_Audio.ToggleTo(GeneralConfig.allowAudio);
		audioSource.mute = !GeneralConfig.allowMusic;
	}
	
	void Update () {
		if (Input.GetButtonDown("Pause")) {
			popupQuit.SetActive(!popupQuit.activeSelf);
		}
	}
	
	public void OnClickPlay() {
		// firstPlay is true only in the session that seeded the data, so that session goes to
		// scene 3 and later sessions go to scene 2.
		if (firstPlay) {
			loading.LoadLevelScene(3);
		} else {
			loading.LoadLevelScene(2);
		}
	}
	
	public void OnClickMusic() {
		if (GeneralConfig.allowMusic) {
			// Toggle state 2 is used for off and 1 for on.
			toogle_Music.ToggleTo(2);
			GeneralConfig.allowMusic = false;
			audioSource.mute = true;
		} else {
			toogle_Music.ToggleTo(1);
			GeneralConfig.allowMusic = true;
			audioSource.mute = false;
		}
	}
	
	public void OnClickAudio() {
		if (GeneralConfig.allowAudio) {
			toogle_Audio.ToggleTo(2);
			GeneralConfig.allowAudio = false;
		} else {
			toogle_Audio.ToggleTo(1);
			GeneralConfig.allowAudio = true;
		}
	}
	
	public void OnClickCredits() {
		group_Menu.SetActive(false);
		group_Credits.SetActive(true);
	}
	
	public void OnClickDoneCredits() {
		group_Menu.SetActive(true);
		group_Credits.SetActive(false);
	}
	
	public void OnClickResetData() {
		PlayerPrefs.DeleteAll();
		// Running Awake again after deleting every key seeds the defaults anew and sets firstPlay,
		// so the next Play loads scene 3.
		Awake();
	}
	
	public void OnConfirmQuit () {
		Application.Quit();
	}
	
	public void OnCancelQuit () {
		popupQuit.SetActive(false);
	}
	
	public void OnClickFacebook () {
		Application.OpenURL("http://www.facebook.com/SampleGameStudio");
	}
	
	public void OnClickTwitter () {
		Application.OpenURL("http://www.twitter.com/samplegamestudio");
	}
}

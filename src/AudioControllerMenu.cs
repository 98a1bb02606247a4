/*
 * Plays menu effects and the music track through two child audio sources, gated by the
 * GeneralConfig audio and music flags.
 */
using UnityEngine;

public class AudioControllerMenu : MonoBehaviour {

	public AudioSource  audioGeneral;
	public AudioSource  audioTrack;
	public AudioClip[]	audioFxs;
	public AudioClip[]	audioTracks;
	// Configs
	public bool			muteSound;
	
	private float		storedVolumeTrack;
	
	// Use this for initialization
	void Awake () {
		audioGeneral  = transform.FindChild ("AudioSourceGeneral").GetComponent<AudioSource>();	
		audioTrack    = transform.FindChild ("AudioSourceTrack").GetComponent<AudioSource>();
	}
	void Start () {
		storedVolumeTrack = audioTrack.volume;
		// With muteSound set, both global flags are cleared and the track is not started.
		if (muteSound) {
			GeneralConfig.allowAudio = !muteSound;
			GeneralConfig.allowMusic = !muteSound;
		} else {
			if (GeneralConfig.allowMusic) {
				audioTrack.Play();
			}
		}
	}
	
	public void ReduceMusicOnPause (bool doReduce) {
		if (doReduce) {
			// The current volume is saved so a later call with false restores it.
			storedVolumeTrack = audioTrack.volume;
			audioTrack.volume = 0.2f;
		} else {
			audioTrack.volume = storedVolumeTrack;
		}
	}
	
	public void PlayAudio (string action) {
		if (!audioGeneral || !GeneralConfig.allowAudio) {
			return;
		}
		// Each action name maps to a fixed audioFxs slot, so Reward needs five clips; unknown
		// names play nothing.
		switch (action) {
		case "Potion" :
			audioGeneral.clip = audioFxs[0];
			audioGeneral.Play();
			break;
		case "EarnGold" :
			audioGeneral.clip = audioFxs[1];
			audioGeneral.Play();
			break; 
		case "LoseShield" :
			audioGeneral.clip = audioFxs[2];
			audioGeneral.Play();
			break; 
		case "Scroll" :
			audioGeneral.clip = audioFxs[3];
			audioGeneral.Play();
			break; 
		case "Reward" :
			audioGeneral.clip = audioFxs[4];
			audioGeneral.Play();
			break;
		}
	}
	
	/// <summary>
	/// Reads allowMusic as already set: true unmutes and starts a stopped track, false only mutes.
	/// </summary>
	public void ToogleMusic () {
		if (GeneralConfig.allowMusic) {
			audioTrack.mute = false;
			if (!audioTrack.isPlaying) {
				audioTrack.Play();
			}
		} else {
			audioTrack.mute = true;
		}
		
	}
}

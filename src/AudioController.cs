using UnityEngine;

/// <summary>
/// The level's sound: effects and the announcer on the general source, the music on the track
/// source. Each source's mute flag is the sound or music setting, flipped by the toggles.
/// </summary>
public class AudioController : MonoBehaviour {

	public AudioSource  audioGeneral;
	public AudioSource  audioTrack;
	public AudioClip[]	audioFxs;			// EarnGold, LoseShield, Reward
	public AudioClip[]	audioAnnouncer;		// NextWave, PlayerDeath, LoseGame
	public AudioClip[]	audioKillstreaks;	// one per streak length, from the second kill on
	public AudioClip[]	audioTracks;		// Victory
	public float		fadeSpeed = 0.5f;
	// Set at the win: the music fades out until a new track is played.
	public bool			fadeTracks;

	private float		storedVolumeTrack;

	void Awake () {
		audioGeneral  = transform.FindChild ("AudioSourceGeneral").GetComponent<AudioSource>();
		audioTrack    = transform.FindChild ("AudioSourceTrack").GetComponent<AudioSource>();
	}
	void Start () {
		storedVolumeTrack = audioTrack.volume;
		audioGeneral.mute = !GeneralConfig.allowAudio;
		audioTrack.mute = !GeneralConfig.allowMusic;
		if (GeneralConfig.allowMusic) {
			audioTrack.Play();
		}
	}

	void Update () {
		if (fadeTracks) {
			audioTrack.volume = Mathf.MoveTowards(audioTrack.volume, 0, fadeSpeed * Time.deltaTime);
			if (audioTrack.volume <= 0) {
				fadeTracks = false;
				audioTrack.Stop();
			}
		}
	}

	public void ReduceMusicOnPause (bool doReduce) {
		if (doReduce) {
			storedVolumeTrack = audioTrack.volume;
			audioTrack.volume = 0.2f;
		} else {
			audioTrack.volume = storedVolumeTrack;
		}
	}

	public void PlayAudio (string action) {
		// An unknown action name plays nothing.
		if (!audioGeneral || audioGeneral.mute) {
			return;
		}
		switch (action) {
		case "EarnGold" :
			audioGeneral.clip = audioFxs[0];
			audioGeneral.Play();
			break;
		case "LoseShield" :
			audioGeneral.clip = audioFxs[1];
			audioGeneral.Play();
			break;
		case "Reward" :
			audioGeneral.clip = audioFxs[2];
			audioGeneral.Play();
			break;
		}
	}

	/// <summary>
	/// amount is the streak length for "Killstreak"; past the last clip the last one is played.
	/// </summary>
	public void PlayAnnouncer (string action, int amount) {
		if (!audioGeneral || audioGeneral.mute) {
			return;
		}
		switch (action) {
		case "NextWave" :
			audioGeneral.clip = audioAnnouncer[0];
			audioGeneral.Play();
			break;
		case "PlayerDeath" :
			audioGeneral.clip = audioAnnouncer[1];
			audioGeneral.Play();
			break;
		case "LoseGame" :
			audioGeneral.clip = audioAnnouncer[2];
			audioGeneral.Play();
			break;
		case "Killstreak" :
			audioGeneral.clip = audioKillstreaks[Mathf.Clamp(amount - 1, 0, audioKillstreaks.Length - 1)];
			audioGeneral.Play();
			break;
		}
	}

	public void PlayTrack (string track) {
		switch (track) {
		case "Victory" :
			// A new track ends the fade and plays at the volume the music had before it.
			fadeTracks = false;
			audioTrack.volume = storedVolumeTrack;
			audioTrack.clip = audioTracks[0];
			audioTrack.Play();
			break;
		}
	}

	public void ToogleAudio () {
		audioGeneral.mute = !audioGeneral.mute;
	}

	public void ToogleMusic () {
		audioTrack.mute = !audioTrack.mute;
		if (!audioTrack.mute && !audioTrack.isPlaying) {
			audioTrack.Play();
		}
	}
}

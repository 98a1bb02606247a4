using UnityEngine;

/// <summary>
/// Plays the clips of a unit or trap on the AudioSource of its object, by index into clips; the
/// enums name the hero's voice and effect indices.
/// </summary>
public class AudioPlayer : MonoBehaviour {

	public enum VoiceClips { VictoryDance, Warrior_Charge, Warrior_Frenzy, Warrior_AttackMedium, Warrior_Attack, Warrior_Death }
	public enum SfxClips { SwordSlash, ComicRun }

	public AudioClip[]	clips;

	private AudioSource	audioSource;

	void Awake () {
		audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// A clip played with loop repeats until another clip is played; nothing plays while sound is off.
	/// </summary>
	public void PlayAudio (int clip, bool loop = false) {
		if (!GeneralConfig.allowAudio) {
			return;
		}
		audioSource.clip = clips[clip];
		audioSource.loop = loop;
		audioSource.Play();
	}
}

/*
 * Holds static flags for trap unlocking and for allowing audio and music, shared across scenes.
 */
using UnityEngine;

public class GeneralConfig : MonoBehaviour {	
	public static bool unlockedTrap;
	
	public static bool allowAudio = true;
	public static bool allowMusic = true;
}

/*
 * Holds tag strings as compile-time constants for code to compare GameObject tags against.
 */
using UnityEngine;

// Simple script tp prevent typos
public class Tags : MonoBehaviour {
	public const string gameController = "GameController";
	public const string guiController = "GuiController";
	public const string mainCamera = "MainCamera";
	public const string guiCamera = "GUICamera";
	public const string minimapCamera = "MinimapCamera";
	public const string ground = "Ground";
	public const string wall = "Wall";
	public const string player = "Player";
	public const string enemy = "Enemy";
	public const string spawnPoints = "SpawnPoints";
	public const string waveHandler = "WaveHandler";
	public const string audioController = "AudioController";
	public const string grid1 = "Grid1";
	public const string grid2 = "Grid2";
	/// <summary>
	/// The constant name differs from its tag value here, so look up the value rather than the
	/// name.
	/// </summary>
	public const string gridWall = "Grid3";
}

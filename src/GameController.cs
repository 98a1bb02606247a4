/*
 * Runs one level's session: Awake gathers the handlers, camera and player spawn point, Start
 * spawns the hero and seeds gold from the wave handler, and Update counts down the kill-streak
 * window and the respawn timer. Enemies and the player report back through OnUnitEvent and
 * OnPlayerEvent, which adjust gold, the streak, and the wave handler's defence points and enemy
 * count. GameOver ends play for a win or a loss, locking input and queuing the end screens on the
 * GUI controller. Pause state and the two thresholds sit in static fields so other code can read
 * them through the class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Static copies of the inspector thresholds, filled in Awake from the instance fields.
	/// </summary>
	public static float 		_lowLifeThreshold;
	public static float 		_lowManaThreshold;
	private float				streakMultiplier = 1.05f;
	private float				streakRate = 3.0f;
	public int 					targetFramerate;
	public TextAsset 			xmlSkills, xmlHeroes;
	public GameObject 			playerFab;
	private GameObject 			markerPlayer;
	public int 					xpPerStar, xpPerLose;
	public float 				respawnTime, respawnTimeBase, respawnTimePerDeath, respawnTimePerWave;
	public int 					goldAmount;
	public float 				lowLifeThreshold, lowManaThreshold;
	public Transform			markGuide;
	public bool					playerDead;
	public bool 				tutorialActive;

	[HideInInspector]public int killStreak, highestKillStreak;
	/// <summary>
	/// Seconds left in the current streak window; above zero means an enemy was killed within the
	/// last streakRate seconds.
	/// </summary>
	private float 				streakTimeElapsed; 
	private int					stackGoldCount;
	[HideInInspector]public int deathCount;

	public delegate void EventTriggerCallback (GameObject obj, int eventCode);
	public EventTriggerCallback	onTriggerEvent;
	public static class EventTriggerCode { public const int PAUSE = 1, SKILL2_USE = 2; }	// codes sent: 1 at the level start, 2 on a win
	private InputHandler 		inputHandler;
	private WaveHandler 		waveHandler;
	private TrapHandler 		trapHandler;
	private ConsumableHandler 	consumableHandler;
	public AudioController 		audioController;
	public GUIController 		guiController;
	public CameraMove 			camMove;
	public CameraDrag			camDrag;
	private Transform 			spawnPointPlayer;

	[HideInInspector]public Player							player;
	[HideInInspector]public static AchievementController 	achievements;
	public static bool 							isPaused 				= false;

	private static Dictionary<string, int>		 			quest;

	private void Awake () {
		Application.targetFrameRate = targetFramerate;
		// Static fields outlive a scene load, so pause state and time scale are reset every time a
		// level starts.
		isPaused = false;
		Time.timeScale = 1;

		_lowLifeThreshold 	= lowLifeThreshold;
		_lowManaThreshold 	= lowManaThreshold;
		inputHandler 		= GetComponent<InputHandler>();
		// Each tagged object must exist in the scene, because FindGameObjectWithTag returns null
		// and the chained GetComponent call would then throw.
		guiController 		= GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();
		consumableHandler 	= GetComponent<ConsumableHandler>();
		waveHandler 		= GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		achievements		= GetComponent<AchievementController>();
		trapHandler 		= GetComponent<TrapHandler>();
		camMove 			= GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraMove>();
		camDrag 			= camMove.gameObject.GetComponent<CameraDrag>();
		GameObject 			spawnPoints = GameObject.FindGameObjectWithTag("SpawnPoints");
		spawnPointPlayer 	= spawnPoints.transform.FindChild("SpawnPointPlayer");
	}

	private void Start () {
		SpawnPlayer();			// Load hero character.	
		consumableHandler.Setup();
		goldAmount 			= waveHandler.startGold;

		// Inform Tutorial.
		if (onTriggerEvent != null){
			onTriggerEvent(gameObject, 1);
		}
		// While a tutorial is active, input stays off here.
		if(!tutorialActive){
			inputHandler.allowInput = true;
		}
	}

	public IEnumerator StartGame () {

		yield return new WaitForSeconds(1.0f);
		GameOver("Lose");
	}

	public void SpawnPlayer () {
		GameObject 		playerObj 		= Instantiate(playerFab, spawnPointPlayer.position, Quaternion.identity) as GameObject;
		// Rotation is copied from the spawn point because Instantiate was given the identity
		// rotation.
		playerObj.transform.position = spawnPointPlayer.position;
		playerObj.transform.rotation = spawnPointPlayer.rotation;
			
		player						= playerObj.GetComponent<Player>();
		player.Init(xmlSkills, xmlHeroes);
		camMove.Follow(player.transform);
	}

	private void Update () {
		if(Input.GetKeyDown(KeyCode.L)){
			GameOver("Lose");
		}
		// The window ends on the frame it reaches zero. For example, kills at 0 s, 1 s and 2 s
		// leave killStreak at 2, and at 5 s UpdateKillStreak records and resets it.
		if(streakTimeElapsed > 0){
			streakTimeElapsed -= Time.deltaTime;
			if(streakTimeElapsed <= 0){
				UpdateKillStreak();
			}
		}
		// The respawn countdown only runs while input is allowed, so it stops once GameOver turns
		// input off. A zero time scale from PauseGame also stops it, because deltaTime becomes
		// zero.
		if(inputHandler.allowInput){
			if(respawnTime > 0){
				respawnTime -= Time.deltaTime;
				if(respawnTime <= 0){
					respawnTime = 0;
					guiController.ShowRespawnWindow(false);
					player.Respawn();
				}
			}
		}
	}

	public void PauseGame () {
		// Toggles between paused and running. The static flag and the time scale always change
		// together.
		if(isPaused){
			audioController.ReduceMusicOnPause(false);
			Time.timeScale 	= 1.0f;
			isPaused 		= false;
		}else{
			audioController.ReduceMusicOnPause(true);
			Time.timeScale 	= 0.0f;
			isPaused 		= true;
		}
	}

	public void ReloadLevel () {
		// Undoes any pause before the scene changes, since timeScale would otherwise stay at 0.
		Time.timeScale		= 1.0f;
		isPaused 			= false;
		guiController.loading.LoadLevelScene("Level"+waveHandler.levelId);
	}

	public void OnUnitEvent (Enemy unit, int eventCode) {
		switch (eventCode) {
		case 1:		// Kill enemy...
			player.RemoveEnemyFromTargets(unit);
			// Only a kill that lands while the window is open raises killStreak. Every kill,
			// counted or not, earns gold and restarts the window at streakRate.
			if(streakTimeElapsed > 0){
				goldAmount 		+= (unit.GoldBonus);
				audioController.PlayAudio("EarnGold");
				killStreak++;
				audioController.PlayAnnouncer("Killstreak", killStreak);
			}else{
				audioController.PlayAudio("EarnGold");
				goldAmount 		+= (unit.GoldBonus);
			}
			streakTimeElapsed	= streakRate;
			unit.KillThisEnemy();
			waveHandler.enemiesOnLevel -= 1;
			break;
			
		case 2:		// Reached end point....
			audioController.PlayAudio("LoseShield");
			player.RemoveEnemyFromTargets(unit);
			// A leaking enemy is deactivated rather than killed, so it pays no gold and leaves the
			// streak unchanged.
			unit.gameObject.SetActive(false);
			// Loss fires once, when a leak takes the defence points from above zero to zero or below.
			bool wasDefended = waveHandler.currentDefensePoints > 0;
			waveHandler.currentDefensePoints -= unit.ShieldValue;
			if(wasDefended && waveHandler.currentDefensePoints <= 0){
				GameOver("Lose");
			}
			waveHandler.enemiesOnLevel -= 1;
			break;

		case 3:		// Enemy spawned/created...
			// A newly spawned enemy gets a health bar from the GUI that tracks its transform.
			FloatingBar bar 		= guiController.CreateFloatingBar();
			unit.hpFloatingbar 		= bar;
			bar.Follow(unit.transform);
			break;
		}
	}
	
	public void OnPlayerEvent (Player unit, int eventCode) {
		switch (eventCode) {
		case 1:		// On Player Destroyed...
			audioController.PlayAnnouncer("PlayerDeath", 0);
			break;
		case 2:		// ---> Rebirth
			if(markerPlayer != null) markerPlayer.SetActive(false);	
			break;
		}
	}

	public void OnPlayerDeath () {
		playerDead 			= true;
		camMove.followTarget = false;
		// deathCount is read before it is incremented, so the first death adds nothing for deaths.
		// With base 5, 2 per death, 1 per wave and wave 3, a second death waits 5 + 2 + 3 = 10
		// seconds.
		respawnTime 		= respawnTimeBase + (respawnTimePerDeath * deathCount) + (respawnTimePerWave * waveHandler.WaveCurrentNum);
		deathCount++;
		guiController.ShowRespawnWindow(true);
	}

	/// <summary>
	/// Reports the finished streak to the achievement controller before clearing it. The best
	/// streak is kept in highestKillStreak.
	/// </summary>
	private void UpdateKillStreak () {
		if(killStreak > highestKillStreak){
			highestKillStreak = killStreak;
		}
		List<string> achievementKeys = new List<string>();
		achievementKeys.Add(AProperties.killStreak);
		achievements.UpdateAchievements(achievementKeys, killStreak);
		killStreak			= 0;
	}

	public void GameOver (string condition) {
		achievements.CheckSameLevelAchievements();
		inputHandler.allowInput = false;
		PlayerPrefs.SetInt("AllowAd", 1);

		// A condition other than "Win" or "Lose" runs only the shared steps above.
		switch (condition) {
		case "Win":
			if (onTriggerEvent != null) {
				onTriggerEvent(gameObject, 2);
			}
			player.Invoke("AudioGameWin", 2.0f);
			player.AllowMove	= false;
			player.allowAttack 	= false;
			trapHandler.AchieveTraps();
			// The HUD is removed one second before the reward screen is shown.
			guiController.Invoke("RemoveHud", 3.0f);
			guiController.Invoke("RewardVictory", 4.0f);
			audioController.fadeTracks = true;
			break;
		case "Lose":
			audioController.PlayAnnouncer("LoseGame", 0);
			guiController.Invoke("RemoveHud", 3.0f);
			guiController.Invoke("RewardDefeat", 4.0f);
			break;
		}
	}
}

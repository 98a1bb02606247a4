/*
 * Builds the end-of-level reward screen. Init works out stars, gems and experience from the
 * finished level, saves them to PlayerPrefs and fills the labels. ShowStars must follow Init,
 * since its reveal reads starsEarned. Its last step sets startEffect, which lets Update animate
 * the experience bar from the old value toward the new total, wrapping at 100 per character level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIReward : MonoBehaviour {
	
	public TextAsset xmlUnlockables;
	
	public UILabel lbl_LevelName;
	public UILabel lbl_Gems;
	public UILabel lbl_HighestCombo;
	public UILabel lbl_RecordCombo;
	public UILabel lbl_deeds1;
	public UILabel lbl_deeds2;
	public UILabel lbl_deeds3;
	public UISprite fill_XpBar;
	public Star star1;
	public Star star2;
	public Star star3;
	public UILabel lbl_LevelsReceived;
	public UIGrid achievementsGrid;
	public GameObject achievementBlockPrefab;
	public UILabel lbl_extraAchievements;
	
	public GameObject levelUp;
	public LoadScene loading;

	
	private int charLevel;
	private int currentXp;
	private int starsEarned;
	private int newStarsEarned;
	private int maxStarsOnLevel;
	private int gemsEarned;
	private bool startEffect;
	private float curXp;
	private float targetXp;
	private int levelsReceived;
	
	private GameController game;
	private AudioController audioController;
	private WaveHandler waveHandler;
	private RewardHandler rewardHandler;
	private ConsumableHandler consumableHandler;
	private AchievementController achievementController;
	
	
	void Awake () {
		game = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
		audioController = GameObject.FindGameObjectWithTag ("AudioController").GetComponent<AudioController>();
		rewardHandler = game.GetComponent<RewardHandler>();
		waveHandler 		= GameObject.FindGameObjectWithTag ("WaveHandler").GetComponent<WaveHandler>();
		consumableHandler 	= game.GetComponent<ConsumableHandler>();
		achievementController = game.GetComponent<AchievementController>();
	}
	
	
	/// <summary>
	/// curXp climbs 40 per second from the pre-reward value, and each wrap at 100 takes 100 off
	/// targetXp: a target of 170 from 50 fills to 100, wraps, then stops at 70.
	/// </summary>
	void Update() {
		if (startEffect) {
			curXp += Time.deltaTime * 40;
			fill_XpBar.fillAmount = curXp / 100;
			if (curXp >= 100) {
				curXp = 0;
				CheckLevelUp();
			}
			if (curXp >= targetXp) {
				curXp = targetXp;
				startEffect = false;
			}
		}
	}
	
	public void Init() {
		// Runs first because it assigns gemsEarned rather than adding to it; every later bonus
		// adds on top.
		ShowAchievements();
		currentXp = PlayerPrefs.GetInt ("xpPoints");
		charLevel = PlayerPrefs.GetInt (PrefsKeys.CharLevel(CharController.heroId));
		maxStarsOnLevel = PlayerPrefs.GetInt (PrefsKeys.StarsOnLevel(waveHandler.levelId));
		curXp = currentXp;
		fill_XpBar.fillAmount = curXp / 100;
		lbl_LevelName.text = waveHandler.levelName; // level name
		
		CheckStars();
		lbl_HighestCombo.text = game.highestKillStreak.ToString();
		int savedKillstreak = PlayerPrefs.GetInt ("HighestKillStreak");
		// The record label shows the saved best from before this level; the stored value is raised
		// only when beaten.
		lbl_RecordCombo.text = savedKillstreak.ToString();
		if (game.highestKillStreak > savedKillstreak) {
			PlayerPrefs.SetInt ("HighestKillStreak", game.highestKillStreak);
		}
		gemsEarned += game.highestKillStreak * rewardHandler.gemsPerCombo; // kill streak gems
								
		// Glorious Deed 1
		if (GloriousDeed1()) {
			lbl_deeds1.transform.parent.gameObject.SetActive(true);
			lbl_deeds1.text = rewardHandler.gemsPerDeed.ToString();
			gemsEarned += rewardHandler.gemsPerDeed;
		}
		// Glorious Deed 2
		if (GloriousDeed2()) {
			lbl_deeds2.transform.parent.gameObject.SetActive(true);
			lbl_deeds2.text = rewardHandler.gemsPerDeed.ToString();
			gemsEarned += rewardHandler.gemsPerDeed;
		}
		// Glorious Deed 3
		if (GloriousDeed3()) {
			lbl_deeds3.transform.parent.gameObject.SetActive(true);
			lbl_deeds3.text = rewardHandler.gemsPerDeed.ToString();
			gemsEarned += rewardHandler.gemsPerDeed;
		}
		
		
		// set fantasy to next level
		int currentSceneryProfile = PlayerPrefs.GetInt ("SceneryLevelProfile");
		// Moves the scenery profile to the next level only when this level is not behind it, so
		// replaying older levels never lowers it.
		if (waveHandler.levelId >= currentSceneryProfile) {
			PlayerPrefs.SetInt ("SceneryLevelProfile", waveHandler.levelId + 1);
		}
		
		// Calculate stars
		int xpDiference = 0;
		// Only stars above the previous best pay experience and full star gems: best 1, earned 3
		// and xpPerStar 60 give 120 experience. Otherwise the reward is a tenth of gemsPerStar
		// times the best, rounded.
		newStarsEarned = starsEarned - maxStarsOnLevel;
		if (newStarsEarned > 0) {
			xpDiference = (starsEarned - maxStarsOnLevel) * game.xpPerStar;
			PlayerPrefs.SetInt (PrefsKeys.StarsOnLevel(waveHandler.levelId), starsEarned);
			gemsEarned += rewardHandler.gemsPerStar * newStarsEarned; // new stars gems
		} else {
			int gemsRec = Mathf.RoundToInt((float)rewardHandler.gemsPerStar * maxStarsOnLevel * 0.1f);
			Debug.Log (gemsRec);
			gemsEarned += gemsRec;
		}
		lbl_Gems.text = gemsEarned.ToString();  // gems earned total
		
		// sum of gems earned
		int sumGemsEarned = PlayerPrefs.GetInt ("GemPoints") + gemsEarned;
		PlayerPrefs.SetInt("GemPoints", sumGemsEarned);
		
		// check if character already reached maximum level
		if (charLevel < CharController.maxCharLevel) {
			// At the maximum level no experience is added or saved. targetXp keeps the unwrapped
			// total for the bar, while currentXp is reduced 100 at a time for storage: 50 plus 120
			// is saved as one level up with 70.
			currentXp += xpDiference;
			targetXp = currentXp;
			while (currentXp >= 100) {
				currentXp = currentXp - 100;
				charLevel++;
			}
			PlayerPrefs.SetInt(PrefsKeys.CharLevel(CharController.heroId), charLevel);
			PlayerPrefs.SetInt("xpPoints", currentXp);
		}
		CheckUnlockables();
		PlayerPrefs.Save();
	}
	
	private void CheckLevelUp() {
		// Called at each wrap of the bar; it consumes 100 of the remaining target and counts one
		// level for the level-up banner.
		if (targetXp >= 100) {
			targetXp = targetXp - 100;
			levelsReceived ++;
			lbl_LevelsReceived.text = "+" + levelsReceived.ToString();
			levelUp.SetActive(true);
		}
	}

	public void PlayVictoryAudio () {
		audioController.PlayTrack ("Victory");
		audioController.PlayAudio ("Reward");
	}
	public void OnClickReplay() {
		Time.timeScale = 1.0f;
		GameController.isPaused = false;
		loading.LoadLevelScene ("Level" + waveHandler.levelId.ToString());
	}

	public void OnClickMenu () {
		GameController.isPaused = false;
		loading.LoadLevelScene("MapMenu");
	}
	
	/// <summary>
	/// Shows at most three blocks, walking the list from its end backwards; with five unlocked, the
	/// last three appear and the label reads "+ 2 others...".
	/// </summary>
	private void ShowAchievements() {
		List<Achievement> achievements = achievementController.unlockedAchievementsOnLevel;
		int count = achievements.Count;
		if (count <= 0) {
			return;
		}
		gemsEarned = rewardHandler.gemsPerAchievement * achievements.Count;
		
		int numExceed = achievements.Count - 3;
		if (numExceed > 0) {
			lbl_extraAchievements.text = "+ " + numExceed + " others...";
		}
		for (int i=0; i<3; i++) {
			count --;
			if (count >= 0) {
				// Spawned off-screen, then parented to the grid with local position and scale
				// reset so Reposition can lay it out.
				GameObject achievementGO = Instantiate(achievementBlockPrefab, new Vector3(0, 5000f, 0), Quaternion.identity) as GameObject;
				achievementGO.transform.parent = achievementsGrid.transform;
				achievementGO.transform.localPosition = Vector3.zero;
				achievementGO.transform.localScale = Vector3.one;
				RewardAchievementBlock rab = achievementGO.GetComponent<RewardAchievementBlock>();
				rab.Init(rewardHandler.gemsPerAchievement, achievements[count].Title);
			}
		}
		achievementsGrid.Reposition();
	}
	
	private void CheckStars() {
		// Stars from earlier plays are shown as placeholders; RoutineShowStars swaps in real ones
		// for this run.
		if (maxStarsOnLevel >= 1) {
			star1.Init(false);
		}
		if (maxStarsOnLevel >= 2) {
			star2.Init(false);
		}
		if (maxStarsOnLevel >= 3) {
			star3.Init(false);
		}
		
		// The ratio of defense points left decides the stars: full gives 3, at least half gives 2,
		// anything less still 1. For example, 30 of 40 is 0.75, which gives 2.
		float fillPercent = (float) (waveHandler.currentDefensePoints) / waveHandler.totalDefensePoints;
		if (fillPercent >= 1) {
			starsEarned = 3;
		} else if (fillPercent >= 0.50f) {
			starsEarned = 2;
		} else {
			starsEarned = 1;
		}
	}
	
	public void ShowStars() {
		StartCoroutine(RoutineShowStars());
	}
	
	/// <summary>
	/// Star one is always revealed, since at least one is earned. Each reveal waits half a second,
	/// and startEffect is set last so the bar fills only after the stars.
	/// </summary>
	private IEnumerator RoutineShowStars() {
		yield return new WaitForSeconds (1);
		if (!star1.IsAlive) {
			star1.Init(true);
			yield return new WaitForSeconds (0.5f);
		}
		if (starsEarned >= 2) {
			if (!star2.IsAlive) {
				star2.Init(true);
				yield return new WaitForSeconds (0.5f);
			}
		}
		if (starsEarned >= 3) {
			if (!star3.IsAlive) {
				star3.Init(true);
			}
		}
		startEffect = true;
	}	
	
	public void CheckUnlockables() {
		XMLHandler xml = new XMLHandler(xmlUnlockables);
		
		// Each entry holds a type and then an id; only "trap" entries act, marking a not yet
		// unlocked trap as unlocked and raising GeneralConfig.unlockedTrap.
		List<List<string>> unlockables = xml.GetUnlockablesByLevel(waveHandler.levelId.ToString());
		
		for (int i=0; i<unlockables.Count; i++) {
			switch(unlockables[i][0]) {
			case "trap":
				int isTrapUnlocked = PlayerPrefs.GetInt (PrefsKeys.TrapStatus(unlockables[i][1]));
				if (isTrapUnlocked == 0) {
					GeneralConfig.unlockedTrap = true;
					PlayerPrefs.SetInt (PrefsKeys.TrapStatus(unlockables[i][1]), 1);
				}
				break;
			}
		}
		
	}
	/// <summary>
	/// Deed one needs no deaths, deed two needs full defense points, and deed three is never
	/// granted.
	/// </summary>
	public bool GloriousDeed1 () {
		if (game.deathCount > 0) {
			return false;
		}
		return true;
	}
	public bool GloriousDeed2 () {
		if (waveHandler.currentDefensePoints < waveHandler.totalDefensePoints) {
			return false;
		}
		return true;
	}
	public bool GloriousDeed3 () {
		return false;
	}
}

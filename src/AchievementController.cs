using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds what the player does to saved counters, one per key path (e.g. trapKills/dartWall), and
/// unlocks the achievements of the data file whose counter reaches the goal. Those unlocked and
/// not paid yet are listed in unlockedAchievementsOnLevel, which the end screens show and pay.
/// </summary>
public class AchievementController : MonoBehaviour {

	public TextAsset xmlAchievements;
	public List<Achievement> unlockedAchievementsOnLevel = new List<Achievement>();

	public List<Achievement> Achievements { get; private set; }

	// Counters of this level only, for the achievements to reach within one level
	private Dictionary<string, int> levelCounters = new Dictionary<string, int>();
	private bool levelOver;

	void Awake () {
		Achievements = new List<Achievement>();
		XMLHandler xmlHandler = new XMLHandler(xmlAchievements);
		foreach (List<string> row in xmlHandler.GetAchievementsInfo()) {
			Achievement achiev = new Achievement(row);
			Achievements.Add(achiev);
			// Unlocked in the menu or in a level left unfinished: paid at the end of this level
			if (achiev.Status == 1) unlockedAchievementsOnLevel.Add(achiev);
		}
	}

	public void UpdateAchievements (List<string> keys, int amount) {
		string path = string.Join("/", keys.ToArray());
		int total = PlayerPrefs.GetInt("Achievement_" + path) + amount;
		PlayerPrefs.SetInt("Achievement_" + path, total);

		int levelCount;
		levelCounters.TryGetValue(path, out levelCount);
		levelCounters[path] = levelCount + amount;

		foreach (Achievement achiev in Achievements) {
			if (!achiev.sameLevel && achiev.key == path && total >= achiev.goal) Unlock(achiev);
		}
	}

	// At game over: checks the goals of this level, then hands the list to the end screen
	public void CheckSameLevelAchievements () {
		foreach (Achievement achiev in Achievements) {
			int levelCount;
			levelCounters.TryGetValue(achiev.key, out levelCount);
			if (achiev.sameLevel && levelCount >= achiev.goal) Unlock(achiev);
		}
		levelOver = true;
		foreach (Achievement achiev in unlockedAchievementsOnLevel) achiev.Status = 2;
	}

	private void Unlock (Achievement achiev) {
		if (achiev.CheckUnlock()) return;
		// Once the level is over, the end screen about to show pays it
		achiev.Status = levelOver ? 2 : 1;
		unlockedAchievementsOnLevel.Add(achiev);
	}
}

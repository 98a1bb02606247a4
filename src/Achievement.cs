using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One achievement of the data file: the counter (key path) it watches, the goal that unlocks it
/// and whether the goal must be reached within one level. Its status is saved: 0 locked, 1
/// unlocked and not paid yet, 2 paid.
/// </summary>
public class Achievement {

	public string id;
	public string key;
	public int goal;
	public bool sameLevel;

	public string Title { get; private set; }
	public string Description { get; private set; }

	// A row of XMLHandler.GetAchievementsInfo: id, title, description, key path, goal, same level
	public Achievement (List<string> row) {
		id = row[0];
		Title = row[1];
		Description = row[2];
		key = row[3];
		goal = int.Parse(row[4]);
		sameLevel = row[5] == "1";
	}

	public int Status {
		get { return PlayerPrefs.GetInt("AchievementStatus_" + id); }
		set { PlayerPrefs.SetInt("AchievementStatus_" + id, value); }
	}

	public bool CheckUnlock () {
		return Status > 0;
	}
}

// The data files of src/Data read through the game code that uses them, as the game joins them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Host;
using static Play;

/// <summary>
/// Drives whole levels through scripted commands and reads back texts, fill amounts, prefs and live
/// objects. It checks that values on screen, enemy stats, unlocks and achievement keys match what
/// the data gives. Each test starts from Fresh with a level and a prefs string, then advances time
/// and input with Do.
/// </summary>
public class DataTests {
	static Enemy Spawn (int monsterId) {
		WaveHandler waves = Object.FindObjectOfType<WaveHandler>();
		// Starts the spawn coroutine directly, then lets 0.1 s pass so the new enemy exists; the
		// result is the last active Enemy among the live objects, which relies on a new spawn
		// coming last in that order.
		waves.StartCoroutine(waves.SpawnEnemyOnSpawnPoint(1, monsterId, 1, 0));
		Do("wait 0.1");
		return Engine.Live().Select(go => go.GetComponent<Enemy>()).Last(e => e != null && e.gameObject.activeInHierarchy);
	}

	// traps.xml (upgrade levels applied), monsters.xml, heroes.xml, skills.xml (upgraded branches), consumables.xml, achievements.xml
	[Fact]
	public void ALevelSetsUpTrapsHeroSkillsMonstersPotionsAndAchievementsFromTheirData () {
		Fresh("Level1", FirstPlay + " TutorialCompletedLevel_1=1 TrapLevel_1=4 TrapLevel_10=2 TrapLevel_8=3 Skill2Status_1=1 SkillLevel_1_2=2 SkillLevel_2_2=3");
		Do("wait 0.5", "click BtnNo", "wait 0.5");
		Assert.Equal(new[] { "25", "15", "10" }, new[] { Text("BtnTrap1/Cost"), Text("BtnTrap2/Cost"), Text("BtnTrap3/Cost") });
		Place(1, -4.5f, -2.75f);
		Place(3, -8, 0);
		Assert.Equal(6, Program.Find("TrapDartWall(Clone)/TriggerArea").GetComponent<BoxCollider>().size.x);
		Enemy goblin = Spawn(1);
		Do("wait 4");
		Assert.Equal(0.17, Fill("FloatingBar(Clone)/Fill"), 2);
		Enemy cyclops = Spawn(2), kamikaze = Spawn(3);
		Assert.Equal(new[] { 2.5f, 1.5f, 3.5f }, new[] { goblin.MoveSpeed, cyclops.MoveSpeed, kamikaze.MoveSpeed });
		Assert.True(cyclops.IsImmuneToTrap("9") && !goblin.IsImmuneToTrap("9"));
		cyclops.ReceiveDamage(30);
		kamikaze.ReceiveDamage(30);
		foreach (Enemy e in new[] { goblin, cyclops }) e.transform.position = GameObject.Find("GoalPoint1").transform.position;
		Do("wait 0.2");
		Assert.Contains(Program.ScreenLines(Program.Find("PanelFloating")), l => l.EndsWith("fill 0.88"));
		Assert.Equal(new[] { "80", "6" }, new[] { Text("PanelHud/Gold"), Text("PanelHud/Defense") });
		Vector3 start = Program.Find("Warrior(Clone)").transform.position;
		Do("axis 1 0", "wait 1", "axis 0 0");
		// One second at axis 1 should move the hero about six units.
		Assert.InRange((Program.Find("Warrior(Clone)").transform.position - start).magnitude, 5.8f, 6.4f);
		Do("button Skill1", "wait 2.1");
		Assert.Equal(0.84, Fill("MpBar"), 2);
		Assert.Equal(0.74, Fill("BtnSkill1/Cooldown"), 2);
		Do("button Skill2", "wait 0.1");
		Assert.Equal(0.49, Fill("MpBar"), 2);
		Program.Find("Warrior(Clone)").GetComponent<CharacterHealth>().OnAttacked(cyclops.gameObject, 100);
		Do("wait 0.1");
		Assert.Equal(0.75, Fill("HpBar"), 2);
		Do("button HPPotion", "button MPPotion", "wait 1");
		// Rounded before comparing, since Assert.Equal on arrays of doubles compares exactly.
		Assert.Equal(new[] { 0.85, 0.62 }, new[] { System.Math.Round(Fill("HpBar"), 2), System.Math.Round(Fill("MpBar"), 2) });
		// Values of every public field of AProperties, read as static strings; each achievement
		// key, split on '/', must use only these.
		string[] keys = typeof(AProperties).GetFields().Select(f => (string)f.GetValue(null)).ToArray();
		Assert.Equal(15, GameController.achievements.Achievements.Count);
		Assert.All(GameController.achievements.Achievements, a => Assert.Subset(keys.ToHashSet(), a.key.Split('/').ToHashSet()));
	}

	// waves_levelN.xml through WaveHandler (waves, subwaves, enemies, spawn points), levelsInfo.xml (the name shown), unlockables.xml (GUIReward)
	[Fact]
	public void EachLevelPlaysItsWavesFromItsSpawnPointsAndWinsWithItsNameAndUnlocks () {
		string[] names = { "Goblin Pass", "Cyclops Bridge", "Twin Gates" };
		int[][] counts = { new[] { 3, 5, 14 }, new[] { 2, 4, 12 }, new[] { 3, 6, 20 } }, unlocks = { new[] { 7, 9, 11 }, new[] { 2, 4, 12 }, new[] { 3, 5, 6 } };
		for (int level = 1; level <= 3; level++) {
			Fresh("Level" + level, FirstPlay + " TutorialCompletedLevel_1=1 TutorialCompletedLevel_2=1");
			if (level == 1) Do("wait 0.5", "click BtnNo");
			HashSet<int> lanes = new HashSet<int>();
			int waves = 0, kills = 0;
			// At most 80 rounds of half a second. Each round releases a wave when its button
			// shows, then kills every live enemy and records its lane as the z coordinate rounded
			// to a whole number.
			for (int i = 0; i < 80 && !Shown("RewardVictory"); i++) {
				if (Shown("BtnReleaseWave")) {
					Do("button ReleaseWave");
					waves++;
				}
				Do("wait 0.5");
				foreach (Enemy e in Engine.Live().Select(go => go.GetComponent<Enemy>()).Where(e => e != null && e.gameObject.activeInHierarchy && !e.dead)) {
					lanes.Add(Mathf.RoundToInt(e.transform.position.z));
					e.ReceiveDamage(1000);
					kills++;
				}
			}
			// Waves released, the fourth space-separated word of the wave label, and enemies
			// killed, checked against the row for this level.
			Assert.Equal(counts[level - 1], new[] { waves, int.Parse(Object.FindObjectOfType<GUIController>().lbl_WaveCon.text.Split(' ')[3]), kills });
			// Level 3 should spawn on the lanes at z -2 and 2, the others on z 0 only.
			Assert.Equal(level == 3 ? new[] { -2, 2 } : new[] { 0 }, lanes.OrderBy(z => z));
			Assert.Equal(names[level - 1], Text("RewardVictory/LevelName"));
			Assert.All(unlocks[level - 1], id => Assert.Equal(1, Pref(PrefsKeys.TrapStatus(id.ToString()))));
		}
	}
}

// The rules beneath the jobs (waves, streaks, respawn, refunds, rewards, shops, billing, the
// project's own classes), through the scenes as host/ builds them and the game's own calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Host;
using static Play;

public class RuleTests {
	/// <summary>
	/// Enemy components on active objects that are not dead; killed enemies drop out even before
	/// they are removed.
	/// </summary>
	static List<Enemy> Enemies () {
		return Engine.Live().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Enemy>()).Where(e => e != null && !e.dead).ToList();
	}

	// Kills n of the enemies on the level as a hit does
	static void Kill (int n) {
		// If fewer than n are alive, Take kills them all. The 0.1 s wait lets the deaths be
		// handled before anything is checked.
		foreach (Enemy e in Enemies().Take(n)) e.ReceiveDamage(1000);
		Do("wait 0.1");
	}

	// Sends the next wave and kills each subwave once it has spawned
	static void PlayWave (int subwaves) {
		// Each subwave gets 3.5 s to spawn before up to nine enemies are killed.
		Do("button ReleaseWave");
		for (int i = 0; i < subwaves; i++) {
			Do("wait 3.5");
			Kill(9);
		}
	}

	/// <summary>
	/// Lines of the prefs file as a set; order and duplicate lines are lost.
	/// </summary>
	static HashSet<string> Saved () { return new HashSet<string>(File.ReadAllLines(PlayerPrefs.FilePath)); }

	// The saved key=value lines that differ from before, in order
	static string[] Changes (HashSet<string> before) { return Saved().Where(l => !before.Contains(l)).OrderBy(l => l).ToArray(); }

	/// <summary>
	/// Reads the wave label straight from the GUIController, with no path lookup.
	/// </summary>
	static string Wave () { return Object.FindObjectOfType<GUIController>().lbl_WaveCon.text; }

	[Fact]
	public void SubwavesStartAtTheirReleaseCountAndOnlyTheLastWaveWins () {
		Fresh("Level2", FirstPlay + " TutorialCompletedLevel_2=1");
		Do("wait 0.5", "button ReleaseWave", "wait 3.5");
		// Two kills keep the label at Wave 1 / 4. The third kill releases the next subwave and
		// moves the label to 2 / 4.
		Kill(2);
		Assert.Equal("Wave 1 / 4", Wave());
		Kill(1);
		Assert.Equal("Wave 2 / 4", Wave());
		Do("wait 2");
		Kill(9);
		// Once all enemies are dead, the release button comes back for the next wave.
		Assert.True(Shown("BtnReleaseWave"));
		Do("button ReleaseWave", "wait 3.5");
		Kill(1);
		Assert.Equal("Wave 3 / 4", Wave());
		Kill(1);
		Assert.Equal("Wave 4 / 4", Wave());
		Do("wait 2");
		Kill(9);
		// Clearing the last wave brings up the victory reward after 4.5 s.
		Do("wait 4.5");
		Assert.True(Shown("RewardVictory"));
	}

	[Fact]
	public void KillsInsideTheStreakWindowMakeAStreakThatClosesIntoItsAchievement () {
		Fresh("Level3", FirstPlay);
		Do("wait 0.5", "button ReleaseWave", "wait 3.5");
		Enemy first = Enemies()[0];
		Kill(1);
		// A dead enemy hit again before it goes counts no second kill
		Assert.False(first.ReceiveDamage(1000));
		Assert.Equal(1, Pref("Achievement_enemyDeaths"));
		// A single kill followed by a 3.1 s gap records no streak.
		Do("wait 3.1");
		Assert.Equal(0, Pref("Achievement_killStreak"));
		Kill(1);
		Do("wait 1");
		Kill(2);
		// Kills 1 s apart make the label read x2, and gold reaches 190. After 3.1 s of quiet the
		// label hides and the streak is recorded as 2.
		Assert.Equal("x2", Text("KillStreak/Count"));
		Assert.Equal("190", Text("PanelHud/Gold"));
		Do("wait 3.1");
		Assert.False(Shown("KillStreak"));
		Assert.Equal(2, Pref("Achievement_killStreak"));
	}

	[Fact]
	public void TheFrenzyDealsItsDamagePerSecond () {
		// PrefsKeys.SkillLevel(2, 5) at 3 sets the level of that frenzy node.
		Fresh("Level3", FirstPlay + " Skill2Status_1=1 " + PrefsKeys.SkillLevel(2, 5) + "=3");
		Do("wait 0.5", "button ReleaseWave", "wait 3.5");
		Enemy goblin = Enemies()[0];
		// The goblin is moved one unit right of the hero so the frenzy reaches it.
		goblin.transform.position = Object.FindObjectOfType<PlayerWarrior>().transform.position + Vector3.right;
		Do("wait 0.1", "button Skill2", "wait 0.5");
		// Berserker's 100 a second for half a second, within a step's hit
		Assert.InRange(60 * (1 - goblin.HealthPercent), 46, 54);
	}

	[Fact]
	public void RespawnWaitsTheBaseTimePlusTimePerDeathAndPerWave () {
		// Level3 is started without extra progress, so the first death waits only the base time.
		Fresh("Level3", FirstPlay);
		Do("wait 0.5", "button ReleaseWave", "wait 0.5");
		CharacterHealth hero = Object.FindObjectOfType<PlayerWarrior>().GetComponent<CharacterHealth>();
		// A hit of 1000 from an enemy kills the hero at once, and the respawn countdown shows 5.
		hero.OnAttacked(Enemies()[0].gameObject, 1000);
		Do("wait 0.1");
		Assert.Equal("5", Text("RespawnWindow/Time"));
		// The window is still open 5.9 s after the hit and gone by 6.1 s.
		Do("wait 5.8");
		Assert.True(Shown("RespawnWindow"));
		Do("wait 0.2");
		Assert.False(Shown("RespawnWindow"));
		hero.OnAttacked(Enemies()[0].gameObject, 1000);
		Do("wait 0.1");
		// The second death, in the same wave, waits 7 instead of 5.
		Assert.Equal("7", Text("RespawnWindow/Time"));
	}

	[Fact]
	public void ASoldTrapRefundsThreeQuartersOnceItHasFired () {
		Fresh("Level1", FirstPlay + " TutorialCompletedLevel_1=1");
		Do("wait 0.5", "click BtnNo", "axis 1 -1", "wait 2", "axis 0 0");
		// The slot-1 trap, which costs 30, is placed next to the path and left to fire during the
		// wave.
		Place(1, -4, -2.75f);
		Do("button ReleaseWave", "wait 6");
		Kill(9);
		Do("wait 3.5");
		int gold = int.Parse(Text("PanelHud/Gold"));
		Do("click BtnSellTrap", "press -4 -2.75", "wait 0.1", "release", "wait 0.1");
		// Three quarters of 30 is 22.5, and the refund is 22.
		Assert.Equal(gold + 22, int.Parse(Text("PanelHud/Gold")));
	}

	[Fact]
	public void VictoryStarsFollowTheDefenceLeftAndNewStarsAddTheirXp () {
		// Level1 already has one star, so only new stars add XP. xpPoints=90 and TrapStatus_9=2
		// let the level-up and the kept status be checked.
		Fresh("Level1", FirstPlay + " TutorialCompletedLevel_1=1 StarsOnLevel_1=1 xpPoints=90 TrapStatus_9=2");
		Do("wait 0.5", "click BtnNo", "button ReleaseWave", "wait 3");
		// Every enemy of the first subwave is moved onto the goal, so they all leak and defence
		// drops from 10 to 7.
		foreach (Enemy e in Enemies()) e.transform.position = GameObject.Find("GoalPoint1").transform.position;
		Do("wait 0.5");
		Assert.Equal("7", Text("PanelHud/Defense"));
		PlayWave(2);
		PlayWave(2);
		Do("wait 4.5");
		// With defence at 7, the victory gives 2 stars. The hero reaches level 2 with 10 XP left,
		// and trap 9 keeps status 2.
		Assert.Equal(2, Pref("StarsOnLevel_1"));
		Assert.Equal(2, Pref("CharLevel_1"));
		Assert.Equal(10, Pref("xpPoints"));
		Assert.Equal(new[] { 1, 2, 1 }, new[] { Pref("TrapStatus_7"), Pref("TrapStatus_9"), Pref("TrapStatus_11") });
	}

	[Fact]
	public void TooFewGemsBuyNoTrapAndAPaidPackAddsItsGemsOnce () {
		Fresh("MenuSplash", FirstPlay + " SceneryLevelMap=1 GemPoints=35 TrapStatus_2=1");
		Do("click BtnPlay", "wait 1", "click BtnTrapShop", "wait 0.2", "click TrapGrid/2");
		Assert.Equal("Big Bertha", Text("TrapShop/TrapName"));
		HashSet<string> before = Saved();
		Do("click BuyTrap", "click TrapShop/BtnClose", "click BtnGemShop", "wait 0.1");
		// Buying at 35 gems (the trap costs 40) and opening the gem shop write nothing to the
		// prefs file.
		Assert.Empty(Changes(before));
		// The flag is static. The finally block turns it off again so the other tests see unpaid
		// purchases.
		OnePF.OpenIAB.testPurchasesPaid = true;
		try {
			Do("click Gems_SmallPack", "wait 0.2");
			// A second Process after the purchase must not pay again: gems go from 35 to 535, +500
			// once.
			PurchaseController.instance.Process();
			Do("wait 0.2");
		} finally { OnePF.OpenIAB.testPurchasesPaid = false; }
		Assert.Equal(535, Pref("GemPoints"));
	}

	[Fact]
	public void EachSkillBranchAndTrapIsSavedUnderItsOwnKey () {
		Fresh("MenuSplash", FirstPlay + " SceneryLevelMap=1 CharLevel_1=2 Skill2Status_1=1 GemPoints=50 TrapStatus_2=1 StarsOnLevel_1=3");
		Do("click BtnPlay", "wait 1", "click BtnSkillShop", "wait 0.1");
		HashSet<string> before = Saved();
		// CharLevel_1=2 gives one point. Tree2/Node3 spends it, so Tree1/Node3 gets nothing.
		// Changes are sorted, which fixes the expected order.
		Do("click Tree2/Node3", "click NodeInfo/Upgrade", "click Tree1/Node3", "click NodeInfo/Upgrade");
		Assert.Equal(new[] { "Achievement_skillPoints/warriorFrenzy=1", PrefsKeys.SkillLevel(2, 3) + "=1", "SpentSkillPoints=1" }, Changes(before));
		Assert.Equal(0, Pref(PrefsKeys.SkillLevel(2, 1)) + Pref(PrefsKeys.SkillLevel(1, 3)));
		Do("click SkillShop/BtnClose", "click BtnTrapShop", "wait 0.2", "click TrapGrid/2");
		before = Saved();
		Do("click BuyTrap", "click TrapShop/Upgrade");
		// Buying trap 2 takes gems from 50 to 10. The upgrade spends a star point, and status and
		// level are saved under trap 2's own keys.
		Assert.Equal(new[] { "GemPoints=10", "SpentStarPoints=1", PrefsKeys.TrapLevel("2") + "=1", PrefsKeys.TrapStatus("2") + "=2" }, Changes(before));
	}

	/// <summary>
	/// Adds amount to the counter whose key path is the given keys, in order.
	/// </summary>
	static void Count (int amount, params string[] keys) { GameController.achievements.UpdateAchievements(keys.ToList(), amount); }

	[Fact]
	public void AchievementCountersAddUpPerKeyPathAndSameLevelGoalsCountOneLevel () {
		Fresh("Level3", FirstPlay + " Achievement_enemyDeaths=2 Achievement_trapKills/spikedFloor/goblins=1");
		Do("wait 0.5");
		// The goblins path goes from 1 to 2. Adding 5 on the shorter trapKills/spikedFloor path
		// leaves AchievementStatus_14 at 0; it reaches 1 only after the second goblins count.
		Count(1, AProperties.trapKills, AProperties.spikedFloor, AProperties.goblins);
		Count(5, AProperties.trapKills, AProperties.spikedFloor);
		Assert.Equal(0, Pref("AchievementStatus_14"));
		Count(1, AProperties.trapKills, AProperties.spikedFloor, AProperties.goblins);
		// enemyDeaths goes from 2 to 6. Status 1 marks a goal reached on the level, and the end
		// screen turns it into 2, with 20 gems paid.
		Count(4, AProperties.enemyDeaths);
		Assert.Equal(new[] { 1, 0, 1 }, new[] { Pref("AchievementStatus_1"), Pref("AchievementStatus_2"), Pref("AchievementStatus_14") });
		Do("key L", "wait 4.5");
		Assert.Equal(new[] { 2, 0, 2 }, new[] { Pref("AchievementStatus_1"), Pref("AchievementStatus_2"), Pref("AchievementStatus_14") });
		Assert.Equal(20, Pref("GemPoints"));
		// Null keeps the file, so the counter continues from 6 and reaches 11.
		Fresh("Level3", null);
		Do("wait 0.5");
		Count(5, AProperties.enemyDeaths);
		Do("key L", "wait 4.5");
		Assert.Equal(2, Pref("AchievementStatus_2"));
		Assert.Equal(11, Pref("Achievement_enemyDeaths"));
	}
}

// One test a job of the title menu and the level map (JOBS.md 1-9), played with the player's commands.
using System.Linq;
using UnityEngine;
using Xunit;
using Host;
using static Play;

/// <summary>
/// Each test starts at MenuSplash, reaches a menu or shop through BtnPlay and clicks, and checks
/// labels and saved prefs.
/// </summary>
public class MenuJobTests {
	/// <summary>
	/// With SceneryLevelMap set, BtnPlay opens the level map instead of Level1, and the shops and
	/// the journal are reached from there.
	/// </summary>
	const string Map = FirstPlay + " SceneryLevelMap=1 ";

	[Fact]
	public void FirstStartWritesTheProgressAndPlayOpensLevel1ThenTheMap () {
		Fresh("MenuSplash", "");
		// With an empty file, the splash writes exactly FirstPlay's key=value words, one per line
		// and in the same order.
		Assert.Equal(FirstPlay.Split(' '), System.IO.File.ReadAllLines(PlayerPrefs.FilePath));
		Do("click BtnPlay", "wait 0.2");
		Assert.Equal("Level1", Engine.loadedScene);
		// Null keeps the file written by the first run. With that progress, BtnPlay goes to the
		// map.
		Fresh("MenuSplash", null);
		Do("click BtnPlay", "wait 0.2");
		Assert.Equal("MapMenu", Engine.loadedScene);
	}

	[Fact]
	public void OptionsToggleCreditsResetAndQuit () {
		Fresh("MenuSplash", FirstPlay + " GemPoints=50");
		// Music is turned off, then the map is opened and left. The toggle and the splash's
		// AudioSource must still be off afterwards.
		Do("click MusicToggle", "click BtnPlay", "wait 1", "click BtnBack", "wait 0.2");
		Assert.True(Shown("MusicToggle/Off"));
		Assert.True(Program.Find("MenuSplash").GetComponent<AudioSource>().mute);
		Do("click BtnCredits");
		Assert.False(Shown("MainMenu"));
		// Reset restores the first-play values: gems go from 50 to 0, and slot 0 holds trap 1
		// again.
		Do("click BtnDone", "click BtnResetData");
		Assert.True(Shown("MainMenu"));
		Assert.Equal(0, Pref("GemPoints"));
		Assert.Equal(1, Pref("SelectedTrapSlot_0"));
		Do("button Pause");
		Assert.True(Shown("QuitPopup"));
		Do("click BtnNo");
		Assert.False(Shown("QuitPopup"));
		// Pause on the main menu opens the quit popup; BtnYes sets Engine.quit.
		Do("button Pause", "click BtnYes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LevelMapShowsPinsStarsAndPlaysTheChosenLevel () {
		Fresh("MenuSplash", FirstPlay + " StarsOnLevel_1=2 SceneryLevelProfile=2 SceneryLevelMap=1 CharLevel_1=2 xpPoints=45");
		Do("click BtnPlay", "wait 1");
		Assert.Equal("2", Text("Map/HeroLevel"));
		// One level with 2 stars gives "2 / 9", and its pin shows exactly two earned stars.
		Assert.Equal("2 / 9", Text("Map/Stars"));
		Assert.Equal(2, System.Array.FindAll(new[] { "Star1", "Star2", "Star3" }, s => Shown("Pin1/Banner/" + s + "/Earned")).Length);
		Do("click Pin1");
		Assert.Equal("Goblin Pass", Text("LevelInfo/LevelName"));
		Do("click LevelInfo/BtnPlay", "wait 0.2");
		Assert.Equal("Level1", Engine.loadedScene);
		// Level3, the last, won: the map opens on it
		Fresh("MenuSplash", FirstPlay + " SceneryLevelProfile=4 SceneryLevelMap=3");
		Do("click BtnPlay", "wait 1");
		Assert.Equal("Twin Gates", Text("LevelInfo/LevelName"));
	}

	[Fact]
	public void TrapShopBuysUpgradesResetsAndSlotsATrap () {
		Fresh("MenuSplash", Map + "StarsOnLevel_1=3 StarsOnLevel_2=1 SceneryLevelProfile=3 TrapStatus_2=1 GemPoints=50 TrapStatus_7=2 TrapLevel_7=2");
		Do("click BtnPlay", "wait 1", "click BtnTrapShop", "wait 0.2", "click TrapGrid/7");
		// Trap 7 at level 2 shows damage 30 and a cooldown of 1 s.
		Assert.Equal(new[] { "30", "1s" }, new[] { Text("TrapShop/Damage"), Text("TrapShop/Cooldown") });
		Do("click TrapGrid/2", "click BuyTrap");
		Assert.Equal(2, Pref("TrapStatus_2"));
		// Buying trap 2 takes gems from 50 to 10, so it costs 40. RuleTests shows 35 gems are
		// refused.
		Assert.Equal("10", Text("Map/Gems"));
		Do("click TrapShop/Upgrade");
		Assert.Equal(1, Pref("TrapLevel_2"));
		Do("click TrapShop/Reset");
		Assert.Equal(0, Pref("TrapLevel_2"));
		// Dragging a grid trap onto Slot4 stores it in SelectedTrapSlot_3. Dragging Slot1 onto
		// Slot4 swaps the two: slot 0 becomes 2 and slot 3 becomes 1.
		Do("uipress TrapGrid/2", "uirelease TrapGrid/2 Slot4");
		Assert.Equal(2, Pref("SelectedTrapSlot_3"));
		Do("uipress Slot1/Icon", "uirelease Slot1/Icon Slot4");
		Assert.Equal(new[] { 2, 1 }, new[] { Pref("SelectedTrapSlot_0"), Pref("SelectedTrapSlot_3") });
		Do("click TrapShop/BtnHelp");
		Assert.True(Shown("TrapTip1"));
		Do("click TrapShop/BtnGemShop", "wait 0.1");
		Assert.True(Shown("GemShop"));
	}

	[Fact]
	public void SkillShopSpendsAPointPerLevelAndResetGivesThemBack () {
		Fresh("MenuSplash", Map + "CharLevel_1=3");
		Do("click BtnPlay", "wait 1", "click BtnSkillShop", "wait 0.1");
		// At CharLevel_1=3 there are two points. An upgrade spends one, and the branch reset gives
		// it back.
		Assert.Equal("2", Text("SkillShop/SkillPoints"));
		Do("click Tree1/Node1", "click NodeInfo/Upgrade");
		Assert.Equal("1", Text("SkillShop/SkillPoints"));
		Assert.Equal(1, Pref(PrefsKeys.SkillLevel(1, 1)));
		Do("click BtnReset1");
		Assert.Equal("2", Text("SkillShop/SkillPoints"));
		Assert.Equal(0, Pref(PrefsKeys.SkillLevel(1, 1)));
	}

	[Fact]
	public void PotionShopBuysWithGemsAndTooFewOpensTheGemShop () {
		Fresh("MenuSplash", Map + "GemPoints=30");
		Do("click BtnPlay", "wait 1", "click BtnPotionShop", "wait 0.1",
			"click ItemGrid/1", "click AmountPopup/BtnPlus", "click AmountPopup/BtnBuy");
		// BtnPlus raises the amount to two. From FirstPlay's 3 this gives 5, for 10 gems (30 to
		// 20).
		Assert.Equal(5, Pref("ItemAmount_1"));
		Assert.Equal(20, Pref("GemPoints"));
		// Three of item 3 cost more than the 20 gems left. The gem shop opens and nothing is
		// added.
		Do("click ItemGrid/3", "click AmountPopup/BtnPlus", "click AmountPopup/BtnPlus", "click AmountPopup/BtnBuy", "wait 0.1");
		Assert.True(Shown("GemShop"));
		Assert.Equal(0, Pref("ItemAmount_3"));
	}

	[Fact]
	public void GemShopPurchaseIsAnsweredUnpaidAndAddsNoGems () {
		Fresh("MenuSplash", Map + "GemPoints=20");
		Do("click BtnPlay", "wait 1", "click BtnGemShop", "wait 0.1",
			"click Gems_BigPack", "wait 0.2");
		// With testPurchasesPaid off (RuleTests turns it on), buying a pack leaves gems at 20,
		// both saved and on the label.
		Assert.Equal(20, Pref("GemPoints"));
		Assert.Equal("20", Text("Map/Gems"));
		Do("click GemShop/BtnClose", "click BtnGemShop");
		Assert.True(Shown("GemShop"));
		Do("click GemShop/BtnClose", "click BtnTrapShop");
		Assert.True(Shown("TrapShop"));
	}

	[Fact]
	public void JournalShowsAchievementsAndTheEnemiesData () {
		Fresh("MenuSplash", Map + "AchievementStatus_1=2");
		Do("click BtnPlay", "wait 1", "click BtnJournal", "wait 0.1");
		// The table has 15 entries, and only the one with AchievementStatus_1=2 is unlocked.
		Assert.Equal(15, Program.Find("AchievementsTable").transform.childCount);
		Assert.Equal(new[] { "First Blood" }, Program.Find("AchievementsTable").GetComponentsInChildren<AchievementObject>().Where(a => !a.lockedIcon.activeSelf).Select(a => a.lbl_Title.text));
		Do("click EnemiesToggle", "click Giants/Expand", "click Cyclops");
		Assert.Contains(Program.ScreenLines(Program.Find("EnemyInfo")), l => l.Contains("HP: 250"));
	}

	[Fact]
	public void PrizeChestClaimIsSaved () {
		Fresh("MenuSplash", Map);
		Do("click BtnPlay", "wait 1", "click PrizeChest", "click Claim");
		// FirstPlay gives 3 + 3 items and no gems, a sum of 6. Anything above 6 shows the claimed
		// prize was saved to prefs.
		int items = Pref("GemPoints") + Pref("ItemAmount_1") + Pref("ItemAmount_2") + Pref("ItemAmount_3") + Pref("ItemAmount_4");
		Assert.True(items > 6);
	}
}

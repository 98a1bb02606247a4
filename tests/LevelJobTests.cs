// One test a job of a level (JOBS.md 10-20), played with the player's commands.
using System.Linq;
using UnityEngine;
using Xunit;
using Host;
using static Play;

/// <summary>
/// Each test starts a scene with Fresh and a saved-progress string, drives it only through Do
/// commands, and then checks labels, sprites, prefs and object positions. Play's assembly attribute
/// turns off parallel runs, so the tests share one world and one prefs file in turn.
/// </summary>
public class LevelJobTests {
	// Level1's tutorial already seen: the level asks whether to replay it
	const string Played = FirstPlay + " TutorialCompletedLevel_1=1 ";

	/// <summary>
	/// Presses the world point (x, z) and releases it, with short waits around each step. Calling
	/// it right after Place aims the trap just placed at that point: after Place(4, 7, 1) and
	/// Turn(7, 3), the spring floor's forward vector points along +z.
	/// </summary>
	static void Turn (float x, float z) { Do("wait 0.1", "press " + x + " " + z, "wait 0.1", "release", "wait 0.1"); }

	/// <summary>
	/// Each half-second step gives one Attack, so the step count is the seconds rounded up to a
	/// multiple of 0.5. Fight(1.5f) runs t = 0, 0.5 and 1.0, which is three attacks; Fight(4) is
	/// eight.
	/// </summary>
	static void Fight (float seconds) {
		for (float t = 0; t < seconds; t += 0.5f) Do("button Attack", "wait 0.5");
	}

	/// <summary>
	/// Fights in half-second slices until the release button shows again or the victory reward
	/// shows, for at most 60 slices (30 s of play). The loop relies on the release button hiding as
	/// soon as the wave starts; if it stayed shown, no slice would run.
	/// </summary>
	static void FightWave () {
		Do("button ReleaseWave");
		for (int i = 0; i < 60 && !Shown("PanelHud/BtnReleaseWave") && !Shown("RewardVictory"); i++) Fight(0.5f);
	}

	/// <summary>
	/// Program.Find resolves the name the same way the other helpers do, so a missing object fails
	/// here rather than returning a default position.
	/// </summary>
	static Vector3 At (string name) { return Program.Find(name).transform.position; }

	/// <summary>
	/// Returns the fill of every sprite under PanelFloating, in hierarchy order. The tests look for
	/// a fraction such as 20/60 among them instead of picking out one enemy's bar.
	/// </summary>
	static float[] Bars () { return Program.Find("PanelFloating").GetComponentsInChildren<UISprite>().Select(b => b.fillAmount).ToArray(); }

	/// <summary>The tooltips that show (not faded out).</summary>
	static string[] Tips () { return Program.Find("GUI/Tooltips").GetComponentsInChildren<UISprite>().Where(t => t.alpha > 0).Select(t => t.gameObject.name).ToArray(); }

	/// <summary>
	/// Only active objects tagged Enemy count, in Engine.Live order. The pause test relies on that
	/// order staying the same when it compares two whole snapshots.
	/// </summary>
	static Vector3[] Enemies () { return Engine.Live().Where(g => g.activeInHierarchy && g.tag == "Enemy").Select(g => g.transform.position).ToArray(); }

	[Fact]
	public void StartShowsTheHeroTheCameraOnHimTheHudAndTheBag () {
		Fresh("Level1", Played);
		// Played marks Level1's tutorial as seen, so the level first asks whether to replay it;
		// BtnNo declines, and play starts only after that.
		Do("wait 0.5", "click BtnNo", "wait 0.5");
		Assert.Equal(new Vector3(0, 0, -2), At("Warrior(Clone)"));
		// These are the HUD's starting values: 100 gold, 10 defence, no wave yet, three HP potions
		// (from FirstPlay's ItemAmount_1=3) and a cost of 30 for the first slot's trap.
		Assert.Equal(new[] { "100", "10", "Wave 0", "3", "30" }, new[] { Text("PanelHud/Gold"), Text("PanelHud/Defense"), Text("PanelHud/Wave"), Text("BtnHpPotion/Amount"), Text("BtnTrap1/Cost") });
		// FirstPlay unlocks Skill1 but sets no Skill2Status_1, so only the first skill button
		// shows.
		Assert.True(Shown("PanelHud/BtnSkill1"));
		Assert.False(Shown("PanelHud/BtnSkill2"));
		// Holding the axis right for one second carries the hero past x = 1. The camera rig's
		// position has to equal the hero's exactly, not just follow it loosely.
		Do("axis 1 0", "wait 1", "axis 0 0");
		Assert.True(At("Warrior(Clone)").x > 1);
		Assert.Equal(At("Warrior(Clone)"), At("CameraRig"));
		// The bag opens and closes by moving BagWindow: it sits at its local origin while open and
		// anywhere else once closed.
		Do("click BtnBag");
		Assert.True(Shown("Bag/BtnBagClose"));
		Assert.Equal(Vector3.zero, Program.Find("BagWindow").transform.localPosition);
		Do("click BtnBagClose");
		Assert.True(Shown("Bag/BtnBag"));
		Assert.NotEqual(Vector3.zero, Program.Find("BagWindow").transform.localPosition);
	}

	[Fact]
	public void WavesLeakCostDefencePayTheirBonusAndNoDefenceLeftIsDefeat () {
		Fresh("Level1", Played);
		// Right after the release, the NextWave label is fully opaque and the wave's single enemy
		// stands at the west end, past x = -14.
		Do("wait 0.5", "click BtnNo", "axis 0 -1", "wait 1", "axis 0 0", "button ReleaseWave", "wait 0.5");
		Assert.Equal(1, Program.Find("PanelHud/NextWave").GetComponent<UILabel>().alpha);
		Assert.True(Enemies().Single().x < -14);
		// Fourteen seconds later the wave has leaked. Defence drops from 10 to 7, gold rises from
		// 100 to 130, and every enemy is past x = 12.
		Do("wait 14");
		Assert.Equal(new[] { "7", "130", "Wave 1 / 5" }, new[] { Text("PanelHud/Defense"), Text("PanelHud/Gold"), Text("PanelHud/Wave") });
		Assert.All(Enemies(), e => Assert.True(e.x > 12));
		Assert.True(Shown("PanelHud/BtnReleaseWave"));
		// A second wave leaks with no defence left, and that ends in defeat.
		Do("click BtnReleaseWave", "wait 30");
		Assert.True(Shown("GUI/RewardDefeat"));
		// Level2's second wave goes on leaking after the defence is gone: one defeat pays its XP once
		Fresh("Level2", Played);
		// FirstPlay sets no xpPoints, so the value starts at 0. A reading of 10 means this defeat
		// paid once; a second payout would leave 20.
		Do("wait 0.5", "click BtnReleaseWave", "wait 40", "click BtnReleaseWave", "wait 70");
		Assert.Equal(10, Pref("xpPoints"));
	}

	[Fact]
	public void PlacingATrapPaysItsCostTooLittleGoldIsRefusedAndSellingRefunds () {
		// The fourth slot (SelectedTrapSlot_3) gets trap 9, which is then placed with Place(4,
		// ...).
		Fresh("Level1", Played + "SelectedTrapSlot_3=9 TrapStatus_9=2");
		Do("wait 0.5", "click BtnNo", "wait 0.5");
		// Gold goes from 100 to 70, the slot-1 cost of 30 shown on the HUD.
		Place(1, 0, -2.75f);
		Assert.Equal("70", Text("PanelHud/Gold"));
		Assert.True(Shown("TrapDartWall(Clone)"));
		Place(2, 4, 0);
		Place(4, 7, 1);
		Turn(7, 3);
		// The slot-2 and slot-4 traps together take gold from 70 to 25, so they cost 45.
		Assert.Equal("25", Text("PanelHud/Gold"));
		Assert.True(Program.Find("TrapSpringFloor(Clone)").transform.forward.z > 0.99f);
		// A third trap on the node at (4, 0), which already holds the slot-2 trap, leaves gold at
		// 25 and creates no bear trap.
		Place(3, 4, 0);
		Assert.Equal("25", Text("PanelHud/Gold"));
		Assert.False(Shown("TrapBearTrap(Clone)"));
		Do("uipress BtnTrap1");
		// While BtnTrap1 is held down, its icon switches to the Up sprite.
		Assert.Equal("Icon_Trap1_Up", Sprite("BtnTrap1"));
		Do("uirelease BtnTrap1", "click BtnSellTrap", "press 4 0", "wait 0.1", "release", "wait 0.1");
		// Selling the trap at (4, 0) returns gold from 25 to 45, which is 20. The same trap placed
		// during the wave below costs exactly 20 (45 to 25), so a trap that has not fired refunds
		// its whole cost.
		Assert.Equal("45", Text("PanelHud/Gold"));
		Assert.False(Shown("TrapGummyFloor(Clone)"));
		// During a wave placing slows time, so the physics steps are far apart
		Do("button ReleaseWave", "wait 1");
		Place(2, 4, 0);
		Assert.Equal("25", Text("PanelHud/Gold"));
		// An empty slot takes a press as nothing; a decoy that has blown up keeps no trap from being sold
		Fresh("Level1", Played + "SelectedTrapSlot_2=11 TrapStatus_11=2");
		// Console output is captured for the presses on the empty fourth slot, because any
		// exception written there shows up only as text.
		System.IO.TextWriter output = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		Do("wait 0.5", "click BtnNo", "button Trap4", "uipress BtnTrap4", "uirelease BtnTrap4");
		// Standard output is restored before the check, so later tests write to the real console.
		System.Console.SetOut(output);
		Assert.DoesNotContain("Exception", log.ToString());
		Place(3, -8, 0);
		Place(2, 4, 0);
		// The trap sold here is the one on (4, 0), after 25 s of a wave in which the decoy from
		// slot 3 has gone off.
		Do("button ReleaseWave", "wait 25", "click BtnSellTrap", "press 4 0", "wait 0.1", "release", "wait 0.1");
		Assert.False(Shown("TrapGummyFloor(Clone)"));
	}

	// The bear trap bites (40 of 60 HP) and holds, the saw cuts (35), the spring throws into the pit, which kills and pays; the cannon blasts.
	[Fact]
	public void TrapsHoldDamageThrowIntoThePitAndAKillPaysGold () {
		// The three placements use slot 1 (trap 3) at (-4.5, -2.75), slot 2 (trap 8) at (-8, 0)
		// and slot 3 (trap 9) at (7, 0), turned towards +z.
		Fresh("Level1", Played + "SelectedTrapSlot_0=3 SelectedTrapSlot_1=8 SelectedTrapSlot_2=9 TrapStatus_3=2 TrapStatus_9=2");
		Do("wait 0.5", "click BtnNo", "axis 0 -1", "wait 1", "axis 0 0");
		Place(1, -4.5f, -2.75f);
		Place(2, -8, 0);
		Place(3, 7, 0);
		Turn(7, 3);
		Do("button ReleaseWave", "wait 4");
		// After 40 of 60 HP, a bar reads 20/60. The enemy's position is then sampled and must be
		// unchanged 1.5 s later, which shows it is being held.
		Assert.Contains(Bars(), f => Mathf.Abs(f - 20 / 60f) < 0.01f);
		Vector3 held = Enemies().First();
		Do("wait 1.5");
		Assert.Equal(held, Enemies().First());
		Do("wait 0.5");
		// 25/60 is a different goblin that lost 35 of 60 HP. At this point gold is 10, what is
		// left of 100 after the three placements.
		Assert.Contains(Bars(), f => Mathf.Abs(f - 25 / 60f) < 0.01f);
		Assert.Equal("10", Text("PanelHud/Gold"));
		Do("wait 6");
		// An enemy below y = -1 and beyond z = 3 has been thrown into the pit. The fall counter
		// reads 1, and gold goes from 10 to 20 for that kill.
		Assert.Contains(Enemies(), e => e.y < -1 && e.z > 3);
		Assert.Equal(1, Pref("Achievement_intoTheAbyss/springFloor"));
		Assert.Equal("20", Text("PanelHud/Gold"));
		// Big Bertha, facing east along the path, blasts two goblins (50 of 60 HP)
		Fresh("Level1", Played + "SelectedTrapSlot_3=2 TrapStatus_2=2");
		Do("wait 0.5", "click BtnNo", "axis 0 -1", "wait 1", "axis 0 0");
		// Trap 2 stands at (-8.5, -0.5) and is turned towards (-6, -0.5), a point east of it on
		// the same z.
		Place(4, -8.5f, -0.5f);
		Turn(-6, -0.5f);
		Do("button ReleaseWave", "wait 9.5");
		// Exactly two bars must read 10/60, which is 60 - 50 for each of the two goblins blasted.
		Assert.Equal(2, Bars().Count(f => Mathf.Abs(f - 10 / 60f) < 0.01f));
		// The grinder grabs two goblins, who live through it (no grinder kill), and flings them side by side onto the spring: two falls
		Fresh("Level1", Played + "SelectedTrapSlot_2=9 SelectedTrapSlot_3=5 TrapStatus_9=2 TrapStatus_5=2");
		Do("wait 0.5", "click BtnNo", "axis 0 -1", "wait 1", "axis 0 0");
		// The slot-4 trap (5) is aimed towards +z from (-4.5, -0.5), and the spring at (7, 0) is
		// aimed towards +z as well.
		Place(4, -4.5f, -0.5f);
		Turn(-4.5f, 2);
		Place(3, 7, 0);
		Turn(7, 3);
		Do("button ReleaseWave", "wait 16");
		// The grinder's kill counter must stay at 0, while the spring's fall counter reads 3.
		Assert.Equal(new[] { 0, 3 }, new[] { Pref("Achievement_trapKills/goblinGrinder"), Pref("Achievement_intoTheAbyss/springFloor") });
		// A goblin standing on the light portal does not keep it from swallowing the one the spring throws over it
		Fresh("Level1", Played + "SelectedTrapSlot_0=9 SelectedTrapSlot_1=6 TrapStatus_9=2 TrapStatus_6=2 TrapLevel_9=2 TrapLevel_6=2");
		// No axis move happens here, unlike the other setups. Both traps are at level 2
		// (TrapLevel_9 and TrapLevel_6).
		Do("wait 0.5", "click BtnNo", "wait 1");
		// The spring at (-4, 0) is aimed east towards the portal placed at (-2, 0). The portal's
		// action counter must then read 2.
		Place(1, -4, 0);
		Turn(-2, 0);
		Place(2, -2, 0);
		Do("button ReleaseWave", "wait 8");
		Assert.Equal(2, Pref("Achievement_trapAction/lightPortal"));
	}

	[Fact]
	public void HeroMovesAttacksChargesFrenziesDiesAndRespawns () {
		// Without TutorialCompletedLevel keys, Level3 asks nothing, so no BtnNo click comes first.
		// Skill2Status_1 unlocks the second skill.
		Fresh("Level3", FirstPlay + " Skill2Status_1=1");
		Do("wait 0.5", "axis -1 0", "wait 0.5", "axis 0 0");
		Assert.True(At("Warrior(Clone)").x < -1);
		Do("button ReleaseWave", "wait 4");
		Fight(1.5f);
		Assert.Equal("160", Text("PanelHud/Gold"));
		// Skill1 has to draw mana below 0.8 fill, start its cooldown and stun at least one enemy.
		// Its mana is then sampled so Skill2's own cost can be checked.
		Do("button Skill1", "wait 1.5");
		Assert.True(Fill("MpBar") < 0.8f);
		Assert.True(Fill("BtnSkill1/Cooldown") > 0);
		Assert.True(Pref("Achievement_warriorCharge/enemyStun") > 0);
		float mana = Fill("MpBar");
		Do("button Skill2", "wait 0.5");
		Assert.True(Fill("MpBar") < mana);
		Assert.True(Fill("BtnSkill2/Cooldown") > 0);
		Do("wait 3");
		Assert.Equal("x4", Text("KillStreak/Count"));
		// Reloading Level3 with nothing but 20 s of idling lets the enemies kill the hero. The
		// respawn countdown starts at 5, and 7 s later the hero is back at full HP.
		Do("load Level3", "wait 0.5", "button ReleaseWave", "wait 20");
		Assert.Equal(0, Fill("HpBar"));
		Assert.Equal("5", Text("RespawnWindow/Time"));
		Do("wait 7");
		Assert.False(Shown("RespawnWindow"));
		Assert.Equal(1, Fill("HpBar"));
	}

	[Fact]
	public void PotionsHealCountDownCoolDownOfferToBuyAndTheScrollRevives () {
		// The later ItemAmount_1=1 replaces FirstPlay's 3, so one HP potion empties the stock and
		// its label turns to BUY. GemPoints=10 pays for the refill below.
		Fresh("Level3", FirstPlay + " ItemAmount_1=1 ItemAmount_3=1 GemPoints=10");
		Do("wait 0.5", "button ReleaseWave", "wait 8.5");
		float hp = Fill("HpBar");
		Do("button HPPotion", "wait 1");
		Assert.True(Fill("HpBar") > hp);
		Assert.Equal("BUY", Text("BtnHpPotion/Amount"));
		Assert.Equal(0, Pref("ItemAmount_1"));
		Assert.True(Fill("BtnHpPotion/Cooldown") > 0);
		// The second MP press comes 0.1 s after the first, inside the cooldown, so the count goes
		// from 3 to 2 only once.
		Do("button MPPotion", "wait 0.1", "button MPPotion");
		Assert.Equal("2", Text("BtnMpPotion/Amount"));
		Assert.Equal(2, Pref("ItemAmount_2"));
		// With no HP potions left, a press opens the buy popup instead. Buying one takes gems from
		// 10 to 5.
		Do("wait 9", "button HPPotion");
		Assert.True(Shown("GUI/PopupAmount"));
		Do("click PopupAmount/BtnBuy");
		Assert.Equal(1, Pref("ItemAmount_1"));
		Assert.Equal(5, Pref("GemPoints"));
		// Eight more seconds kill the hero. The respawn item (ItemAmount_3) revives him at full HP
		// and is used up.
		Do("wait 8");
		Assert.True(Shown("GUI/RespawnWindow"));
		Do("click BtnRespawnItem", "wait 0.1");
		Assert.False(Shown("GUI/RespawnWindow"));
		Assert.Equal(1, Fill("HpBar"));
		Assert.Equal(0, Pref("ItemAmount_3"));
		// The popup bought from is closed: Pause on the defeat screen does not call it back
		Do("key L", "wait 4.5", "button Pause");
		Assert.False(Shown("GUI/PanelHud"));
	}

	[Fact]
	public void PauseStopsTimeTogglesSoundTurnsTheCameraQuitsAndLLoses () {
		Fresh("Level3", FirstPlay);
		// Options opens the pause panel and hides the HUD. The enemy positions are then sampled so
		// the next checks can see whether time stands still.
		Do("wait 0.5", "button ReleaseWave", "wait 2", "click BtnOptions");
		Assert.True(Shown("GUI/PanelPause"));
		Assert.False(Shown("GUI/PanelHud"));
		Vector3[] enemies = Enemies();
		bool music = Shown("ToggleMusic/On"), sound = Shown("ToggleAudio/On");
		Do("wait 3", "click ToggleMusic", "click ToggleAudio");
		// Three seconds while paused leave every enemy where it was. The music and sound toggles
		// each flip their On child.
		Assert.Equal(enemies, Enemies());
		Assert.Equal(new[] { !music, !sound }, new[] { Shown("ToggleMusic/On"), Shown("ToggleAudio/On") });
		Do("click BtnResume", "button Pause", "wait 0.5");
		Assert.True(Shown("GUI/PanelHud"));
		Assert.NotEqual(enemies, Enemies());
		Do("click BtnOptions", "wait 0.5");
		enemies = Enemies();
		Do("wait 0.5");
		Assert.Equal(enemies, Enemies());
		// The Pause button leaves the pause panel the same way Resume does, and the HUD comes
		// back.
		Do("button Pause");
		Assert.True(Shown("GUI/PanelHud"));
		float turn = Program.Find("CameraRig").transform.eulerAngles.y;
		Do("click BtnTurnLeft");
		// Turn-left rotates the camera rig by -90 degrees: from 0 it reads 270. Two turn-right
		// presses then add 180, for a net +90. Angles are compared to two decimal places.
		Assert.Equal((turn + 270) % 360, Program.Find("CameraRig").transform.eulerAngles.y, 2);
		Do("button TurnCamRight", "button TurnCamRight");
		Assert.Equal((turn + 90) % 360, Program.Find("CameraRig").transform.eulerAngles.y, 2);
		Do("click BtnOptions", "click BtnQuit", "wait 0.1");
		Assert.Equal("MapMenu", Engine.loadedScene);
		// Key L loses the level; the defeat screen shows 4.5 s later.
		Do("load Level3", "wait 0.5", "key L", "wait 4.5");
		Assert.True(Shown("GUI/RewardDefeat"));
	}

	[Fact]
	public void VictoryGivesStarsGemsXpALevelTheUnlocksAndAchievementsAndReplays () {
		// xpPoints=50 is set so the level-up below can be checked.
		Fresh("Level1", Played + "xpPoints=50");
		Do("wait 0.5", "click BtnNo", "axis -1 0", "wait 1.5", "axis 0 0");
		FightWave();
		FightWave();
		FightWave();
		Do("wait 5");
		// Three stars on the victory screen are saved as StarsOnLevel_1=3. The gem label matches
		// the saved gems.
		Assert.True(new[] { "Star1", "Star2", "Star3" }.All(s => Shown("RewardVictory/" + s + "/Star")));
		Assert.Equal(3, Pref("StarsOnLevel_1"));
		Assert.Equal("76", Text("RewardVictory/Gems"));
		Assert.Equal(76, Pref("GemPoints"));
		Assert.Equal("+1", Text("RewardVictory/LevelUp/Levels"));
		// The XP from the victory takes the hero from level 1 to 2, with 10 XP carried over.
		Assert.Equal(new[] { 2, 10 }, new[] { Pref("CharLevel_1"), Pref("xpPoints") });
		// The victory moves traps 7, 9 and 11 to status 1. RuleTests shows that a trap already at
		// status 2 keeps 2.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Pref("TrapStatus_7"), Pref("TrapStatus_9"), Pref("TrapStatus_11") });
		Assert.Equal(3, Program.Find("RewardVictory/Achievements").transform.childCount);
		Assert.Equal(2, Pref("AchievementStatus_1"));
		// Replay reloads Level1 itself, and the new scene has no victory screen.
		Do("click RewardVictory/BtnReplay", "wait 0.1");
		Assert.Equal("Level1", Engine.loadedScene);
		Assert.False(Shown("RewardVictory"));
	}

	[Fact]
	public void DefeatGivesXpAchievementsAnOfferAndReplaysGoesToTheMapOrThePotionShop () {
		Fresh("Level1", Played + "xpPoints=50");
		Do("wait 0.5", "click BtnNo", "axis -1 0", "wait 1.5", "axis 0 0");
		FightWave();
		Do("key L", "wait 4.5");
		Assert.Equal("1", Text("RewardDefeat/Wave"));
		// 50 plus the 10 XP a defeat pays, as in the Level2 defeat above.
		Assert.Equal(60, Pref("xpPoints"));
		Assert.Equal("First Blood", Text("RewardDefeat/Achievements/RewardAchievementBlock(Clone)/Title"));
		Assert.Equal(2, Pref("AchievementStatus_1"));
		// The gem label must match the saved gem count exactly.
		Assert.Equal(Text("RewardDefeat/Gems"), Pref("GemPoints").ToString());
		Assert.True(Shown("RewardDefeat/Offer/StoreItem(Clone)"));
		// Because Played is still saved, the replayed Level1 asks about its tutorial again.
		Do("click RewardDefeat/BtnReplay", "wait 0.1");
		Assert.True(Shown("GUI/RepeatTutorial"));
		Do("click BtnNo", "key L", "wait 4.5", "click RewardDefeat/BtnMap", "wait 0.5");
		Assert.Equal("MapMenu", Engine.loadedScene);
		Assert.False(Shown("PotionShop"));
		// From the map, Level1 is played and lost again. This time the power-up button on the
		// defeat screen opens the potion shop.
		Do("click LevelInfo/BtnPlay", "wait 0.5", "click BtnNo", "key L", "wait 4.5", "click BtnPowerUp", "wait 0.5");
		Assert.True(Shown("PotionShop"));
	}

	[Fact]
	public void TutorialsGuideLevel1AskToReplayItAndUnlockSkill2AndTheBagInLevel2 () {
		// Without TutorialCompletedLevel_1, Level1 runs its tutorial directly and asks no replay
		// question.
		Fresh("Level1", FirstPlay + " SelectedTrapSlot_3=9 TrapStatus_9=2 Skill2Status_1=1");
		Do("wait 2.5");
		Assert.Equal(new[] { "Tip_L1_1" }, Tips());
		Do("click Tip_L1_1", "wait 2.5", "click Tip_L1_2", "wait 2.5");
		Assert.Contains("Tip_L1_3", Tips());
		// The trap dock stays hidden until tips 3 to 6 are clicked.
		Assert.False(Shown("PanelHud/TrapDock"));
		Do("click Tip_L1_3", "click Tip_L1_4", "click Tip_L1_5", "click Tip_L1_6");
		Assert.True(Shown("PanelHud/TrapDock"));
		Assert.Contains("Tip_L1_7", Tips());
		// The slot-4 trap is directional, so placing and aiming it brings up the directional-trap
		// tip.
		Place(4, 7, 0);
		Turn(7, 3);
		Assert.Contains("Tip_DirectionalTrap", Tips());
		Do("button ReleaseWave", "wait 3");
		Assert.Contains("Tip_L1_8", Tips());
		Assert.True(Shown("PanelHud/BtnAction"));
		Do("button Attack", "wait 0.5");
		Assert.Contains("Tip_L1_9", Tips());
		// The Skill1 button is hidden during the first wave and appears only when the second wave
		// is released, together with its tip.
		Assert.False(Shown("PanelHud/BtnSkill1"));
		FightWave();
		Do("button ReleaseWave", "wait 0.5");
		Assert.Contains("Tip_Skill1", Tips());
		Assert.True(Shown("PanelHud/BtnSkill1"));
		// Using both skills runs mana low. Waiting without fighting then lets the enemies bring HP
		// low and finally kill the hero, and each stage shows its own tip.
		Do("wait 3", "button Skill1", "wait 1.5", "button Skill2", "wait 0.5");
		Assert.Contains("Tip_LowMp", Tips());
		Do("wait 17");
		Assert.Contains("Tip_LowHp", Tips());
		Do("wait 7.5");
		Assert.Contains("Tip_Death", Tips());
		// With Level1's tutorial now completed, the reload asks first. BtnYes restarts it from the
		// first tip.
		Do("load Level1", "wait 0.5", "click BtnYes", "wait 2.5");
		Assert.Equal(new[] { "Tip_L1_1" }, Tips());
		// In Level2, Skill2 appears only once the first wave is released.
		Do("load Level2", "wait 0.5");
		Assert.False(Shown("PanelHud/BtnSkill2"));
		Do("button ReleaseWave", "wait 0.5");
		Assert.True(Shown("PanelHud/BtnSkill2"));
		Assert.Contains("Tip_Skill2", Tips());
		Do("axis -1 0", "wait 1.5", "axis 0 0");
		FightWave();
		Do("button ReleaseWave", "wait 0.5");
		Assert.Contains("Tip_L2_Bag", Tips());
	}

	[Fact]
	public void AchievementsAreCountedAcrossLevelsPaidOnTheEndScreenAndShownInTheJournal () {
		Fresh("Level3", FirstPlay);
		Do("wait 0.5");
		// The slot-3 trap (8 in FirstPlay) stands at (9, -2).
		Place(3, 9, -2);
		Do("button ReleaseWave", "wait 4");
		Fight(4);
		Do("key L", "wait 4.5");
		// After two deaths the counter reads 2, and the end screen pays out Trapper.
		Assert.Equal(2, Pref("Achievement_enemyDeaths"));
		Assert.Equal("Trapper", Text("RewardDefeat/Achievements/RewardAchievementBlock(Clone)/Title"));
		Do("load Level3", "wait 0.5", "button ReleaseWave", "wait 4");
		Fight(4);
		Do("key L", "wait 4.5");
		// Deaths add up across the two plays to 4, and this end screen pays out First Blood.
		// Status 2 marks a paid achievement; AchievementStatus_2 has not reached its goal.
		Assert.Equal(4, Pref("Achievement_enemyDeaths"));
		Assert.Equal("First Blood", Text("RewardDefeat/Achievements/RewardAchievementBlock(Clone)/Title"));
		Assert.Equal(new[] { 2, 2, 0 }, new[] { Pref("AchievementStatus_5"), Pref("AchievementStatus_1"), Pref("AchievementStatus_2") });
		Do("click RewardDefeat/BtnMap", "wait 0.5", "click BtnJournal", "wait 0.5");
		// Journal entries count as unlocked when their locked icon is inactive. They are listed in
		// table order.
		string[] unlocked = Program.Find("AchievementsTable").GetComponentsInChildren<AchievementObject>().Where(a => !a.lockedIcon.activeSelf).Select(a => a.lbl_Title.text).ToArray();
		Assert.Equal(new[] { "First Blood", "Trapper" }, unlocked);
	}
}

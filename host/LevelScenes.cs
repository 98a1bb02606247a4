// The start's builder of a level scene (Level1, Level2, Level3): the controllers, the HUD and its
// windows, the cameras, the spawn and goal points, the waypoints, the ground, the node grids, the
// wall and the pit. Layout (world units, y up, x east, z north; screen point (x, y) is world (x, z)):
//   the enemies walk west to east along z 0, from the spawn point(s) at x -16 to the goal(s) at x 16;
//   SpawnPointPlayer (0, 0, -2); Level1/2: SpawnPoint1 (-16, 0, 0), GoalPoint1 (16, 0, 0);
//   Level3: SpawnPoint1/2 (-16, 0, -2)/(-16, 0, 2), GoalPoint1/2 (16, 0, -2)/(16, 0, 2);
//   Waypoint1 (-16, 0, 0, the first, around the spawn points), Waypoint2 (0, 0, 0), Waypoint3
//   (12, 0, 0), then the goal point(s);
//   ground: x -20..20, z -20..20, top at y 0, closed by walls at its edges, but for the pit's
//   hole beside the path: x 4..10, z 3..9 (the pit, PitCheck, is under it at y -6..-2);
//   Grid1 (size-1 traps): 21 x 5 nodes, x -10..10, z -2..2, step 1, y 0.05;
//   Grid2 (size-2 ground traps): 20 x 4 nodes, x -9.5..9.5, z -1.5..1.5, y 0.1;
//   wall: x -6..6, z -3.5..-3, 3 high; Grid3 at its foot (z -2.75): 11 main nodes x -5..5 and 10
//   aux nodes x -4.5..4.5 (where the size-2 wall traps go), the traps facing north (+z).
using System.Collections.Generic;
using UnityEngine;

namespace Host {
	/// <summary>
	/// Shared by Level and Gui. The static prefab and material fields below are built on first use
	/// and then reused by every later Level call.
	/// </summary>
	public static class LevelScenes {
		/// <summary>
		/// Indexed by id - 1, so Level 1 starts with 100 gold, Level 2 with 120 and Level 3 with
		/// 150. Any id outside 1..3 throws IndexOutOfRangeException.
		/// </summary>
		static readonly int[] startGold = { 100, 120, 150 };
		/// <summary>
		/// The defense points per level, indexed like startGold: 10, 10, 12.
		/// </summary>
		static readonly int[] defensePoints = { 10, 10, 12 };
		/// <summary>
		/// These prefabs are cached across calls. Each builder makes its prefab when the field is
		/// null and otherwise returns the one already made.
		/// </summary>
		static GameObject nodeFab, floatingBarFab, achievementBlockFab;
		/// <summary>
		/// Twelve trap previews, built once by TrapPreviews. They are in the same order as
		/// TrapHandler.trapfabs.
		/// </summary>
		static GameObject[] trapPreviewFabs;
		/// <summary>
		/// One material, created on first use and handed to every level's TrapHandler.
		/// </summary>
		static Material trapsMat;

		/// <summary>
		/// The id (1..3) picks the arrays' entries, the waves file waves_level{id}.xml, the lane
		/// count (two lanes for 3, one otherwise) and the tutorial (for 1 and 2 only).
		/// </summary>
		public static void Level (int id) {
			// Cameras: the rig (the main camera's parent) follows the hero, turns and plays the intro ride.
			GameObject rig = Build.Obj("CameraRig");
			rig.Add<CameraMove>();
			rig.Add<CameraDrag>();
			// The rig's animation clips carry the ride's events; CameraAnimTrigger holds the clip
			// names.
			CameraAnimTrigger ride = rig.Add<CameraAnimTrigger>();
			ride.anims = new[] { "RideStop1", "RideStop2", "RideRotate" };
			Animation rideClips = rig.Add<Animation>();
			// Each ride clip gets one event, 2 after its start, that calls AnimEvent with its
			// 1-based index: RideStop1 passes 1, RideStop2 passes 2 and RideRotate passes 3.
			for (int i = 0; i < ride.anims.Length; i++) rideClips.clipEvents.Add(Build.Clip(ride.anims[i], 2, "AnimEvent", i + 1));
			// A child of the rig, so it moves and turns with the rig. It sits 20 above the rig's
			// origin.
			Build.Obj("MainCamera", rig, "MainCamera").At(0, 20, 0).Add<Camera>();

			GameObject audio = Build.Obj("AudioController", null, "AudioController");
			Build.Obj("AudioSourceGeneral", audio).Add<AudioSource>();
			// The music source loops; the general source keeps its defaults.
			Build.Obj("AudioSourceTrack", audio).Add<AudioSource>().loop = true;
			AudioController audioController = audio.Add<AudioController>();
			// Each list is blank clips named in this order, one per name.
			audioController.audioFxs = Clips("EarnGold", "LoseShield", "Reward");
			audioController.audioAnnouncer = Clips("NextWave", "PlayerDeath", "LoseGame");
			audioController.audioKillstreaks = Clips("Killstreak2", "Killstreak3", "Killstreak4", "Killstreak5");
			audioController.audioTracks = Clips("Victory");

			// The billing service's objects (GemShopController looks them up); a copy kept from the
			// map menu takes over.
			Build.Obj("IAPManager", null, "IAPManager").Add<PurchaseController>();

			// The ground around the pit's hole, the pit under it and the wall.
			GameObject ground = Build.Obj("Ground", null, null, "Ground");
			// Four boxes, each 1 deep with its top at y 0, tile the ground. The first covers x
			// -20..20, z -20..3. The second covers x -20..4, z 3..20. The third covers x 10..20, z
			// 3..20. The fourth covers x 4..10, z 9..20. That leaves the hole x 4..10, z 3..9.
			Build.Box(ground, new Vector3(40, 1, 23)).center = new Vector3(0, -0.5f, -8.5f);
			Build.Box(ground, new Vector3(24, 1, 17)).center = new Vector3(-8, -0.5f, 11.5f);
			Build.Box(ground, new Vector3(10, 1, 17)).center = new Vector3(15, -0.5f, 11.5f);
			Build.Box(ground, new Vector3(6, 1, 11)).center = new Vector3(7, -0.5f, 14.5f);
			// Together with its 6 x 4 x 6 trigger box, centred at (7, -4, 6), this spans x 4..10,
			// y -6..-2, z 3..9, which is right under the hole.
			GameObject pit = Build.Obj("Pit").At(7, -4, 6);
			pit.Add<PitCheck>();
			Build.Box(pit, new Vector3(6, 4, 6), true);
			// The box is 12 x 3 x 0.5 around (0, 1.5, -3.25), so it spans x -6..6, y 0..3, z
			// -3.5..-3.
			Build.Box(Build.Obj("Wall", null, null, "Wall").At(0, 1.5f, -3.25f), new Vector3(12, 3, 0.5f));
			GameObject edge = Build.Obj("EdgeWalls", null, null, "Wall");
			// Each pass adds a 0.5-thick, 41-long wall on one west/east side and one south/north
			// side, at ±20.25. The walls span ±20..20.5 just past the ground's edge, and their 41
			// length overlaps at the corners.
			foreach (float side in new float[] { -20.25f, 20.25f }) {
				Build.Box(edge, new Vector3(0.5f, 3, 41)).center = new Vector3(side, 1.5f, 0);
				Build.Box(edge, new Vector3(41, 3, 0.5f)).center = new Vector3(0, 1.5f, side);
			}

			// Spawn and goal points, and the waypoints from the spawn points to the goals.
			GameObject points = Build.Obj("SpawnPoints", null, "SpawnPoints");
			Build.Obj("SpawnPointPlayer", points).At(0, 0, -2);
			// Lane z values: Level3 has two lanes at -2 and 2; the other levels have one lane at
			// 0. The spawn and goal points are paired by index.
			float[] lanes = id == 3 ? new float[] { -2, 2 } : new float[] { 0 };
			List<Transform> goals = new List<Transform>();
			for (int i = 0; i < lanes.Length; i++) {
				Build.Obj("SpawnPoint" + (i + 1), points).At(-16, 0, lanes[i]);
				GameObject goal = Build.Obj("GoalPoint" + (i + 1), points).At(16, 0, lanes[i]);
				goal.Add<TriggerArea>();
				// The goal trigger is 4 deep for a single lane. With two lanes it is 3 deep, so
				// the boxes at z ±2 span -3.5..-0.5 and 0.5..3.5 and do not touch.
				Build.Box(goal, new Vector3(4, 2, lanes.Length == 1 ? 4 : 3), true);
				goals.Add(goal.transform);
			}
			// The waypoints are built from the last to the first, because each one needs its
			// successor's transform. Waypoint3 leads to every goal, Waypoint2 to Waypoint3, and
			// Waypoint1 to Waypoint2.
			Waypoint last = MakeWaypoint("Waypoint3", 12, 4, goals);
			Waypoint middle = MakeWaypoint("Waypoint2", 0, 4, new List<Transform> { last.transform });
			// Depth 6 gives the box z -3..3, which covers both spawn lanes at ±2; depth 4 gives
			// -2..2 around the single lane. Only Waypoint1 is marked as the first point.
			MakeWaypoint("Waypoint1", -16, lanes.Length == 1 ? 4 : 6, new List<Transform> { middle.transform }).firstPoint = true;

			// The node grids, built by their own flags on the first frame; Grid2 then relates each of
			// its nodes to the four Grid1 nodes under it and hides (Grid1 hides at the first trap release).
			Grid("Grid1", 1, -10, 0.05f, -2, 21, 5, false);
			// Grid2 starts half a unit further in on both axes, at (-9.5, 0.1, -1.5), with 20 x 4
			// nodes. Only this grid gets the relate-and-hide flag.
			Grid("Grid2", 2, -9.5f, 0.1f, -1.5f, 20, 4, true);
			// At z -2.75, its 0.5-deep nodes span z -3..-2.5, flush against the wall's north face
			// at z -3.
			GridWall wallGrid = Build.Obj("Grid3", null, "Grid3").At(0, 0.05f, -2.75f).Add<GridWall>();
			wallGrid.nodesMain = new GridNode[11];
			wallGrid.nodesAux = new GridNode[10];
			// Main node i sits at x i - 5, so the nodes run -5..5, and each takes size-1 traps.
			for (int i = 0; i < 11; i++) wallGrid.nodesMain[i] = WallNode("Main" + i, wallGrid.gameObject, i - 5, 1);
			for (int i = 0; i < 10; i++) {
				// Aux node i sits at x i - 4.5, midway between main nodes i and i + 1; aux 0 at
				// -4.5 lies between mains at -5 and -4. Each aux node is related to those two
				// mains and each main back to it. The end mains 0 and 10 thus get one related aux
				// node, and the inner mains get two.
				GridNode aux = wallGrid.nodesAux[i] = WallNode("Aux" + i, wallGrid.gameObject, i - 4.5f, 2);
				aux.nodesRelated.AddRange(new[] { wallGrid.nodesMain[i], wallGrid.nodesMain[i + 1] });
				wallGrid.nodesMain[i].nodesRelated.Add(aux);
				wallGrid.nodesMain[i + 1].nodesRelated.Add(aux);
			}
			for (int i = 0; i < 10; i++) {
				// Each aux node links to its left and right neighbour, with null past either end.
				// Aux 0 is {null, aux 1} and aux 9 is {aux 8, null}. The main nodes keep
				// WallNode's empty link array.
				wallGrid.nodesAux[i].nodeLinks = new[] { i > 0 ? wallGrid.nodesAux[i - 1] : null, i < 9 ? wallGrid.nodesAux[i + 1] : null };
			}

			GameObject wave = Build.Obj("WaveHandler", null, "WaveHandler");
			WaveHandler waveHandler = wave.Add<WaveHandler>();
			waveHandler.levelId = id;
			// The same id - 1 index as defensePoints below; ids outside 1..3 throw here too.
			waveHandler.startGold = startGold[id - 1];
			waveHandler.totalDefensePoints = defensePoints[id - 1];
			// Enemy types 1..3 at indexes 0..2.
			waveHandler.enemiesPrefabs = new[] { Prefabs.Enemy(1), Prefabs.Enemy(2), Prefabs.Enemy(3) };
			// Only the waves file depends on the level; the monsters and levels-info files are the
			// same for all three levels.
			waveHandler.xmlWaves = Build.Data("waves_level" + id + ".xml");
			waveHandler.xmlMonsters = Build.Data("monsters.xml");
			waveHandler.xmlLevelsInfo = Build.Data("levelsInfo.xml");
			waveHandler.enemiesParent = Build.Obj("Enemies").transform;
			// A child of the WaveHandler object, 30 above its origin and thus above the main
			// camera's height of 20.
			GameObject minimap = Build.Obj("CameraMinimap", wave).At(0, 30, 0);
			minimap.Add<Camera>();
			minimap.Add<CameraMinimap>();

			// Builds the whole GUI under the GuiController-tagged object.
			LoadScene loading = Gui(id);

			GameObject gameObj = Build.Obj("GameController", null, "GameController");
			GameController game = gameObj.Add<GameController>();
			// The rest are tuning values read by GameController.
			game.targetFramerate = 60;
			game.xmlSkills = Build.Data("skills.xml");
			game.xmlHeroes = Build.Data("heroes.xml");
			// The hero prefab built by Prefabs.Warrior.
			game.playerFab = Prefabs.Warrior();
			game.xpPerStar = 20;
			game.xpPerLose = 10;
			game.respawnTimeBase = 5;
			game.respawnTimePerDeath = 2;
			game.respawnTimePerWave = 1;
			game.lowLifeThreshold = 0.3f;
			game.lowManaThreshold = 0.3f;
			game.audioController = audioController;
			// Input starts locked: the game controller or the tutorial unlocks it.
			gameObj.Add<InputHandler>().allowInput = false;
			TrapHandler trapHandler = gameObj.Add<TrapHandler>();
			trapHandler.xmlTraps = Build.Data("traps.xml");
			// Trap ids 1..12 go to indexes 0..11. The previews from TrapPreviews line up with them
			// by index.
			trapHandler.trapfabs = new GameObject[12];
			for (int i = 0; i < 12; i++) trapHandler.trapfabs[i] = Prefabs.Trap(i + 1);
			trapHandler.trapfabsPreview = TrapPreviews();
			// The same material object is reused on every later level load.
			if (trapsMat == null) trapsMat = new Material { name = "TrapsMat" };
			trapHandler.trapsMat = new[] { trapsMat };
			trapHandler.trapDeployRange = 1;
			// Starts inactive. Its box is solid, not a trigger: 6 x 0.2 x 6 around 0.2 above its
			// origin, so it spans y 0.1..0.3.
			GameObject arrows = Build.Obj("DirectionalArrows", null, null, "DirectionalArrows").Inactive();
			Build.Box(arrows, new Vector3(6, 0.2f, 6)).center = new Vector3(0, 0.2f, 0);
			trapHandler.directionalArrows = arrows;
			ConsumableHandler consumables = gameObj.Add<ConsumableHandler>();
			consumables.xmlConsumables = Build.Data("consumables.xml");
			// Both potions get the same cooldown value.
			consumables.potionHpCooldown = 10;
			consumables.potionMpCooldown = 10;
			gameObj.Add<AchievementController>().xmlAchievements = Build.Data("achievements.xml");
			// Reads the same heroes.xml that GameController gets as xmlHeroes.
			gameObj.Add<CharController>().xmlChars = Build.Data("heroes.xml");
			RewardHandler rewards = gameObj.Add<RewardHandler>();
			rewards.gemsPerStar = 10;
			rewards.gemsPerCombo = 1;
			rewards.gemsPerDeed = 5;
			rewards.gemsPerAchievement = 10;	// as the journal shows
			rewards.xpPerStar = 10;

			// Level3 gets no tutorial object; ids 1 and 2 each get their own tutorial type.
			if (id == 1) {
				TutorialLevel1 tutorial = Build.Obj("Tutorial").Add<TutorialLevel1>();
				tutorial.delayTooltip = 3;
				tutorial.attackTooltipDelayTime = 2;
			} else if (id == 2) {
				TutorialLevel2 tutorial = Build.Obj("Tutorial").Add<TutorialLevel2>();
				tutorial.delayTooltip = 3;
				tutorial.waveToShowBagPopup = 2;
			}
		}

		/// <summary>The GUI (tag GuiController): HUD, windows, tooltips; returns its loading screen.</summary>
		static LoadScene Gui (int id) {
			// Away from the level, so that no GUI collider lies under a point of the world.
			GameObject gui = Build.Obj("GUI", null, "GuiController").At(1000, 0, 0);
			// A child of the GUI object, so it shares the offset at x 1000.
			Build.Obj("GUICamera", gui, "GUICamera").Add<UICamera>();
			GUIController gc = gui.Add<GUIController>();
			// Sits on the same object as GUIController. Its hud fields are filled below with the
			// same objects the controller uses.
			GUITutorial tut = gui.Add<GUITutorial>();
			tut.delayTooltipEvent = 3;

			// The same LoadScene is kept by the controller, by both end windows and by the return
			// value.
			LoadScene loading = gc.loading = Build.Obj("Loading", gui).Add<LoadScene>();
			// The screen stays inactive until loading shows it.
			loading.mainGO = Build.Obj("LoadingScreen", loading.gameObject).Inactive();
			loading.loadingFill = Build.Obj("Fill", loading.mainGO).Add<UITexture>();
			gc.spr_BlackFade = Build.Sprite("BlackFade", gui, "BlackFade").gameObject;

			// The HUD
			GameObject hud = gc.panel_Hud = Build.Obj("PanelHud", gui);
			tut.hudPlayerCard = Build.Obj("PlayerCard", hud);
			gc.fill_HpBar = Build.Sprite("HpBar", tut.hudPlayerCard, "HpBar");
			gc.fill_MpBar = Build.Sprite("MpBar", tut.hudPlayerCard, "MpBar");
			gc.lbl_GoldPoints = Build.Label("Gold", hud, "0");
			gc.lbl_DefensePoints = Build.Label("Defense", hud, "0");
			gc.lbl_WaveCon = Build.Label("Wave", hud, "Wave 0");
			gc.lbl_NextWave = Build.Label("NextWave", hud, "Next wave!");
			// The label starts fully transparent.
			gc.lbl_NextWave.alpha = 0;
			gc.killStreak = Build.Obj("KillStreak", hud).Inactive();
			gc.lbl_killStreak = Build.Label("Count", gc.killStreak);
			tut.hudPotions = Build.Obj("Potions", hud);
			// OnClick and OnPress return the button itself, so each builder call can pass it
			// straight on as a parent or field.
			GameObject hp = Build.Button("BtnHpPotion", tut.hudPotions, "ibtn_HpPotion").OnClick(gc, "OnClickHpPotion");
			gc.lbl_HpPotion = Build.Label("Amount", hp);
			gc.fill_HpPotioncd = Build.Sprite("Cooldown", hp, "PotionCooldown");
			GameObject mp = Build.Button("BtnMpPotion", tut.hudPotions, "ibtn_MpPotion").OnClick(gc, "OnClickMpPotion");
			gc.lbl_MpPotion = Build.Label("Amount", mp);
			gc.fill_MpPotioncd = Build.Sprite("Cooldown", mp, "PotionCooldown");
			// A release is wired to no method, so only the press reaches OnPressAction.
			tut.hudActionBtn = Build.Button("BtnAction", hud, "ibtn_Attack").OnPress(gc, "OnPressAction");
			tut.hudSkill1 = Build.Button("BtnSkill1", hud, "ibtn_Skill1").OnClick(gc, "OnClickSkill1");
			gc.fill_CdSkill1 = Build.Sprite("Cooldown", tut.hudSkill1, "SkillCooldown");
			tut.hudSkill2 = Build.Button("BtnSkill2", hud, "ibtn_Skill2").OnClick(gc, "OnClickSkill2");
			gc.fill_CdSkill2 = Build.Sprite("Cooldown", tut.hudSkill2, "SkillCooldown");
			tut.hudDPad = Build.Sprite("DPad", hud, "DPad");
			tut.hudMinimap = Build.Sprite("Minimap", hud, "Minimap").gameObject;
			tut.hudTrapDock = Build.Obj("TrapDock", hud);
			UISprite[] trapIcons = new UISprite[4];
			UILabel[] trapCosts = new UILabel[4];
			for (int i = 0; i < 4; i++) {
				// Slot i (0..3) gets a blank sprite. Its press calls OnPressTrapN and its release
				// calls OnReleaseTrapN, with N = i + 1. GetComponent picks up the UISprite that
				// Button made.
				trapIcons[i] = Build.Button("BtnTrap" + (i + 1), tut.hudTrapDock).OnPress(gc, "OnPressTrap" + (i + 1), "OnReleaseTrap" + (i + 1)).GetComponent<UISprite>();
				trapCosts[i] = Build.Label("Cost", trapIcons[i].gameObject);
			}
			gc.spr_Trap1 = trapIcons[0];
			gc.spr_Trap2 = trapIcons[1];
			gc.spr_Trap3 = trapIcons[2];
			gc.spr_Trap4 = trapIcons[3];
			gc.lbl_Trap1Cost = trapCosts[0];
			gc.lbl_Trap2Cost = trapCosts[1];
			gc.lbl_Trap3Cost = trapCosts[2];
			gc.lbl_Trap4Cost = trapCosts[3];
			// Kept as its sprite; its tap calls OnClickRemoveTrap.
			gc.spr_SellTrap = Build.Button("BtnSellTrap", tut.hudTrapDock, "ibtn_SellTrapidle").OnClick(gc, "OnClickRemoveTrap").GetComponent<UISprite>();
			// The tutorial and the controller hold the same button.
			tut.hudReleaseWave = gc.releaseBtn = Build.Button("BtnReleaseWave", hud, "ibtn_ReleaseWave").OnClick(gc, "OnClickReleaseWave");
			Build.Button("BtnOptions", hud, "ibtn_Options").OnClick(gc, "OnClickOption");
			Build.Button("BtnTurnLeft", hud, "ibtn_TurnLeft").OnClick(gc, "OnClickTurnLeft");
			Build.Button("BtnTurnRight", hud, "ibtn_TurnRight").OnClick(gc, "OnClickTurnRight");
			tut.hudBag = Build.Obj("Bag", hud);
			BackpackController bag = tut.hudBag.Add<BackpackController>();
			// Two separate buttons: the idle one opens the bag and the pressed one closes it, both
			// through the BackpackController on the Bag object.
			bag.bpButtonIdle = Build.Button("BtnBag", tut.hudBag, "ibtn_Bag").OnClick(bag, "ShowBackpack");
			bag.bpButtonPressed = Build.Button("BtnBagClose", tut.hudBag, "ibtn_Bag_pressed").OnClick(bag, "HideBackpack");
			bag.bpWindow = Build.Sprite("BagWindow", tut.hudBag, "BagWindow").gameObject;
			// Bag items are parented under the bag window.
			gc.bagItems = Build.Obj("Items", bag.bpWindow).transform;

			gc.respawnWindow = Build.Obj("RespawnWindow", gui).Inactive();
			gc.lbl_respawnTime = Build.Label("Time", gc.respawnWindow);
			// The amount label sits on the respawn-item button, whose tap calls
			// OnClickRespawnItem.
			gc.lbl_respawnItemAmt = Build.Label("ItemAmount", Build.Button("BtnRespawnItem", gc.respawnWindow, "ibtn_Rebirth").OnClick(gc, "OnClickRespawnItem"));

			gc.panel_Pause = Build.Obj("PanelPause", gui).Inactive();
			Build.Button("BtnResume", gc.panel_Pause, "ibtn_Resume").OnClick(gc, "OnClickResume");
			Build.Button("BtnRestart", gc.panel_Pause, "ibtn_Restart").OnClick(gc, "OnClickRestart");
			Build.Button("BtnQuit", gc.panel_Pause, "ibtn_Quit").OnClick(gc, "OnClickQuit");
			// Each toggle is stored in both of the controller's fields of its kind.
			gc.toggleMusic = gc.toggle_music = Toggle("ToggleMusic", gc.panel_Pause);
			gc.toggleAudio = gc.toggle_audio = Toggle("ToggleAudio", gc.panel_Pause);

			// The buy popup and the gem shop
			GameObject popupObj = Build.Obj("PopupAmount", gui).Inactive();
			PopupAmount popup = gc.popupAmount = popupObj.Add<PopupAmount>();
			popup.lbl_gems = Build.Label("Gems", Build.Obj("GemCounter", popupObj));
			popup.spr_ItemIcon = Build.Sprite("Icon", popupObj);
			popup.lbl_ItemTitle = Build.Label("Title", popupObj);
			popup.lbl_Amount = Build.Label("Amount", popupObj);
			popup.lbl_GemCost = Build.Label("GemCost", popupObj);
			// One button each, sprite ibtn_ + word, calling OnClick + word on the popup; for
			// example Plus calls OnClickPlus.
			foreach (string b in new[] { "Plus", "Less", "Buy", "Cancel" }) Build.Button("Btn" + b, popupObj, "ibtn_" + b).OnClick(popup, "OnClick" + b);
			GameObject shopObj = Build.Obj("GemShop", gui).Inactive();
			GemShopController shop = gc.gemShop = shopObj.Add<GemShopController>();
			// The id comes from the ShopEvents.GEM value.
			shop.shopId = (int)ShopEvents.GEM;
			shop.lbl_gems = Build.Label("Gems", shopObj);
			shop.mainContent = Build.Obj("Content", shopObj);
			// Amount labels take indexes 0..2 and cost labels 3..5, in pack order small, medium,
			// big. The assignments below rely on that split.
			UILabel[] packLabels = new UILabel[6];
			string[] packs = { "Gems_SmallPack", "Gems_MediumPack", "Gems_BigPack" };
			for (int i = 0; i < 3; i++) {
				// Pack hangs the pack under shop.mainContent, so mainContent has to be set first.
				// Its tap calls OnClickBuyGem with the pack object.
				GameObject pack = MenuScenes.Pack(packs[i], shop, packs[i]);
				packLabels[i] = Build.Label("Amount", pack);
				packLabels[i + 3] = Build.Label("Cost", pack);
			}
			shop.lbl_option1Amount = packLabels[0];
			shop.lbl_option2Amount = packLabels[1];
			shop.lbl_option3Amount = packLabels[2];
			shop.lbl_option1Cost = packLabels[3];
			shop.lbl_option2Cost = packLabels[4];
			shop.lbl_option3Cost = packLabels[5];
			// The text is set here, but the label starts hidden.
			shop.messages = Build.Label("Messages", shopObj, "Thank you!");
			shop.messages.gameObject.SetActive(false);
			Build.Button("BtnClose", shopObj, "ibtn_Close").OnClick(shop, "OnClickQuit");

			// The end screens; the victory window's opening tweens show the stars and play its music
			GameObject win = Build.Obj("RewardVictory", gui).Inactive();
			GUIReward reward = gc.rewardVictory = win.Add<GUIReward>();
			reward.xmlUnlockables = Build.Data("unlockables.xml");
			reward.lbl_LevelName = Build.Label("LevelName", win);
			reward.lbl_Gems = Build.Label("Gems", win);
			reward.lbl_HighestCombo = Build.Label("HighestCombo", win);
			reward.lbl_RecordCombo = Build.Label("RecordCombo", win);
			// Each deed's gem label sits under its own inactive Deed object.
			reward.lbl_deeds1 = Build.Label("Gems", Build.Obj("Deed1", win).Inactive());
			reward.lbl_deeds2 = Build.Label("Gems", Build.Obj("Deed2", win).Inactive());
			reward.lbl_deeds3 = Build.Label("Gems", Build.Obj("Deed3", win).Inactive());
			reward.fill_XpBar = Build.Sprite("XpBar", win, "XpBar");
			reward.star1 = MakeStar("Star1", win);
			reward.star2 = MakeStar("Star2", win);
			reward.star3 = MakeStar("Star3", win);
			reward.levelUp = Build.Obj("LevelUp", win).Inactive();
			reward.lbl_LevelsReceived = Build.Label("Levels", reward.levelUp);
			reward.achievementsGrid = Build.Obj("Achievements", win).Add<UIGrid>();
			// Shared with the defeat window: both get the one cached prefab.
			reward.achievementBlockPrefab = AchievementBlock();
			reward.lbl_extraAchievements = Build.Label("ExtraAchievements", win);
			reward.loading = loading;
			Build.Button("BtnReplay", win, "ibtn_Replay").OnClick(reward, "OnClickReplay");
			Build.Button("BtnMap", win, "ibtn_Map").OnClick(reward, "OnClickMenu");
			// Scales up from zero over 0.5; when it finishes, ShowStars is called on the window
			// object.
			TweenScale open = win.Add<TweenScale>();
			open.from = Vector3.zero;
			open.duration = 0.5f;
			open.eventReceiver = win;
			open.callWhenFinished = "ShowStars";
			// Runs the same 0.5 as the scale tween; it finishes by calling PlayVictoryAudio on the
			// window.
			TweenAlpha music = win.Add<TweenAlpha>();
			music.duration = 0.5f;
			music.eventReceiver = win;
			music.callWhenFinished = "PlayVictoryAudio";

			GameObject lose = Build.Obj("RewardDefeat", gui).Inactive();
			GUIDefeat defeat = gc.rewardDefeat = lose.Add<GUIDefeat>();
			defeat.lbl_WaveCon = Build.Label("Wave", lose);
			defeat.lbl_Gems = Build.Label("Gems", lose);
			defeat.lbl_HighestCombo = Build.Label("HighestCombo", lose);
			defeat.lbl_RecordCombo = Build.Label("RecordCombo", lose);
			defeat.lbl_ExtraAchievements = Build.Label("ExtraAchievements", lose);
			defeat.fill_XpBar = Build.Sprite("XpBar", lose, "XpBar");
			defeat.levelUp = Build.Obj("LevelUp", lose).Inactive();
			defeat.lbl_LevelsReceived = Build.Label("Levels", defeat.levelUp);
			defeat.achievementsGrid = Build.Obj("Achievements", lose).Add<UIGrid>();
			defeat.achievementBlockPrefab = AchievementBlock();
			defeat.loading = loading;
			defeat.xmlConsumables = Build.Data("consumables.xml");
			defeat.itemParent = Build.Obj("Offer", lose).transform;
			// The same cached prefab that the map menu's potion shop uses.
			defeat.itemPrefab = MenuScenes.StoreItemPrefab();
			Build.Button("BtnPowerUp", lose, "ibtn_PowerUp").OnClick(defeat, "OnClickPowerUp");
			Build.Button("BtnReplay", lose, "ibtn_Replay").OnClick(defeat, "OnClickReplay");
			Build.Button("BtnMap", lose, "ibtn_Map").OnClick(defeat, "OnClickMenu");

			// Only Level1 gets the repeat-tutorial question.
			if (id == 1) {
				GameObject repeat = Build.Obj("RepeatTutorial", gui).Inactive();
				gc.repeatTutorial = repeat.Add<RepeatTutorial>();
				Build.Label("Question", repeat, "Play the tutorial again?");
				Build.Button("BtnYes", repeat, "ibtn_Yes").OnClick(gc.repeatTutorial, "OnClickYes");
				Build.Button("BtnNo", repeat, "ibtn_No").OnClick(gc.repeatTutorial, "OnClickNo");
			}

			// Tooltips: Level1's steps, Level2's bag tip and the event tips (death, skill 1, skill 2,
			// directional trap, low HP, low MP, minimap)
			GameObject tips = Build.Obj("Tooltips", gui);
			// Other levels get an empty array rather than null, so the loop below wires nothing
			// there. Level1 gets the nine steps L1_1..L1_9.
			tut.tooltipL1 = Tooltips(tips, id == 1 ? new[] { "L1_1", "L1_2", "L1_3", "L1_4", "L1_5", "L1_6", "L1_7", "L1_8", "L1_9" } : new string[0]);
			foreach (GameObject tip in tut.tooltipL1) tip.OnClick(tut, "OnClickNextTutorial");	// a tap on a step's tip goes on
			tut.tooltipL2 = Tooltips(tips, id == 2 ? new[] { "L2_Bag" } : new string[0]);
			// The seven event tips are built for every level.
			tut.tooltipEvents = Tooltips(tips, new[] { "Death", "Skill1", "Skill2", "DirectionalTrap", "LowHp", "LowMp", "Minimap" });

			gc.panel_Floating = Build.Obj("PanelFloating", gui).transform;
			gc.prefabFloatingBar = FloatingBarPrefab();
			return loading;
		}

		/// <summary>
		/// Blank clips that carry only a name, in the order given.
		/// </summary>
		static AudioClip[] Clips (params string[] names) {
			AudioClip[] clips = new AudioClip[names.Length];
			for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip { name = names[i] };
			return clips;
		}

		/// <summary>A waypoint's trigger area across the path at x; the enemies go on to one of next.</summary>
		static Waypoint MakeWaypoint (string name, float x, float depth, List<Transform> next) {
			// Raised to y 1, so the 2-high trigger below spans y 0..2 across z 0.
			GameObject go = Build.Obj(name).At(x, 1, 0);
			Build.Box(go, new Vector3(2, 2, depth), true);
			Waypoint wp = go.Add<Waypoint>();
			wp.nextPoint = next;
			return wp;
		}

		/// <summary>A node grid (tag = name) that builds its nodes from the node prefab on the first frame.</summary>
		static void Grid (string name, int trapSize, float x, float y, float z, int countX, int countZ, bool relateAndHide) {
			// The object is tagged with its own name, so Grid1 and Grid2 can each be found by tag.
			GridMap map = Build.Obj(name, null, name).At(x, y, z).Add<GridMap>();
			map.prefab = NodePrefab();
			// The grid's type is the trap size it takes: 1 or 2.
			map.gridType = trapSize;
			map.nodeType = GridNode.NodeType.Ground;
			map.nodesXCount = countX;
			// The grid's Y count is the count along world z.
			map.nodesYCount = countZ;
			map.refreshGrid = true;
			// One flag sets all three, so Grid1 gets none of these behaviours and Grid2 gets all
			// of them.
			map.linkRelated = map.hideShow = map.activedGrid = relateAndHide;
		}

		/// <summary>
		/// Grid1 and Grid2 share this one prefab.
		/// </summary>
		static GameObject NodePrefab () {
			if (nodeFab == null) nodeFab = Build.Prefab(() => {
				GameObject go = Build.Obj("Node");
				go.Add<MeshRenderer>();
				Build.Box(go, new Vector3(1, 0.1f, 1));
				// A fresh list, so relating nodes can add to it.
				go.Add<GridNode>().nodesRelated = new List<GridNode>();
				return go;
			});
			return nodeFab;
		}

		/// <summary>A node of the wall grid, hidden until a wall trap is chosen, facing north.</summary>
		static GridNode WallNode (string name, GameObject grid, float x, int trapSize) {
			// Placed on the Nodes layer at x along the wall grid's line.
			GameObject go = Build.Obj(name, grid, null, "Nodes").At(x, 0, 0);
			go.Add<MeshRenderer>().enabled = false;
			// The renderer and collider start disabled, so the node is neither drawn nor hit.
			Build.Box(go, new Vector3(1, 0.1f, 0.5f)).enabled = false;
			GridNode node = go.Add<GridNode>();
			node.nodeType = GridNode.NodeType.Wall;
			node.trapSize = trapSize;
			// An empty array, not null. Aux nodes are given their two links afterwards.
			node.nodeLinks = new GridNode[0];
			node.nodesRelated = new List<GridNode>();
			return node;
		}

		/// <summary>What follows the pointer while a trap is being placed: a blank model per trap.</summary>
		static GameObject[] TrapPreviews () {
			if (trapPreviewFabs == null) {
				trapPreviewFabs = new GameObject[12];
				for (int i = 0; i < 12; i++) {
					string name = "Trap" + (i + 1) + "Preview";
					// Build.Prefab runs the lambda at once, and name is declared inside the loop,
					// so each preview gets its own name, Trap1Preview..Trap12Preview.
					trapPreviewFabs[i] = Build.Prefab(() => Build.Obj(name));
				}
			}
			return trapPreviewFabs;
		}

		static UISpriteToggle Toggle (string name, GameObject parent) {
			// A button without a sprite of its own; the on and off sprites are children named
			// after the toggle.
			GameObject go = Build.Button(name, parent);
			UISpriteToggle toggle = go.Add<UISpriteToggle>();
			toggle.sprite1 = Build.Sprite("On", go, name + "_On");
			toggle.sprite2 = Build.Sprite("Off", go, name + "_Off");
			return toggle;
		}

		static Star MakeStar (string name, GameObject parent) {
			GameObject go = Build.Obj(name, parent);
			Star star = go.Add<Star>();
			// The full star starts hidden and the empty star shows; the effect object starts
			// inactive.
			star.star = Build.Sprite("Star", go, "Star").gameObject.Inactive();
			star.fakeStar = Build.Sprite("FakeStar", go, "StarEmpty").gameObject;
			star.fx = Build.Obj("Fx", go).Inactive();
			return star;
		}

		/// <summary>Tappable tooltips, hidden until shown, named Tip_ + key (sprite Tooltip_ + key).</summary>
		static GameObject[] Tooltips (GameObject parent, string[] keys) {
			GameObject[] tips = new GameObject[keys.Length];
			// Each tip is a hidden button, so when shown it takes taps.
			for (int i = 0; i < keys.Length; i++) tips[i] = Build.Button("Tip_" + keys[i], parent, "Tooltip_" + keys[i]).Inactive();
			return tips;
		}

		static GameObject FloatingBarPrefab () {
			if (floatingBarFab == null) floatingBarFab = Build.Prefab(() => {
				GameObject go = Build.Obj("FloatingBar");
				FloatingBar bar = go.Add<FloatingBar>();
				bar.fill_Bar = Build.Sprite("Fill", go, "HpBarEnemy");
				// The bar is offset 2 up.
				bar.offset = new Vector3(0, 2, 0);
				return go;
			});
			return floatingBarFab;
		}

		static GameObject AchievementBlock () {
			if (achievementBlockFab == null) achievementBlockFab = Build.Prefab(() => {
				// Built with no parent, so the prefab is a root object.
				GameObject go = Build.Sprite("RewardAchievementBlock", null, "AchievementBlock").gameObject;
				RewardAchievementBlock block = go.Add<RewardAchievementBlock>();
				block.lbl_Title = Build.Label("Title", go);
				block.lbl_Gems = Build.Label("Gems", go);
				return go;
			});
			return achievementBlockFab;
		}
	}
}

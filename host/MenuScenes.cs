// The start's builders of the title menu (MenuSplash) and the level map (MapMenu).
// Each button is wired to its script's method, as the scene's button events are (README: `click
// NAME`); a window is its background sprite, with a collider that takes the taps on it.
using System.Collections.Generic;
using UnityEngine;

namespace Host {
	/// <summary>
	/// Builds the title-menu and level-map scenes. Its gem-pack and store-item builders are also
	/// used by LevelScenes.
	/// </summary>
	public static class MenuScenes {
		/// <summary>
		/// Prefabs built on first use and reused by every later call.
		/// </summary>
		static GameObject fxPrefab, trapItemPrefab, storeItemPrefab, achievementPrefab;

		/// <summary>Build index 1: the title menu with its options, credits, quit popup and loading screen.</summary>
		public static void MenuSplash () {
			GameObject ui = UIRoot();
			// The global:: prefix is needed because the method MenuSplash, in this class, hides
			// the type of that name.
			global::MenuSplash menu = Build.Obj("MenuSplash", ui).Add<global::MenuSplash>();
			menu.audioSource = menu.gameObject.Add<AudioSource>();
			// A blank looping clip for the menu's own audio source.
			menu.audioSource.clip = new AudioClip();
			menu.audioSource.loop = true;
			menu.group_Menu = Build.Sprite("MainMenu", ui, "Bg_MainMenu").gameObject;
			// Both toggles start on. A tap calls the menu's OnClickMusic or OnClickAudio.
			menu.toogle_Music = Toggle("MusicToggle", menu.group_Menu, true);
			menu.toogle_Music.gameObject.OnClick(menu, "OnClickMusic");
			menu.toogle_Audio = Toggle("SoundToggle", menu.group_Menu, true);
			menu.toogle_Audio.gameObject.OnClick(menu, "OnClickAudio");
			Build.Button("BtnPlay", menu.group_Menu, "Btn_Play").OnClick(menu, "OnClickPlay");
			Build.Button("BtnCredits", menu.group_Menu, "Btn_Credits").OnClick(menu, "OnClickCredits");
			Build.Button("BtnResetData", menu.group_Menu, "Btn_ResetData").OnClick(menu, "OnClickResetData");
			Build.Button("BtnFacebook", menu.group_Menu, "Btn_Facebook").OnClick(menu, "OnClickFacebook");
			Build.Button("BtnTwitter", menu.group_Menu, "Btn_Twitter").OnClick(menu, "OnClickTwitter");
			// Credits and the quit popup start hidden; each has its own buttons back into the menu
			// script.
			menu.group_Credits = Build.Sprite("Credits", ui, "Bg_Credits").gameObject.Inactive();
			Build.Button("BtnDone", menu.group_Credits, "Btn_Done").OnClick(menu, "OnClickDoneCredits");
			menu.popupQuit = Build.Sprite("QuitPopup", ui, "Popup_Quit").gameObject.Inactive();
			Build.Button("BtnYes", menu.popupQuit, "Btn_Yes").OnClick(menu, "OnConfirmQuit");
			Build.Button("BtnNo", menu.popupQuit, "Btn_No").OnClick(menu, "OnCancelQuit");
			menu.loading = Loading(ui);
		}

		/// <summary>Build index 2: the level map with its pins, the five shops, the prize chest and the billing.</summary>
		public static void MapMenu () {
			GameObject ui = UIRoot();
			Build.Obj("IAPManager", null, "IAPManager").Add<PurchaseController>();

			// The map: its background takes the taps on pins not open yet
			GameObject map = Build.Button("Map", ui, "Bg_Map");
			// Replaces the GUI tag that Button set.
			map.tag = "MenuController";
			// These controllers share the map object with the menu and progression controllers.
			map.Add<CharController>().xmlChars = Build.Data("heroes.xml");
			MenuController menu = map.Add<MenuController>();
			ProgressionController progress = map.Add<ProgressionController>();
			map.Add<AchievementController>().xmlAchievements = Build.Data("achievements.xml");

			menu.lbl_Level = Build.Label("HeroLevel", map);
			menu.lbl_Stars = Build.Label("Stars", map);
			menu.lbl_Gems = Build.Label("Gems", map);
			menu.fill_xpBar = Build.Sprite("XpBar", map, "Bar_Xp");
			menu.toggleMusic = Toggle("MusicToggle", map, true);
			menu.toggleAudio = Toggle("SoundToggle", map, true);
			menu.fxGem = Build.Obj("FxGem", map);
			Build.Button("BtnBack", map, "Btn_Back").OnClick(menu, "OnClickBack");
			Build.Button("BtnTrapShop", map, "Btn_TrapShop").OnClick(menu, "OnClickTrapsShop");
			Build.Button("BtnSkillShop", map, "Btn_SkillShop").OnClick(menu, "OnClickSkillsShop");
			Build.Button("BtnPotionShop", map, "Btn_PotionShop").OnClick(menu, "OnClickConsumablesShop");
			Build.Button("BtnGemShop", map, "Btn_GemShop").OnClick(menu, "OnClickGemShop");
			Build.Button("BtnJournal", map, "Btn_Journal").OnClick(menu, "OnClickJournal");
			// The threshold is 10 gems.
			menu.lowGemThreshold = 10;
			menu.tooltipsMain = new GameObject[6];
			string[] tips = { "TipTrapUnlocked", "TipSkillPoint", "TipOutOfPotions", "TipJournal", "TipLowGems", "TipLowGemsBanner" };
			// Six hidden tips, in the order of tips, at the same indexes in tooltipsMain.
			for (int i = 0; i < tips.Length; i++) menu.tooltipsMain[i] = Build.Sprite(tips[i], map, tips[i]).gameObject.Inactive();

			progress.xmlLevelsInfo = Build.Data("levelsInfo.xml");
			progress.sprs_coloredLevels = new UISprite[3];
			progress.pins_Levels = new LevelPinItem[3];
			for (int i = 0; i < 3; i++) {
				// Each level's coloured map sprite starts fully transparent.
				progress.sprs_coloredLevels[i] = Build.Sprite("Level" + (i + 1) + "Colour", map, "Map_Level" + (i + 1));
				progress.sprs_coloredLevels[i].alpha = 0;
				// Pins sit at x = i * 300 - 300 and y = i % 2 * 150. That puts level 1 at (-300,
				// 0), level 2 at (0, 150) and level 3 at (300, 0).
				progress.pins_Levels[i] = Pin(i + 1, map, i * 300 - 300, i % 2 * 150);
			}
			progress.pinMarker = Build.Sprite("PinMarker", map, "Pin_Marker").gameObject.Inactive().transform;
			GameObject levelInfo = Build.Sprite("LevelInfo", map, "Bg_LevelInfo").gameObject;
			progress.lbl_LevelName = Build.Label("LevelName", levelInfo);
			progress.lbl_LevelDescription = Build.Label("LevelDescription", levelInfo);
			Build.Button("BtnPlay", levelInfo, "Btn_Play").OnClick(menu, "OnClickPlayLevel");

			// The trap and potion shops are built before the gem shop because GemShop receives
			// their gem labels.
			menu.windowShopTrap = TrapShop(ui);
			menu.windowShopSkill = SkillShop(ui);
			menu.windowShopConsumable = PotionShop(ui);
			menu.windowShopGem = GemShop(ui, menu.windowShopTrap.lbl_gems, menu.windowShopConsumable.lbl_gems);
			// The gem shop's close button calls the menu's OnClickGemShopQuit, not a method of the
			// shop.
			Close(menu.windowShopGem.gameObject, menu, "OnClickGemShopQuit");
			menu.windowJournal = Journal(ui);
			PrizeChest(ui, map);
			menu.loadingScreen = Loading(ui);
			menu.audioController = AudioMenu(ui);
		}

		// The UI root with the camera that delivers the taps
		static GameObject UIRoot () {
			GameObject ui = Build.Obj("UIRoot");
			// The camera is tagged GUICamera and put on the GUI layer.
			Build.Obj("Camera", ui, "GUICamera", "GUI").Add<UICamera>();
			return ui;
		}

		// A toggle: sprite1 shows it on, sprite2 off
		static UISpriteToggle Toggle (string name, GameObject parent, bool on) {
			UISpriteToggle toggle = Build.Obj(name, parent, null, "GUI").Add<UISpriteToggle>();
			toggle.sprite1 = Build.Sprite("On", toggle.gameObject, name + "_On");
			toggle.sprite2 = Build.Sprite("Off", toggle.gameObject, name + "_Off");
			// Sets the starting state given by on.
			toggle.ToggleTo(on);
			return toggle;
		}

		static GameObject Window (string name, GameObject parent) {
			// A button, so the window's collider takes taps on it. Its sprite is Bg_ + name, and
			// it starts hidden.
			return Build.Button(name, parent, "Bg_" + name).Inactive();
		}

		// A window's close button
		static void Close (GameObject window, MonoBehaviour target, string method) {
			Build.Button("BtnClose", window, "Btn_Close").OnClick(target, method);
		}

		// An effect that goes away by itself
		static GameObject Fx () {
			// Every effect field gets this same prefab; LaterDestroy is its only component.
			if (fxPrefab == null) fxPrefab = Build.Prefab(() => {
				GameObject go = Build.Obj("Fx");
				go.Add<LaterDestroy>();
				return go;
			});
			return fxPrefab;
		}

		static LoadScene Loading (GameObject ui) {
			LoadScene load = Build.Obj("Loading", ui).Add<LoadScene>();
			load.mainGO = Build.Sprite("LoadingScreen", load.gameObject, "Bg_Loading").gameObject.Inactive();
			load.loadingFill = Build.Obj("LoadingFill", load.mainGO).Add<UITexture>();
			// The fill starts empty.
			load.loadingFill.fillAmount = 0;
			return load;
		}

		static AudioControllerMenu AudioMenu (GameObject ui) {
			GameObject go = Build.Obj("AudioMenu", ui);
			Build.Obj("AudioSourceGeneral", go).Add<AudioSource>();
			AudioSource track = Build.Obj("AudioSourceTrack", go).Add<AudioSource>();
			track.clip = new AudioClip();
			track.loop = true;
			AudioControllerMenu audio = go.Add<AudioControllerMenu>();
			audio.audioFxs = new AudioClip[5];
			// Five blank effect clips. The looping track's own clip is the only music track.
			for (int i = 0; i < audio.audioFxs.Length; i++) audio.audioFxs[i] = new AudioClip();
			audio.audioTracks = new AudioClip[] { track.clip };
			return audio;
		}

		// A level's pin: its banner (hidden below until the level opens) with three stars
		static LevelPinItem Pin (int level, GameObject map, float x, float y) {
			// The collider that Button added is handed to the pin as myCollider.
			GameObject go = Build.Button("Pin" + level, map, "Pin").At(x, y, 0);
			LevelPinItem pin = go.Add<LevelPinItem>();
			pin.myCollider = go.GetComponent<Collider>();
			// The banner sits 100 below the pin.
			pin.banner = Build.Sprite("Banner", go, "Pin_Banner").gameObject.At(0, -100, 0).transform;
			pin.stars = new Star[3];
			for (int i = 0; i < 3; i++) {
				Star star = Build.Obj("Star" + (i + 1), pin.banner.gameObject).Add<Star>();
				// Unlike the level's reward stars, both the earned and the empty sprite start
				// active here, as does the effect.
				star.star = Build.Sprite("Earned", star.gameObject, "Star_On").gameObject;
				star.fakeStar = Build.Sprite("Empty", star.gameObject, "Star_Off").gameObject;
				star.fx = Build.Obj("Fx", star.gameObject);
				pin.stars[i] = star;
			}
			return pin;
		}

		// A shop's first-visit tips, shown one after the other over a dimmed backdrop
		static ShopTutorialGuide Guide (string name, GameObject window, int count) {
			ShopTutorialGuide guide = Build.Obj(name, window).Add<ShopTutorialGuide>();
			guide.bgAlpha = Build.Sprite(name + "Backdrop", guide.gameObject, "Bg_Alpha").gameObject.Inactive();
			guide.tooltips = new GameObject[count];
			for (int i = 0; i < count; i++) {
				// For example, TrapTips with count 3 gives TrapTip1..TrapTip3, with sprites
				// Tooltip_TrapTip1..3. Each tip starts hidden and its tap calls OnClickNext on the
				// guide.
				string tip = name.Replace("Tips", "Tip") + (i + 1);
				guide.tooltips[i] = Build.Button(tip, guide.gameObject, "Tooltip_" + tip).OnClick(guide, "OnClickNext").Inactive();
			}
			return guide;
		}

		static TrapShopController TrapShop (GameObject ui) {
			GameObject win = Window("TrapShop", ui);
			TrapShopController shop = win.Add<TrapShopController>();
			Close(win, shop, "OnClickQuit");
			// Shop ids here are 1 for potions, 2 for traps, 3 for skills, 4 for the journal and 5
			// for gems.
			shop.shopId = 2;
			shop.xml = Build.Data("traps.xml");
			shop.lbl_gems = Build.Label("Gems", win);
			shop.tutorialGuide = Guide("TrapTips", win, 3);
			Build.Button("BtnHelp", win, "Btn_Help").OnClick(shop, "OnClickHelp");
			Build.Button("BtnGemShop", win, "Btn_GemShop").OnClick(shop, "OnClickGemShop");
			shop.trapItemPrefab = TrapItemPrefab();
			shop.trapGrid = Build.Obj("TrapGrid", win).Add<UIGrid>();
			// The grid holds four items per line.
			shop.trapGrid.maxPerLine = 4;
			shop.markerSelectedTrap = Build.Sprite("TrapMarker", win, "Marker_Trap").transform;
			shop.markerSelectedUpgrade = Build.Sprite("UpgradeMarker", win, "Marker_Upgrade").transform;
			// Both effect fields hold the same cached Fx prefab.
			shop.fxBuyTrap = Fx();
			shop.fxCurrency = Fx();

			// The slots of the traps taken to the levels (TrapHandler reads four)
			shop.dropContainers = new List<DropContainer>();
			for (int i = 0; i < 4; i++) {
				// Four slots at x 0, 150, 300 and 450, all at y -600, with slotId 0..3.
				DropContainer slot = Build.Button("Slot" + (i + 1), win, "Slot").At(i * 150, -600, 0).Add<DropContainer>();
				slot.slotId = i;
				// The slot's icon is its own draggable button. A press calls OnSprPress and a
				// release calls OnSprRelease on the slot, and the icon starts hidden.
				slot.spr_TrapIcon = Build.Button("Icon", slot.gameObject).OnPress(slot, "OnSprPress", "OnSprRelease").GetComponent<UISprite>();
				slot.spr_TrapIcon.gameObject.Add<DraggableItem>().allowDrag = true;
				slot.spr_TrapIcon.gameObject.SetActive(false);
				shop.dropContainers.Add(slot);
			}

			shop.spr_trapPreview = Build.Sprite("TrapPreview", win);
			shop.txt_trapName = Build.Label("TrapName", win);
			shop.txt_trapDescription = Build.Label("TrapDescription", win);
			shop.txt_damage = Build.Label("Damage", win);
			shop.txt_cost = Build.Label("Cost", win);
			shop.txt_cooldown = Build.Label("Cooldown", win);
			shop.txt_duration = Build.Label("Duration", win);
			shop.lbl_priceTrap = Build.Label("Price", Build.Button("BuyTrap", win, "Btn_BuyTrap").OnClick(shop, "OnClickBuyTrap"));
			shop.btn_Upgrade = Build.Button("Upgrade", win, "Btn_Upgrade").OnClick(shop, "OnClickBuyUpgrade");
			shop.btn_Reset = Build.Button("Reset", win, "Btn_Reset").OnClick(shop, "OnClickReset");
			shop.txt_stars = Build.Label("StarPoints", win);
			shop.txt_upgradeName = Build.Label("UpgradeName", win);
			shop.txt_upgradeDescription = Build.Label("UpgradeDescription", win);
			shop.txt_nextUpgradeName = Build.Label("NextUpgrade", win);
			// One price per upgrade node, for nodes 1..5.
			shop.upgradePrices = new int[] { 1, 1, 2, 2, 3 };

			AnimatedFillAmount bar = Build.Obj("UpgradeBar", win).Add<AnimatedFillAmount>();
			bar.fillBar = Build.Sprite("Fill", bar.gameObject, "Bar_Upgrade");
			bar.nodeBar = Build.Sprite("NodeFill", bar.gameObject, "Bar_UpgradeNode");
			bar.fx = Fx();
			bar.trapShop = shop;
			shop.barContent = bar;
			shop.upgradeNodes = new UpgradeNode[5];
			for (int i = 0; i < 5; i++) {
				// Nodes at x 0..400 in steps of 100 along the bar, with ids 1..5.
				UpgradeNode node = Build.Button("Node" + (i + 1), bar.gameObject, "Node_Upgrade").At(i * 100, 0, 0).Add<UpgradeNode>();
				node.id = i + 1;
				node.type = UpgradeNode.Type.Trap;
				shop.upgradeNodes[i] = node;
			}
			return shop;
		}

		// A trap of the shop's grid: TrapItem names it by its status and sets its icon
		static GameObject TrapItemPrefab () {
			if (trapItemPrefab == null) trapItemPrefab = Build.Prefab(() => {
				// The item's button has no sprite of its own.
				GameObject go = Build.Button("TrapItem", null);
				go.Add<TrapItem>();
				go.Add<UIDragDropItem>();
				return go;
			});
			return trapItemPrefab;
		}

		static SkillShopController SkillShop (GameObject ui) {
			GameObject win = Window("SkillShop", ui);
			SkillShopController shop = win.Add<SkillShopController>();
			Close(win, shop, "OnClickQuit");
			Build.Button("BtnSkill1", win, "Btn_Skill1").OnClick(shop, "OnClickSkill1");
			Build.Button("BtnSkill2", win, "Btn_Skill2").OnClick(shop, "OnClickSkill2");
			// Both reset buttons use the same sprite and differ only in the method they call.
			Build.Button("BtnReset1", win, "Btn_Reset").OnClick(shop, "OnClickReset1");
			Build.Button("BtnReset2", win, "Btn_Reset").OnClick(shop, "OnClickReset2");
			shop.shopId = 3;
			shop.xmlSkills = Build.Data("skills.xml");
			shop.tutorialGuide = Guide("SkillTips", win, 3);
			Build.Button("BtnHelp", win, "Btn_Help").OnClick(shop, "OnClickHelp");
			shop.lbl_spPoints = Build.Label("SkillPoints", win);
			shop.nodes1 = Tree("Tree1", win);
			shop.nodes2 = Tree("Tree2", win);
			shop.markerSelectedNode = Build.Sprite("NodeMarker", win, "Marker_Node").transform;
			shop.fxCurrency = Fx();
			shop.fxUpgrade = Fx();

			// The node panel starts visible; the skill panel below starts hidden.
			shop.infoNode = Build.Sprite("NodeInfo", win, "Bg_NodeInfo").gameObject;
			shop.spr_NodeIcon = Build.Sprite("NodeIcon", shop.infoNode);
			shop.lbl_NodeTitle = Build.Label("NodeTitle", shop.infoNode);
			shop.lbl_NodeCurLevel = Build.Label("CurrentLevel", shop.infoNode);
			shop.lbl_NodeCurDesc = Build.Label("CurrentEffect", shop.infoNode);
			shop.lbl_NodeNextLevel = Build.Label("NextLevel", shop.infoNode);
			shop.lbl_NodeNextDesc = Build.Label("NextEffect", shop.infoNode);
			shop.btn_upgrade = Build.Button("Upgrade", shop.infoNode, "Btn_Upgrade").OnClick(shop, "OnClickUpgrade");

			shop.infoSkill = Build.Sprite("SkillInfo", win, "Bg_SkillInfo").gameObject.Inactive();
			shop.spr_SkillIcon = Build.Sprite("SkillIcon", shop.infoSkill);
			shop.lbl_SkillTitle = Build.Label("SkillTitle", shop.infoSkill);
			shop.lbl_SkillDesc = Build.Label("SkillDescription", shop.infoSkill);
			return shop;
		}

		// A skill's tree of five nodes, open with the skill
		static SkillNode[] Tree (string name, GameObject window) {
			GameObject tree = Build.Obj(name, window);
			SkillNode[] nodes = new SkillNode[5];
			for (int i = 0; i < nodes.Length; i++) {
				// Nodes have upgradeId 1..5, each up to level 3, with a level label and a lock
				// sprite.
				SkillNode node = Build.Button("Node" + (i + 1), tree, "Node_Skill").Add<SkillNode>();
				node.upgradeId = i + 1;
				node.maxLevel = 3;
				node.lbl_Level = Build.Label("Level", node.gameObject);
				node.spr_LockIcon = Build.Sprite("Lock", node.gameObject, "Icon_Lock");
				nodes[i] = node;
			}
			return nodes;
		}

		static ConsumableShopController PotionShop (GameObject ui) {
			GameObject win = Window("PotionShop", ui);
			ConsumableShopController shop = win.Add<ConsumableShopController>();
			Close(win, shop, "OnClickQuit");
			shop.shopId = 1;
			shop.xmlConsumables = Build.Data("consumables.xml");
			shop.lbl_gems = Build.Label("Gems", win);
			shop.storeItemPrefab = StoreItemPrefab();
			shop.consumablesGrid = Build.Obj("ItemGrid", win).Add<UIGrid>();

			// The popup starts hidden; its sprite names differ from the level's popup, Btn_ here
			// against ibtn_ there.
			PopupAmount popup = Build.Sprite("AmountPopup", win, "Bg_Popup").gameObject.Inactive().Add<PopupAmount>();
			popup.lbl_gems = Build.Label("Gems", Build.Sprite("GemsBox", popup.gameObject, "Bg_Gems").gameObject);
			popup.spr_ItemIcon = Build.Sprite("Icon", popup.gameObject);
			popup.lbl_ItemTitle = Build.Label("Title", popup.gameObject);
			popup.lbl_Amount = Build.Label("Amount", popup.gameObject);
			popup.lbl_GemCost = Build.Label("Cost", popup.gameObject);
			foreach (string b in new[] { "Plus", "Less", "Buy", "Cancel" }) Build.Button("Btn" + b, popup.gameObject, "Btn_" + b).OnClick(popup, "OnClick" + b);
			shop.popupAmount = popup;
			return shop;
		}

		/// <summary>
		/// Internal because the level's defeat window uses it too.
		/// </summary>
		internal static GameObject StoreItemPrefab () {
			if (storeItemPrefab == null) storeItemPrefab = Build.Prefab(() => {
				GameObject go = Build.Button("StoreItem", null, "Bg_StoreItem");
				StoreItem item = go.Add<StoreItem>();
				// A tap anywhere on the item calls its own OnClickBuyItem.
				go.OnClick(item, "OnClickBuyItem");
				item.spr_ItemIcon = Build.Sprite("Icon", go);
				item.lbl_ItemName = Build.Label("Name", go);
				item.lbl_ItemDescription = Build.Label("Description", go);
				item.lbl_ItemPrice = Build.Label("Price", go);
				item.lbl_OwnedAmount = Build.Label("Owned", go);
				return go;
			});
			return storeItemPrefab;
		}

		static GemShopController GemShop (GameObject ui, UILabel trapGems, UILabel potionGems) {
			GameObject win = Window("GemShop", ui);
			GemShopController shop = win.Add<GemShopController>();
			shop.shopId = 5;
			shop.lbl_gems = Build.Label("Gems", win);
			// The gem shop keeps the trap and potion shops' gem labels alongside its own.
			shop.lbl_trapGem = trapGems;
			shop.lbl_consumableGem = potionGems;
			shop.mainContent = Build.Obj("Packs", win);
			GameObject small = Pack("Gems_SmallPack", shop, "Pack_Small");
			GameObject medium = Pack("Gems_MediumPack", shop, "Pack_Medium");
			GameObject big = Pack("Gems_BigPack", shop, "Pack_Big");
			shop.lbl_option1Amount = Build.Label("Amount", small);
			shop.lbl_option1Cost = Build.Label("Cost", small);
			shop.lbl_option2Amount = Build.Label("Amount", medium);
			shop.lbl_option2Cost = Build.Label("Cost", medium);
			shop.lbl_option3Amount = Build.Label("Amount", big);
			shop.lbl_option3Cost = Build.Label("Cost", big);
			shop.messages = Build.Label("Message", win);
			shop.messages.gameObject.SetActive(false);
			return shop;
		}

		// A gem pack: its tap asks to buy it
		internal static GameObject Pack (string name, GemShopController shop, string spriteName) {
			GameObject pack = Build.Button(name, shop.mainContent, spriteName);
			return pack.OnClick(shop, "OnClickBuyGem", pack);
		}

		static JournalShopController Journal (GameObject ui) {
			GameObject win = Window("Journal", ui);
			JournalShopController journal = win.Add<JournalShopController>();
			Close(win, journal, "OnClickQuit");
			journal.shopId = 4;
			journal.xmlMonsters = Build.Data("monsters.xml");
			// The achievements tab starts toggled on and the enemies tab off.
			journal.toggleAchievements = Toggle("AchievementsToggle", win, true);
			journal.toggleEnemies = Toggle("EnemiesToggle", win, false);
			journal.selectionToggle = Build.Sprite("TabMarker", win, "Marker_Tab").transform;

			// Both tabs start active, so the journal finds their sections when it first opens
			journal.infoAchievements = Build.Obj("Achievements", win);
			journal.tableSectionsAchievements = Build.Obj("AchievementsTable", journal.infoAchievements).Add<UITable>();
			journal.achievementBlockPrefab = AchievementPrefab();

			journal.infoEnemies = Build.Obj("Enemies", win);
			journal.tableSectionsEnemies = Build.Obj("EnemiesTable", journal.infoEnemies).Add<UITable>();
			// Entries and ids pair up by index: Goblin is 1, Kamikaze is 3 and Cyclops is 2. ids
			// must be at least as long as entries.
			Section(journal.tableSectionsEnemies.gameObject, "Goblins", new[] { "Goblin", "Kamikaze" }, new[] { 1, 3 });
			Section(journal.tableSectionsEnemies.gameObject, "Giants", new[] { "Cyclops" }, new[] { 2 });
			GameObject info = Build.Sprite("EnemyInfo", journal.infoEnemies, "Bg_EnemyInfo").gameObject.Inactive();
			journal.spr_Enemy = Build.Sprite("EnemyPreview", info);
			journal.lbl_EnemyTitle = Build.Label("EnemyName", info);
			journal.lbl_Description = Build.Label("EnemyDescription", info);
			journal.lbl_Hp = Build.Label("EnemyHp", info);
			journal.lbl_Dmg = Build.Label("EnemyDamage", info);
			journal.lbl_Speed = Build.Label("EnemySpeed", info);
			return journal;
		}

		// A section of the enemies tab: its Expand toggle opens the list of its entries (one enemy id each)
		static void Section (GameObject table, string name, string[] entries, int[] ids) {
			SectionMajor section = Build.Sprite(name, table, "Section_" + name).gameObject.Add<SectionMajor>();
			// Each section's Expand toggle starts off.
			section.toggleExpand = Toggle("Expand", section.gameObject, false);
			section.tableSectionMinor = Build.Obj("List", section.gameObject).Add<UITable>();
			for (int i = 0; i < entries.Length; i++) {
				SectionMinor entry = Build.Button(entries[i], section.tableSectionMinor.gameObject, "Bg_Entry").Add<SectionMinor>();
				entry.itemsId.Add(ids[i]);
			}
		}

		static GameObject AchievementPrefab () {
			if (achievementPrefab == null) achievementPrefab = Build.Prefab(() => {
				GameObject go = Build.Sprite("AchievementObject", null, "Bg_Achievement").gameObject;
				AchievementObject block = go.Add<AchievementObject>();
				block.lbl_Title = Build.Label("Title", go);
				block.lbl_Desc = Build.Label("Description", go);
				block.lbl_Reward = Build.Label("Reward", go);
				block.lockedIcon = Build.Sprite("Locked", go, "Icon_Locked").gameObject;
				return go;
			});
			return achievementPrefab;
		}

		// The prize chest on the map and its screen
		static void PrizeChest (GameObject ui, GameObject map) {
			PrizeController prize = Build.Button("PrizeChest", map, "Icon_Chest").Add<PrizeController>();
			// A tap on the chest calls the prize controller's Init.
			prize.gameObject.OnClick(prize, "Init");
			// The screen hangs under the UI root, not the map, and starts hidden.
			prize.prizeScreen = Build.Sprite("PrizeScreen", ui, "Bg_Prize").gameObject.Inactive();
			prize.sprChestClosed = Build.Sprite("ChestClosed", prize.prizeScreen, "Chest_Closed").gameObject;
			prize.sprChestOpen = Build.Sprite("ChestOpen", prize.prizeScreen, "Chest_Open").gameObject;
			prize.buttonClaim = Build.Button("Claim", prize.prizeScreen, "Btn_Claim").OnClick(prize, "OnClickClaim");
			prize.sprRewardGem1 = Build.Sprite("Gems10", prize.prizeScreen, "Reward_Gem10").gameObject.Inactive();
			prize.sprRewardGem2 = Build.Sprite("Gems20", prize.prizeScreen, "Reward_Gem20").gameObject.Inactive();
			prize.sprRewardHPPotion = Build.Sprite("HpPotion", prize.prizeScreen, "Reward_HPPotion").gameObject.Inactive();
			prize.sprRewardMPPotion = Build.Sprite("MpPotion", prize.prizeScreen, "Reward_MPPotion").gameObject.Inactive();
			prize.sprRewardScroll1 = Build.Sprite("Scroll1", prize.prizeScreen, "Reward_Scroll1").gameObject.Inactive();
			prize.sprRewardScroll2 = Build.Sprite("Scroll2", prize.prizeScreen, "Reward_Scroll2").gameObject.Inactive();
			// Listed in the same order as the six reward sprites assigned above.
			prize.prizes = new string[] { "Gem10", "Gem20", "HPPotion", "MPPotion", "Scroll1", "Scroll2" };
			prize.timeToTurnOff = 2;
		}
	}
}

/// <summary>
/// Builds the PlayerPrefs keys of the saved progress, one key per hero, skill branch, slot, trap,
/// item, level or shop.
/// </summary>
public static class PrefsKeys {

	public static string CharLevel (int heroId) {
		return "CharLevel_" + heroId;
	}

	// 1 once the hero's skill is unlocked
	public static string Skill1StatusByHero (string heroId) {
		return "Skill1Status_" + heroId;
	}

	public static string Skill2StatusByHero (string heroId) {
		return "Skill2Status_" + heroId;
	}

	// Level of one branch (1..5) of a skill tree
	public static string SkillLevel (int skillId, int branch) {
		return "SkillLevel_" + skillId + "_" + branch;
	}

	// Trap id placed in a slot
	public static string SelectedTrapSlot (string slot) {
		return "SelectedTrapSlot_" + slot;
	}

	// 0 locked, 1 unlocked, 2 owned
	public static string TrapStatus (string trapId) {
		return "TrapStatus_" + trapId;
	}

	public static string TrapLevel (string trapId) {
		return "TrapLevel_" + trapId;
	}

	public static string ItemAmount (string itemId) {
		return "ItemAmount_" + itemId;
	}

	public static string StarsOnLevel (int levelId) {
		return "StarsOnLevel_" + levelId;
	}

	public static string TutorialCompletedLevel (int levelId) {
		return "TutorialCompletedLevel_" + levelId;
	}

	public static string TutorialCompletedShop (int shopId) {
		return "TutorialCompletedShop_" + shopId;
	}

	// Not a key: the sprite name of the trap's preview in the trap shop
	public static string Spr_TrapPreview (string trapId) {
		return "PreviewTrap_" + trapId;
	}
}

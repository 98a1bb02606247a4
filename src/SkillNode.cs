using UnityEngine;

/// <summary>
/// A button of a skill tree: one upgrade branch of a skill, bought one level at a time. The level
/// is saved under PrefsKeys.SkillLevel(skill id, branch), where Player reads it back.
/// </summary>
public class SkillNode : MonoBehaviour {

	public int upgradeId;				// branch of the skill (1..5), also its data row
	public int maxLevel;
	public UILabel lbl_Level;
	public UISprite spr_LockIcon;

	[HideInInspector] public bool locked;	// no level can be bought here now

	// Code 1: the node was clicked. Code 2: a level changed, every node re-checks its status.
	public delegate void SkillNodeClickedDelegate(SkillNode node, int eventCode);
	protected SkillNodeClickedDelegate onNodeEvent;

	public int CurrentLevel { get; private set; }
	public int SkillNum { get; private set; }
	public int SkillID { get; private set; }
	public string UpgradeModifierId { get; private set; }

	public void Init(SkillNodeClickedDelegate callback, string upgradeModifierId, int skillNum, int skillId, int level) {
		onNodeEvent = callback;
		UpgradeModifierId = upgradeModifierId;
		SkillNum = skillNum;
		SkillID = skillId;
		CurrentLevel = level;
		// Through the shop, which shows the status of every node
		onNodeEvent(this, 2);
	}

	public void Upgrade() {
		SaveLevel(CurrentLevel + 1);
	}

	public void Reset() {
		SaveLevel(0);
	}

	private void SaveLevel(int level) {
		CurrentLevel = level;
		PlayerPrefs.SetInt(PrefsKeys.SkillLevel(SkillID, upgradeId), CurrentLevel);
		onNodeEvent(this, 2);
	}

	public void RefreshStatus() {
		string heroId = CharController.heroId.ToString();
		int skillStatus = PlayerPrefs.GetInt(SkillNum == 1 ? PrefsKeys.Skill1StatusByHero(heroId) : PrefsKeys.Skill2StatusByHero(heroId));
		// The branch is open once the hero has the skill.
		bool open = skillStatus == 1;
		locked = !open || CurrentLevel >= maxLevel;

		spr_LockIcon.enabled = !open;
		lbl_Level.text = CurrentLevel + "/" + maxLevel;
	}

	public void OnClick() {
		onNodeEvent(this, 1);
	}
}

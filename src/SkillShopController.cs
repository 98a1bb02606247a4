/*
 * Runs the skill shop for the hero's two skills, each with its own row of upgrade nodes. Awake
 * reads the skill XML into skillData; Init builds the nodes once, works out the available skill
 * points from the hero level and selects the first node. Clicks on nodes, skills, upgrade and
 * reset buttons update the info panel. Spent points are kept in PlayerPrefs under
 * "SpentSkillPoints" and read back into the field by RefreshSpPoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillShopController : ShopController
{
    public TextAsset xmlSkills;

    public UILabel lbl_spPoints;

    public GameObject infoNode;
    public GameObject infoSkill;

    // node
    public GameObject btn_upgrade;
    public UISprite spr_NodeIcon;
    public UILabel lbl_NodeTitle;
    public UILabel lbl_NodeCurLevel;
    public UILabel lbl_NodeCurDesc;
    public UILabel lbl_NodeNextLevel;
    public UILabel lbl_NodeNextDesc;

    // skill
    public UISprite spr_SkillIcon;
    public UILabel lbl_SkillTitle;
    public UILabel lbl_SkillDesc;

    public SkillNode[] nodes1;
    public SkillNode[] nodes2;

    public UISprite spr_Skill1;
    public UISprite spr_Skill2;

    public Transform markerSelectedNode;

    public GameObject fxCurrency;
    public GameObject fxUpgrade;

    private int spentSkillPoints;
    private int skillPoints;

    private bool activated = false;

    private int selectedSkillNum;
    private SkillNode selectedNode;

    /// <summary>
    /// Indexed as [skill number - 1][row][column]: row 0 gives the skill's title at column 1 and
    /// description at column 2, and row n gives upgrade n with its title at column 0, a format
    /// string at column 2 and the value for level k at column 2 + k.
    /// </summary>
    private List<List<List<string>>> skillData;

    //-------------------------------------------------------
    void Awake()
    {
        XMLHandler handler = new XMLHandler(xmlSkills);
        skillData = new List<List<List<string>>>();
        // Entry 0 belongs to the hero's first skill and entry 1 to the second, matching SkillNum -
        // 1 in the lookups below.
        skillData.Add(handler.GetTypeUpgradesFromXML(CharController.heroSkill1Id.ToString(), "skill"));
        skillData.Add(handler.GetTypeUpgradesFromXML(CharController.heroSkill2Id.ToString(), "skill"));
    }

    //-------------------------------------------------------
    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);

        // Nodes are set up only on the first Init, so reopening the shop does not register
        // callbacks again or reload levels.
        if (!activated)
        {
            activated = true;

            // Node i uses upgrade row i + 1 of its skill; nodes2 is indexed with the length of
            // nodes1, so both arrays are expected to be the same length.
            for (int i = 0; i < nodes1.Length; i++)
            {
                // data
                int level = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, i + 1));
                nodes1[i].Init(new SkillNode.SkillNodeClickedDelegate(OnUpgradeNodeEvent), skillData[0][i + 1][1], 1, CharController.heroSkill1Id, level);

                // data
                int level2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, i + 1));
                nodes2[i].Init(new SkillNode.SkillNodeClickedDelegate(OnUpgradeNodeEvent), skillData[1][i + 1][1], 2, CharController.heroSkill2Id, level2);
            }
        }

        int heroLevel = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId));
        // One skill point per level after the first: a level 5 hero has 4 points, and a level 0 or
        // missing entry gives -1.
        skillPoints = heroLevel - 1;
        RefreshSpPoints();

        selectedSkillNum = 1;
        // refresh selected node
        OnClickNode(nodes1[0]);

        // The tutorial runs once per shop id; the flag is saved right after it starts.
        if (PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedShop(shopId)) == 0)
        {
            tutorialGuide.StartTips();
            PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedShop(shopId), 1);
        }
    }

    //-------------------------------------------------------
    public void OnClickNode(SkillNode node)
    {
        selectedNode = node;
        // The marker follows the chosen node by world position.
        markerSelectedNode.transform.position = node.transform.position;
        RefreshNodeInfo();

        infoNode.SetActive(true);
        infoSkill.SetActive(false);
    }

    //-------------------------------------------------------
    public void OnClickSkill1()
    {
        OnClickSkill(1);
    }

    //-------------------------------------------------------
    public void OnClickSkill2()
    {
        OnClickSkill(2);
    }

    //-------------------------------------------------------
    private void OnClickSkill(int skillNum)
    {
        selectedSkillNum = skillNum;
        // Selecting a skill moves the marker to a fixed spot instead of onto a node.
        markerSelectedNode.transform.position = new Vector3(0, 5, 0);
        RefreshSkillInfo();

        infoNode.SetActive(false);
        infoSkill.SetActive(true);
    }

    //-------------------------------------------------------
    public void OnClickUpgrade()
    {
        // An upgrade needs at least one unspent point; with 4 earned and 4 spent, the click does
        // nothing.
        if (spentSkillPoints < skillPoints)
        {
            Instantiate(fxCurrency, lbl_spPoints.transform.position, Quaternion.identity);
            Instantiate(fxUpgrade, selectedNode.transform.position, Quaternion.identity);

            spentSkillPoints++;
            // The new total is saved before RefreshSpPoints runs, because that method reads it
            // back from PlayerPrefs.
            PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);

            // Upgrade is applied to whatever node was selected last, which Init always sets.
            selectedNode.Upgrade();

            // Achievement
            AchieveSkillUpgrade(selectedNode.SkillID);

            // refresh info            
            RefreshNodeInfo();
            RefreshSpPoints();
        }
    }

    //-------------------------------------------------------
    public void OnClickReset1()
    {
        // Each level a node holds cost one point, so the sum of levels is refunded; levels 2, 1
        // and 0 give back 3 points.
        int spentSp = 0;
        for (int i = 0; i < nodes1.Length; i++)
        {
            spentSp += nodes1[i].CurrentLevel;
            nodes1[i].Reset();
        }
        // Upgrade points are shared between both skills, so a reset removes only this row's share
        // from the total.
        spentSkillPoints -= spentSp;
        PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);

        RefreshNodeInfo();
        RefreshSpPoints();
    }

    //-------------------------------------------------------
    public void OnClickReset2()
    {
        int spentSp = 0;
        for (int i = 0; i < nodes2.Length; i++)
        {
            spentSp += nodes2[i].CurrentLevel;
            nodes2[i].Reset();
        }
        spentSkillPoints -= spentSp;
        PlayerPrefs.SetInt("SpentSkillPoints", spentSkillPoints);

        RefreshNodeInfo();
        RefreshSpPoints();
    }

    //-------------------------------------------------------
    private void RefreshNodeInfo()
    {
        // The icon name is built from the node's modifier id.
        spr_NodeIcon.spriteName = "Icon_Upgrade_" + selectedNode.UpgradeModifierId;
        // Rows and columns follow the skillData layout, with SkillNum choosing the skill.
        lbl_NodeTitle.text = skillData[selectedNode.SkillNum - 1][selectedNode.upgradeId][0];

        btn_upgrade.SetActive(!selectedNode.locked);

        lbl_NodeCurLevel.text = selectedNode.CurrentLevel.ToString();
        if (selectedNode.CurrentLevel > 0)
        {
            // The format string at column 2 is filled with this level's value; level 2 reads
            // column 4.
            lbl_NodeCurDesc.text = string.Format(skillData[selectedNode.SkillNum - 1][selectedNode.upgradeId][2],
                                                skillData[selectedNode.SkillNum - 1][selectedNode.upgradeId][2 + selectedNode.CurrentLevel]);
        }
        else
        {
            lbl_NodeCurDesc.text = "Unranked";
        }

        // The next level is shown only below maxLevel; at the cap the labels read "Max" and
        // "None".
        if (selectedNode.CurrentLevel < selectedNode.maxLevel)
        {
            lbl_NodeNextLevel.text = (selectedNode.CurrentLevel + 1).ToString();         
            lbl_NodeNextDesc.text = string.Format(skillData[selectedNode.SkillNum - 1][selectedNode.upgradeId][2],
                                        skillData[selectedNode.SkillNum - 1][selectedNode.upgradeId][2 + selectedNode.CurrentLevel + 1]);
        }
        else
        {
            lbl_NodeNextLevel.text = "Max";
            lbl_NodeNextDesc.text = "None";
        }
    }

    //-------------------------------------------------------
    private void RefreshSkillInfo()
    {
        // The icon is named from the skill id that CharController gives for this skill number, and
        // the text comes from that skill's row 0.
        spr_SkillIcon.spriteName = "Icon_Skill" + CharController.SkillIdByNum(selectedSkillNum);
        lbl_SkillTitle.text = skillData[selectedSkillNum - 1][0][1];
        lbl_SkillDesc.text = skillData[selectedSkillNum - 1][0][2];
    }

    //-------------------------------------------------------
    public void OnUpgradeNodeEvent(SkillNode node, int eventCode)
    {
        // Event 1 selects the node that was clicked; event 2 makes every node in both rows refresh
        // its status.
        switch (eventCode)
        {
            case 1: OnClickNode(node); break;
            case 2:
                for (int i = 0; i < nodes1.Length; i++)
                {
                    nodes1[i].RefreshStatus();
                    nodes2[i].RefreshStatus();
                }
                break;
        }
    }

    //-------------------------------------------------------
    private void AchieveSkillUpgrade(int skillID)
    {
        string achievKey = string.Empty;
        // Only skill ids 1 and 2 have an achievement key; any other id sends an empty key.
        switch (skillID)
        {
            case 1: achievKey = AProperties.warriorCharge; break;
            case 2: achievKey = AProperties.warriorFrenzy; break;            
        }

        List<string> achievementData = new List<string>();
        achievementData.Add(AProperties.skillPoints);
        achievementData.Add(achievKey);

        // The skill points property and the skill's own key are both raised by 1.
        MenuController.achievements.UpdateAchievements(achievementData, 1);
    }

	//-------------------------------------------------------
	private void RefreshSpPoints()
	{
		// Reloading from PlayerPrefs brings the field back into line with the saved value after
		// each change.
		spentSkillPoints = PlayerPrefs.GetInt("SpentSkillPoints");
        // Shows the points left: 4 earned with 1 spent displays 3.
        lbl_spPoints.text = (skillPoints - spentSkillPoints).ToString();
	}
}

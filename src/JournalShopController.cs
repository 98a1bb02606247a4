/*
 * Drives a journal window with two tabs, achievements and enemies, each a table of major sections
 * that hold selectable minor sections. The first Init builds the achievement blocks, wires both
 * tab toggles and every section's callbacks, and loads the enemy rows from an XML asset. Later
 * Init calls only lay the table out again and return to the achievements tab. Picking a minor
 * section in either tab goes through one shared selection, and in the enemies tab it also fills
 * the enemy detail panel from the loaded rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JournalShopController : ShopController{
    public TextAsset xmlMonsters;
    public GameObject infoAchievements;
    public GameObject infoEnemies;
    public Transform selectionToggle;
    public UITable tableSectionsAchievements;
    public UITable tableSectionsEnemies;
    public UISpriteToggle toggleAchievements;
    public UISpriteToggle toggleEnemies;
    public GameObject achievementBlockPrefab;

    private SectionMajor[] sectionsAchievements;
    private SectionMajor[] sectionsEnemies;
    private SectionMinor selectedSectionMinor;

    public UISprite spr_Enemy;
    public UILabel lbl_EnemyTitle;
    public UILabel lbl_Description;
    public UILabel lbl_Hp;
    public UILabel lbl_Dmg;
    public UILabel lbl_Speed;

    private bool activated = false;
    private GameObject descriptionEnemy;
    private List<ArrayList> enemiesInfo;

    /// <summary>
    /// Blanks the enemy detail widgets so nothing shows until an enemy is picked.
    /// </summary>
    void Start(){
        spr_Enemy.spriteName = null;
        lbl_EnemyTitle.text = string.Empty;
        lbl_Description.text = string.Empty;
        lbl_Hp.text = string.Empty;
        lbl_Dmg.text = string.Empty;
        lbl_Speed.text = string.Empty;
    }

    public override void Init(ShopController.ShopEventDelegate callback){
        base.Init(callback);

        // One-time setup; without this guard each reopening would instantiate another full set of
        // achievement blocks and register the callbacks again.
        if(!activated){
            InitAchievementsTable();
            activated = true;
            toggleAchievements.Init(OnToggleEvent, true);
            toggleEnemies.Init(OnToggleEvent, false);

            sectionsAchievements = infoAchievements.GetComponentsInChildren<SectionMajor>();
            for(int i=0; i < sectionsAchievements.Length; i++){
                sectionsAchievements[i].Init(OnSectionMajorEventAchiev, OnSectionMinorEventAchiev);
            }

            sectionsEnemies = infoEnemies.GetComponentsInChildren<SectionMajor>();
            for(int i=0; i < sectionsEnemies.Length; i++){
                sectionsEnemies[i].Init(OnSectionMajorEventEnemy, OnSectionMinorEventEnemy);
            }
             

             XMLHandler xmlHandler = new XMLHandler(xmlMonsters);
             enemiesInfo = xmlHandler.GetAllUnitAttributesFromXml("monster");
             // The sprite's parent is the detail panel that RefreshInfoEnemy turns on.
             descriptionEnemy = spr_Enemy.transform.parent.gameObject;
        }

        tableSectionsAchievements.Reposition();

        // Passing false makes the handler treat the achievements toggle as unchecked, so every
        // opening lands on the achievements tab.
        OnToggleEvent(toggleAchievements, false);
    }

    /// <summary>
    /// Enemy ids start at 1 while rows start at 0, so id 3 reads enemiesInfo[2]; columns 1, 2, 4, 5
    /// and 6 feed the title, description, HP, damage and speed labels.
    /// </summary>
    void RefreshInfoEnemy(int enemyId){
        spr_Enemy.spriteName = "PreviewEnemy_" + enemyId;
        lbl_EnemyTitle.text = (string)enemiesInfo[enemyId-1][1];
        lbl_Description.text = (string)enemiesInfo[enemyId-1][2];
        lbl_Hp.text = "HP: " + (string)enemiesInfo[enemyId-1][4];
        lbl_Dmg.text = "Damage: " + (string)enemiesInfo[enemyId-1][5];
        lbl_Speed.text = "Speed: " + (string)enemiesInfo[enemyId-1][6];
        descriptionEnemy.SetActive(true);
    }

    public void OnSectionMajorEventAchiev(SectionMajor section, int eventCode){
        switch(eventCode){
            // Event code 1 makes the table lay its sections out again; other codes are ignored.
            case 1: tableSectionsAchievements.Reposition();
            break;
        }
    }

    public void OnSectionMajorEventEnemy(SectionMajor section, int eventCode){
        switch(eventCode){
            case 1: tableSectionsEnemies.Reposition();
            break;
        }
    }

    public void OnSectionMinorEventAchiev(SectionMinor section, int eventCode){
        switch(eventCode){
            case 1:
            // selectedSectionMinor is shared by both tabs, so a pick here also deselects an item
            // picked earlier in the enemies tab.
            if(selectedSectionMinor){
                selectedSectionMinor.Select(false);
            }
            selectedSectionMinor = section;
            selectedSectionMinor.Select(true);

            Debug.Log("Click");
            break;
        }
    }

    public void OnSectionMinorEventEnemy(SectionMinor section, int eventCode){
        switch(eventCode){
            case 1:
            if(selectedSectionMinor){
                selectedSectionMinor.Select(false);
            }
            selectedSectionMinor = section;
            selectedSectionMinor.Select(true);

            // The section's first item id is the enemy id that picks both the sprite and the data
            // row.
            RefreshInfoEnemy(selectedSectionMinor.itemsId[0]);
            break;
        }
    }

    public void OnToggleEvent(UISpriteToggle toggle, bool isChecked){
        // The highlight moves to the pressed toggle even when no tab switch follows.
        selectionToggle.position = toggle.transform.position;

        if(toggle == toggleAchievements){
            // Tabs switch only when isChecked is false, and both toggles are then set so that
            // exactly one stays checked.
            if(!isChecked){
                infoEnemies.SetActive(false);
                infoAchievements.SetActive(true);

                toggleAchievements.ToggleTo(true);
                toggleEnemies.ToggleTo(false);
            }
        }
        else if(toggle == toggleEnemies){
            if(!isChecked){
                infoEnemies.SetActive(true);
                infoAchievements.SetActive(false);

                toggleAchievements.ToggleTo(false);
                toggleEnemies.ToggleTo(true);
            }
        }
    }

    private void InitAchievementsTable(){
        List<Achievement> achievements = MenuController.achievements.Achievements;
        foreach(Achievement achiev in achievements){
            GameObject achievBlock = Instantiate(achievementBlockPrefab) as GameObject;
            // Setting the parent keeps world scale, so the local scale is reset to one to undo the
            // table's scaling.
            achievBlock.transform.parent = tableSectionsAchievements.transform;
            achievBlock.transform.localScale = Vector3.one;

            AchievementObject achievObj = achievBlock.GetComponent<AchievementObject>();
            achievObj.lbl_Title.text = achiev.Title;
            achievObj.lbl_Desc.text = achiev.Description;
            achievObj.lbl_Reward.text = "x10";

            // Only achievements that pass CheckUnlock have their lock icon turned off.
            if(achiev.CheckUnlock()){
                achievObj.lockedIcon.SetActive(false);
            }
        }

        // Lays the blocks out once all of them are parented.
        tableSectionsAchievements.Reposition();
    }
}

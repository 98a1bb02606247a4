/*
 * Runs the trap shop: Awake loads every trap's XML rows, and the first Init creates one TrapItem
 * per trap, places saved picks into the drop containers and hooks up the upgrade nodes. Clicking a
 * trap selects it and refreshes the info, upgrade and bar panels. Stars are bought with
 * ProgressionController.totalStars minus the "SpentStarPoints" value, and traps are bought with
 * gems under "GemPoints". Level and status changes are saved to PlayerPrefs and applied again
 * through TrapItem.SetupInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapShopController : ShopController 
{
    public delegate bool OnTrapClickedDelegate(UpgradeTrapItem item);

	public TextAsset xml;
	public GameObject trapItemPrefab;
	public UIGrid trapGrid;

	public Transform markerSelectedTrap;
    public Transform markerSelectedUpgrade;

    public GameObject fxBuyTrap;
    public GameObject fxCurrency;
	
	public List<DropContainer> dropContainers;
    /// <summary>
    /// Gets one slot per drop container in Awake.
    /// </summary>
    public int[] trapsChosen;
    
	public UISprite spr_trapPreview;
    public UILabel lbl_priceTrap;
	public UILabel txt_stars;
	public UILabel txt_trapDescription;
    public UILabel txt_trapName;
	
	public UILabel txt_damage;
    public UILabel txt_cost;
    public UILabel txt_cooldown;
    public UILabel txt_duration;
	
	public UILabel txt_upgradeDescription;
    public UILabel txt_upgradeName;
	public UILabel txt_nextUpgradeName;

    public GameObject btn_Upgrade;
    public GameObject btn_Reset;

    public AnimatedFillAmount barContent;
    public UpgradeNode[] upgradeNodes;

    /// <summary>
    /// Indexed by the trap's current level: upgradePrices[0] buys level 1, and so on.
    /// </summary>
    public int[] upgradePrices;

    private GameObject btn_buyTrap;

    private int spentStars;

    private bool activated;

    [HideInInspector]
    public TrapItem selectedTrap;
    private List<TrapItem> traps;
    private List<List<List<string>>> trapsInfo;
    protected OnTrapClickedDelegate onTrapClicked;

    //-------------------------------------------------------
    void Awake()
    {
        XMLHandler handler = new XMLHandler(xml);
        trapsInfo = handler.GetAllTypeUpgradesFromXML("trap");

        traps = new List<TrapItem>();
        trapsChosen = new int[dropContainers.Count];
    }

    //-------------------------------------------------------
    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);

        // Trap objects and node callbacks are created only once; later Init calls only refresh
        // stars and selection.
        if (!activated)
        {
            activated = true;
            SetupTraps();
            SetupSelectedTraps();
            
            for (int i = 0; i < upgradeNodes.Length; i++)
            {
                upgradeNodes[i].Init(new UpgradeNode.NodeEventDelegate(OnUpgradeNodeEvent));
            }

            // The buy button is taken to be the parent of the price label.
            btn_buyTrap = lbl_priceTrap.transform.parent.gameObject;
        }

        RefreshStars();
        // Init expects at least one trap, and it selects the first one created.
        selectedTrap = traps[0];

        if (PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedShop(shopId)) == 0)
        {
            tutorialGuide.StartTips();
            PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedShop(shopId), 1);
        }

        OnTrapClicked(selectedTrap);
    }

    //-------------------------------------------------------
    private void SetupTraps()
    {
		for (int i=0; i<trapsInfo.Count; i++)
        {
            GameObject trapObj = Instantiate(trapItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            trapObj.transform.parent = trapGrid.transform;
            trapObj.transform.localScale = Vector3.one;
            trapObj.transform.localPosition = Vector3.zero;

            TrapItem trap = trapObj.GetComponent<TrapItem>();
            trap.Init(new TrapItem.TrapEventDelegate(OnTrapItemEvent), trapsInfo[i]);
            traps.Add(trap);
        }

        // Sorting by name places traps by the status prefix TrapItem gives them.
        trapGrid.sorting = UIGrid.Sorting.Alphabetic;
        trapGrid.Reposition();
    }
	
	//-------------------------------------------------------
	private void SetupSelectedTraps()
	{
		for (int i=0; i<dropContainers.Count; i++)
		{
			dropContainers[i].trapShop = this;
            
            // Slot i holds a saved trap id; every trap with that id is put into the container.
            int trapId = PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot(i.ToString()));
            foreach (TrapItem trap in traps)
            {
                if (trap.id == trapId)
                {
                    dropContainers[i].InsertTrap(trap);
                }
            }
		}
	}

    //-------------------------------------------------------
    public void OnClickGemShop()
    {
        OnShopEvent(shopId, (int)ShopEvents.GEM);
    }

    //-------------------------------------------------------
    public void OnClickBuyUpgrade()
    {
        // Level 5 is the cap.
        if (selectedTrap.currentLevel >= 5) return;

        // Stars available are totalStars minus spentStars: with 20 total, 12 spent and a price of
        // 10, only 8 are left and the purchase stops.
        if (ProgressionController.totalStars - spentStars < upgradePrices[selectedTrap.currentLevel]) return;

        spentStars += upgradePrices[selectedTrap.currentLevel];
        PlayerPrefs.SetInt("SpentStarPoints", spentStars);
        // Refreshing currencies also sends shop event code 1.
        RefreshCurrencies();

        txt_stars.text = (ProgressionController.totalStars - spentStars).ToString();
        Instantiate(fxCurrency, txt_stars.transform.position, Quaternion.identity);

        selectedTrap.currentLevel++;
        PlayerPrefs.SetInt(PrefsKeys.TrapLevel(selectedTrap.id.ToString()), selectedTrap.currentLevel);
        // SetupInfo rebuilds the stats from the base values using the new level.
        selectedTrap.SetupInfo();

        // Achievement
        if (selectedTrap.currentLevel >= 5)
        {
            AchieveTrapUpgrade(selectedTrap);
        }

        RefreshUpgrades(selectedTrap.currentLevel);
        RefreshBarUpgrade(selectedTrap.currentLevel, true);
        RefreshTrapInfo();
    }

    //-------------------------------------------------------
    public void OnClickReset()
    {
        // Refunds the price of each level reached: at level 3, upgradePrices[0] + [1] + [2] come
        // back.
        int refundStars = 0;
        for (int i = 0; i < selectedTrap.currentLevel; i++)
        {
            refundStars += upgradePrices[i];
        }
        spentStars -= refundStars;
        PlayerPrefs.SetInt("SpentStarPoints", spentStars);

        // The level is reset on the object and in PlayerPrefs before SetupInfo runs, so stats go
        // back to their base values.
        selectedTrap.currentLevel = 0;
        PlayerPrefs.SetInt(PrefsKeys.TrapLevel(selectedTrap.id.ToString()), 0);

        RefreshStars();
        selectedTrap.SetupInfo();
        RefreshTrapInfo();
        RefreshUpgrades(selectedTrap.currentLevel);
        RefreshBarUpgrade(selectedTrap.currentLevel);

    }

    //-------------------------------------------------------
    public void OnClickUpgradeNode(UpgradeNode node)
    {        
        RefreshUpgrades(node.id);
    }

    //-------------------------------------------------------
    public void OnClickBuyTrap()
    {
        int gemPoints = PlayerPrefs.GetInt("GemPoints");
        // Stops when gems are short of the trap's gem cost.
        if (gemPoints < selectedTrap.gemCost) return;

        gemPoints -= selectedTrap.gemCost;
        PlayerPrefs.SetInt("GemPoints", gemPoints);
        RefreshCurrencies();

        Instantiate(fxCurrency, lbl_gems.transform.position, Quaternion.identity);
        Instantiate(fxBuyTrap, selectedTrap.transform.position, Quaternion.identity);

        // Status 2 marks the trap as owned; SetupInfo then shows the owned icon and turns on
        // dragging.
        PlayerPrefs.SetInt(PrefsKeys.TrapStatus(selectedTrap.id.ToString()), 2);
        selectedTrap.SetupInfo();
        OnTrapClicked(selectedTrap);
    }

    //-------------------------------------------------------
    public void OnTrapItemEvent(TrapItem trap, int eventCode)
    {
        // Only event 1, a press on a trap, is handled.
        switch (eventCode)
        {
            case 1: OnTrapClicked(trap); break;
        }
    }

    //-------------------------------------------------------
    public void OnUpgradeNodeEvent(UpgradeNode node, int eventCode)
    {
        switch (eventCode)
        {
            case 1: OnClickUpgradeNode(node); break;
        }
    }

    //-------------------------------------------------------
    public void OnTrapClicked(TrapItem item)
    {
        selectedTrap = item;

        // The marker is moved 0.1 seconds later through Invoke by method name, so renaming
        // RepositionSelectedMarker stops it from moving.
        Invoke("RepositionSelectedMarker", 0.1f);
        RefreshTrapInfo();

        RefreshUpgrades(selectedTrap.currentLevel);
        RefreshBarUpgrade(selectedTrap.currentLevel);
    }

    //-------------------------------------------------------
    public void RepositionSelectedMarker()
    {
        markerSelectedTrap.localPosition = selectedTrap.transform.localPosition;
    }

    //-------------------------------------------------------
    public new void OnClickQuit()
    {
        base.OnClickQuit();
    }
	
	//-------------------------------------------------------
	private void RefreshStars()
	{
		spentStars = PlayerPrefs.GetInt("SpentStarPoints");
        // Shows the stars left after the saved spending.
        txt_stars.text = (ProgressionController.totalStars - spentStars).ToString();
	}
	
	//-------------------------------------------------------
	private void RefreshTrapInfo()
	{
        spr_trapPreview.spriteName = PrefsKeys.Spr_TrapPreview(selectedTrap.id.ToString());
		txt_trapName.text = selectedTrap.nameTrap;
        txt_trapDescription.text = selectedTrap.descriptionTrap;	

        txt_damage.text = FormatTrapInfo(selectedTrap.TxtDamage);
        txt_cost.text = FormatTrapInfo(selectedTrap.TxtCost);
        txt_cooldown.text = FormatTrapInfo(selectedTrap.TxtCooldown, true);
        txt_duration.text = FormatTrapInfo(selectedTrap.TxtDuration);

        // Status 1 shows the buy button with its gem price, status 2 shows upgrade and reset, and
        // a locked trap leaves the buttons as they were.
        if (selectedTrap.trapStatus == 1)
        {
            lbl_priceTrap.text = selectedTrap.TxtGemCost;
            btn_buyTrap.SetActive(true);
            btn_Upgrade.SetActive(false);
            btn_Reset.SetActive(false);
        }
        else if (selectedTrap.trapStatus == 2)
        {
            btn_buyTrap.SetActive(false);
            btn_Upgrade.SetActive(true);
            btn_Reset.SetActive(true);
        }
	}

    //-------------------------------------------------------
    string FormatTrapInfo(string info, bool inSeconds = false)
    {
        // A value of "0" shows as "-"; cooldown gets an "s" suffix.
        if (info == "0") return "-";

        if (inSeconds) return info + "s";
        return info;
    }
    

    //-------------------------------------------------------
	private void RefreshUpgrades(int upgradeId)
	{
        // Picks the upgrade to show: level 0 shows upgrade 1. With 5 nodes, level 2 shows upgrade
        // 2 with upgrade 3 as the next, and level 5 or more shows upgrade 5 with no next name.
        if (upgradeId == 0) upgradeId = 1;
        
		if (upgradeId >= upgradeNodes.Length) 
		{
            upgradeId = upgradeNodes.Length;
            txt_nextUpgradeName.text = string.Empty;
		}
		else 
		{
            txt_nextUpgradeName.text = "NEXT: " + selectedTrap.TxtUpgradeName(upgradeId + 1);
		}
		
        // Node upgradeId - 1 matches row upgradeId in the trap's data.
        markerSelectedUpgrade.position = upgradeNodes[upgradeId - 1].transform.position;
        txt_upgradeName.text = selectedTrap.TxtUpgradeName(upgradeId);
		txt_upgradeDescription.text = selectedTrap.TxtUpgradeDescription(upgradeId);

		
	}

    //-------------------------------------------------------
    public void RefreshBarUpgrade(int upgradeId, bool doAnimate = false)
    {
        // The bar fill comes from the level number through AnimatedFillAmount; only a purchase
        // asks for animation.
        barContent.SetFill(upgradeId, doAnimate);
    }
    
    //-------------------------------------------------------
    private void AchieveTrapUpgrade(TrapItem trap)
    {
        string achievKey = string.Empty;
        // Trap ids 1 to 12 each have an achievement key; any other id sends an empty key.
        switch (trap.id)
        {
            case 1: achievKey = AProperties.dartWall; break;
            case 2: achievKey = AProperties.bigBertha; break;
            case 3: achievKey = AProperties.buzzsaw; break;
            case 4: achievKey = AProperties.tornado; break;
            case 5: achievKey = AProperties.goblinGrinder; break;
            case 6: achievKey = AProperties.lightPortal; break;
            case 7: achievKey = AProperties.spikedFloor; break;
            case 8: achievKey = AProperties.bearTrap; break;
            case 9: achievKey = AProperties.springFloor; break;
            case 10: achievKey = AProperties.gummyFloor; break;
            case 11: achievKey = AProperties.decoyDummy; break;
            case 12: achievKey = AProperties.returnVortex; break;
        }
        
        List<string> achievementData = new List<string>();
        achievementData.Add(AProperties.trapUpgrade);
        achievementData.Add(achievKey);

        MenuController.achievements.UpdateAchievements(achievementData, 1);    
    }
}

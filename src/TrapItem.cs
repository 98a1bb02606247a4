/*
 * Holds one trap in the shop grid, built from its parsed XML rows. Init stores the rows and
 * callback and loads the saved level, and SetupInfo fills in the base stats, applies each unlocked
 * upgrade and sets the icon, dragging and name from the saved status. Pressing a trap reports
 * event 1, and releasing an owned trap over a drop container puts it there.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapItem : MonoBehaviour 
{
	public int id;
    public string nameTrap;
    public string descriptionTrap;
    public int damage;
    public int cost;
    public float cooldown;
    public int duration;
    public int gemCost;
    public int currentLevel;
    public int trapStatus;

	/// <summary>
	/// Row 0 holds the base stats: id, name, description, cost at column 5, cooldown at 7, duration
	/// at 8, damage at 9 and gem cost at 12. Row n holds upgrade n, with its name at column 1, its
	/// modifier type at 2, its description at 3 and its new value at 4.
	/// </summary>
	private List<List<string>> trapInfo;
	
	private UISprite spr_TrapIcon;
	
	public delegate void TrapEventDelegate(TrapItem item, int eventCode);
	protected TrapEventDelegate onTrapEvent;
	
	private UIDragDropItem dragDrop;

    private static Dictionary<string, int> trapStatusPriority;
    
	//-------------------------------------------------------
	public void Init(TrapEventDelegate callback, List< List<string> > _trapInfo) 
    {
        trapInfo = _trapInfo;
        spr_TrapIcon = GetComponent<UISprite>();
        dragDrop = GetComponent<UIDragDropItem>();

		// The first callback is kept; later Init calls do not replace it.
		if (onTrapEvent == null) onTrapEvent = callback;
        // The level is loaded before SetupInfo, which uses it to apply upgrades.
        currentLevel = PlayerPrefs.GetInt(PrefsKeys.TrapLevel(trapInfo[0][0]));
        SetupInfo();
	}
	
    //-------------------------------------------------------
    void Update () 
    {
	}

	//-------------------------------------------------------
	public void SetupInfo()
	{
        // Base stats are read from row 0 each time, so calling SetupInfo again after a level
        // change recomputes everything from scratch.
        id = System.Convert.ToInt32(trapInfo[0][0]);
        nameTrap = trapInfo[0][1];
        descriptionTrap = trapInfo[0][2];
        cost = System.Convert.ToInt32(trapInfo[0][5]);
        // Invariant culture makes a value such as "1.5" parse the same whatever the device locale.
        cooldown = (float)System.Convert.ToDouble(trapInfo[0][7], System.Globalization.CultureInfo.InvariantCulture);
        duration = System.Convert.ToInt32(trapInfo[0][8]);
        damage = System.Convert.ToInt32(trapInfo[0][9]);
        gemCost = System.Convert.ToInt32(trapInfo[0][12]);

        UpdateUpgrade(trapInfo, currentLevel);

        // Status 0 is locked and cannot be clicked, 1 can be clicked but not dragged, and 2 can be
        // clicked and dragged; any other value leaves the icon and components as they were and
        // gets the "A" prefix.
        trapStatus = PlayerPrefs.GetInt(PrefsKeys.TrapStatus(id.ToString()));
        string prefix = "A";
        switch (trapStatus)
        {
            case 0:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Locked";
                dragDrop.enabled = false;
                GetComponent<Collider>().enabled = false;
                prefix = "C";
                break;
            case 1:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Inactive";
                dragDrop.enabled = false;
                GetComponent<Collider>().enabled = true;
                prefix = "B";
                break;
            case 2:
                spr_TrapIcon.spriteName = "Icon_Trap" + id.ToString() + "_Up";
                dragDrop.enabled = true;
                GetComponent<Collider>().enabled = true;
                prefix = "A";
                break;
        }
        // The letter prefix sets the order when the grid sorts by name: status 2 traps come first,
        // then 1, then 0.
        name = prefix + " - TrapItem";
	}

    //-------------------------------------------------------
    public void UpdateUpgrade(List<List<string>> upgradesList, int upgradeLevel)
    {
        // Level 0 keeps the base stats.
        if (upgradeLevel == 0) return;

        // Rows 1 to the current level are applied in order, and each one replaces the stat rather
        // than adding to it: at level 3 a damage value in row 3 overrides one from row 1.
        for (int i = 1; i < upgradeLevel + 1; i++)
        {
            switch (upgradesList[i][2])
            {
                case "costModifier":
                    int _cost = System.Convert.ToInt32(upgradesList[i][4]);
                    cost = _cost;
                    break;

                case "damageModifier":
                    int _damage = System.Convert.ToInt32(upgradesList[i][4]);
                    damage = _damage;
                    break;

                case "durationModifier":
                    int _duration = System.Convert.ToInt32(upgradesList[i][4]);
                    duration = _duration;
                    break;

                case "cooldownModifier":
                    float _cooldown = (float)System.Convert.ToDouble(upgradesList[i][4], System.Globalization.CultureInfo.InvariantCulture);
                    cooldown = _cooldown;
                    break;
            }
        }
    }

    //-------------------------------------------------------
	void OnPress(bool isPressed)
	{
		// A press reports event 1 whatever the status.
		if (isPressed) 
        {
            if (onTrapEvent != null) onTrapEvent(this, 1);
		}
        else
        {
            // Only an owned trap (status 2) can be dropped, and only when the release landed on a
            // collider.
            if (trapStatus != 2 || UICamera.lastHit.collider == null) return;

			DropContainer c = UICamera.lastHit.collider.GetComponent<DropContainer>();
			if (c != null) 
			{
                c.InsertTrap(this);
			}
			else 
			{
				// The container is looked for on the collider hit first and then on its parent, so
				// a hit on a child of the container also counts.
				c = UICamera.lastHit.collider.transform.parent.GetComponent<DropContainer>();
				if (c != null) 
				{
                    c.InsertTrap(this);	
				}
			}
		}
	}

    //-------------------------------------------------------
    public string TxtDamage
    {
        // Damage of zero or less shows as "-".
        get { return (damage > 0) ? damage.ToString() : "-"; }
    }

    //-------------------------------------------------------
    public string TxtCost
    {
        get { return cost.ToString(); }
    }

    //-------------------------------------------------------
    public string TxtCooldown
    {
        get { return cooldown.ToString(); }
    }

    //-------------------------------------------------------
    public string TxtDuration
    {
        get { return duration.ToString(); }
    }

    //-------------------------------------------------------
    public string TxtUpgradeName(int upgradeId)
    {
        // upgradeId is a row number, so 1 is the first upgrade; row 0 would return the base
        // description column instead.
        return trapInfo[upgradeId][1];
    }

    //-------------------------------------------------------
    public string TxtUpgradeDescription(int upgradeId)
    {
        return trapInfo[upgradeId][3];
    }

    //-------------------------------------------------------
    public string TxtGemCost
    {
        get { return gemCost.ToString(); }
    }
}

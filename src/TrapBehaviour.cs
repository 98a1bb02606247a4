using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Base trap: keeps the enemies in its trigger area, the stats loaded from XML with upgrades, the
/// cooldown, and the achievement counters.
/// </summary>
public class TrapBehaviour : MonoBehaviour
{
	public string trapId;
	
	public GridNode.NodeType type;
	
	protected int size = 1;
	
	protected string effectType = string.Empty;
	
	protected int damage;
	
	protected int duration;
	
	protected int cost;
	
	protected float range;
	
	protected float triggerRange;
	
	protected float cooldown;
	
	protected float effectValue;
	
	public bool allowRotation;
	
	public bool faceCameraDeployment;

	[HideInInspector]
	public string trapType;

	protected float currentCooldown;
	
	protected bool used = false;

	// grid node associated with the trap
	[HideInInspector]
	public GridNode activatedNode;
	
	protected List<Enemy> enemyList = new List<Enemy>();
	
	// animation
	[HideInInspector]
	protected Animation animationControl;

	protected Transform myTransform;

	/// <summary>
	/// Floats in the XML use '.' decimals whatever the device locale.
	/// </summary>
	private CultureInfo info = CultureInfo.InvariantCulture;

	public void Awake()
	{
		myTransform = transform;
		if(animationControl == null)
			animationControl = GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// Traps without a "TriggerArea" child get no enter or exit events and never fire.
	/// </summary>
	public void Start()
	{
		// setup the trigger using a external script
		Transform area = myTransform.FindChild("TriggerArea");
		
		if(area == null)
			return;

		TriggerArea triggerArea = area.GetComponentInChildren<TriggerArea>();
		if(triggerArea != null)
			triggerArea.Init(OnTriggerEvent, "Enemy");
	}
	
	public void Init(TextAsset xml) 
	{
		XMLHandler xmlHandler = new XMLHandler(xml);
		// Row 0 holds the base stats. Rows 1..n hold one upgrade each.
		List<List<string>> upgradesList = xmlHandler.GetTypeUpgradesFromXML(trapId, "trap"); // get all upgrades for a specific trap

		// Columns: 0 id, 3 node type, 4 size, 5 cost, 6 trigger range, 7 cooldown, 8 duration, 9
		// damage, 10 effect value.
		List<string> nodeData = upgradesList[0];
			
		trapId = nodeData[0];
		type = (GridNode.NodeType)int.Parse(nodeData[3]);
		size = int.Parse(nodeData[4]);
		cost = int.Parse(nodeData[5]);
		triggerRange = float.Parse(nodeData[6], info);
		cooldown = float.Parse(nodeData[7], info);
		duration = int.Parse(nodeData[8]);
		damage = int.Parse(nodeData[9]);
		effectValue = float.Parse(nodeData[10], info);

		int upgradeLevel= PlayerPrefs.GetInt(PrefsKeys.TrapLevel(trapId));
		// Upgrades are applied before the collider is sized, so an upgraded trigger range takes
		// effect.
		UpdateUpgrade(upgradesList, upgradeLevel);
		
		// setup the trigger using the trap radius
        if (triggerRange > 0)
        {
			BoxCollider collider = transform.FindChild("TriggerArea").GetComponent<BoxCollider>();
	        // Widens the box along local x only and shifts its center half-way, so it starts at
	        // the trap. For example, range 4 gives size 4 and center 2, covering 0 to 4.
	        collider.size = new Vector3(triggerRange, collider.size.y, collider.size.z);
	        collider.center = new Vector3(triggerRange / 2, collider.center.y, collider.center.z);
		}

		// Subclasses finish their own setup here, after all stats are final.
		OnSetupXml();
	}

	/// <summary>
	/// Applies upgrade rows 1..upgradeLevel in order, so a later row of the same kind overrides an
	/// earlier one. The list needs at least upgradeLevel+1 rows.
	/// </summary>
	public void UpdateUpgrade(List<List<string>> upgradesList, int upgradeLevel)
	{
		if(upgradeLevel == 0)
			return;
		
		for(int j = 1; j < (upgradeLevel+1); j++) // read a range of upgrades from xml that matches the player lvl
		{
			// Column 1 is the modifier kind and column 3 its new absolute value. Unknown kinds are
			// ignored.
			switch(upgradesList[j][1])
			{
				case "costModifier":
					int tmpcost = int.Parse(upgradesList[j][3]);
					cost = tmpcost;
					break;
				case "triggerModifier":
					int tmptrigger = int.Parse(upgradesList[j][3]);
					triggerRange = tmptrigger;
					break;
				case "damageModifier":
					int tmpdamage = int.Parse(upgradesList[j][3]);
					damage = tmpdamage;
					break;
				case "durationModifier":
					int tmpduration = int.Parse(upgradesList[j][3]);
					duration = tmpduration;
					break;
				case "cooldownModifier":
					float tmpCooldown = float.Parse(upgradesList[j][3], info);
					cooldown = tmpCooldown;
					break;
				case "bountyModifier": // set item drop rate
					float tmpdroprate = float.Parse(upgradesList[j][3], info);
					effectValue = tmpdroprate;
					break;
				case "effectModifier":
					float tmpeffect = float.Parse(upgradesList[j][3], info);
					effectValue = tmpeffect;
					break;
			}
			
		}
	}
	
	/// <summary>
	/// Counts the cooldown down each frame and clamps it at 0.
	/// </summary>
	public void Update()
	{
		// calculate trap cooldown
		if(currentCooldown > 0)
		{
			currentCooldown -= Time.deltaTime;
			if(currentCooldown < 0)
				currentCooldown = 0;
		}
	}

	/// <summary>
	/// Check all needed variables compared to enemy input
	/// </summary>
	protected bool CheckTrigger()
	{
		// Fires only when the cooldown is over and the first enemy in the list is alive and not
		// immune.
		if (currentCooldown > 0)
		   return false;
					
		if(enemyList.Count > 0)
		{
			Enemy target = enemyList[0];
			if(target == null)
			{
				// A destroyed first entry clears the whole list, so this frame does not fire.
				enemyList.Clear();
				return false;
			}

			if(target.dead)
			{
				return false;
			}
			
			if(target.IsImmuneToTrap(trapId))
				return false;

			// Marks that this trap has fired at least once.
			used = true;
			return true;
		}
		
		return false;
	}

	// when the xml is setup, an aditional setup can be performed
	protected virtual void OnSetupXml()
	{
	}

	/// <summary>
	/// eventCode true means entered, false means exited. Dead enemies are ignored either way.
	/// </summary>
	public void OnTriggerEvent(Collider other, bool eventCode)
	{
		bool TRIGGER_ENTER = true;
		
		// get enemy component
		Enemy enemyComponent = other.GetComponent<Enemy>();
		
		if(enemyComponent == null)
			return;
		if(enemyComponent.dead)
			return;
		
		// if the trigger collider was exited
		if(!eventCode)
		{
			// remove the enemy from the list of enemies in range
			enemyList.Remove(enemyComponent);

			// remove enemy to the enemy behaviour list
			enemyComponent.RemoveTrapOnRange(this);

			OnEnemyLeave(enemyComponent);
		}
		
		// if the trigger collider was entered
		else if (eventCode == TRIGGER_ENTER)
		{
			// add the enemy to the list of enemies in range
			enemyList.Add(enemyComponent);

			// add enemy to the enemy behaviour list
			enemyComponent.AddTrapOnRange(this);
			
			OnEnemyEnter(enemyComponent);
		}
	}
	
	public virtual void OnEnemyEnter(Enemy other)
	{
	}
	
	public virtual void OnEnemyLeave(Enemy other)
	{
	}
	
	public void RemoveTrap()
	{
		// The node is freed before the trap object is destroyed.
		activatedNode.RemoveTrapFromNode(false);
		Destroy(gameObject);
	}
	
	public void RemoveEnemyFromTargets(Enemy enemy)
	{
		enemyList.Remove(enemy);
	}

	public bool Used
	{
		get
		{
			return used;
		}
	}

	public int Size
	{
		get
		{
			return size;
		}
	}

	public int Cost
	{
		get
		{
			return cost;
		}
	}

	// achievement method
	protected void AchieveTrapKill(string sourceTrap, int amount = 1, string enemyType = "")
	{
		List<string> idList = new List<string>();

		// add trap achievement
		idList.Add(AProperties.trapKills);

		// now we know the number of trap actions
		// populate the list with source trap and enemy type
		idList.Add(sourceTrap);
		if(enemyType != string.Empty)
			idList.Add(enemyType);
		
		GameController.achievements.UpdateAchievements(idList, amount);
	}

	protected void AchieveTrapAction(string sourceTrap, int amount = 1)
	{
		List<string> idList = new List<string>();

		// add trap achievement
		idList.Add(AProperties.trapAction);

		// now we know the number of trap actions
		// populate the list with enemy id
		idList.Add(sourceTrap);

		GameController.achievements.UpdateAchievements(idList, amount);
	}

	protected void AchieveTrapUsage(string sourceTrap)
	{
		List<string> idList = new List<string>();
		
		// add trap achievement
		idList.Add(AProperties.trapUsage);
		
		// now we know the number of trap actions
		// populate the list with enemy id
		idList.Add(sourceTrap);
		
		GameController.achievements.UpdateAchievements(idList, 1);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a skill's stats, loaded from XML and then overwritten by the purchased upgrade tiers.
/// </summary>
public class Skill {

	//	Atributos
	protected string id;
	protected string unique = string.Empty;
	protected string name;
	protected string description;
	protected string type;
	protected string powerType;

	
	//	Base Values (sin upgrades)
	protected int damage;
	protected int cooldown;
	protected float duration;

	protected int hPheal;
	protected int mPcost;
	protected int mPcostPerTime;
		
	protected int range;
	protected int aoe;


	//	Valores puntuales para cada tipo de habilidad
	protected int	effectValue;		//	Knockdown
	protected float	effectPercent;

	//	Metodos
	
	//	Getters
	public string GetId() { return id; }
	
	//	Skill attributes
	public string GetName() { return name; }
	public string GetDescription() { return description; }
	public string GetType() { return type; }
	public string GetPowerType() { return powerType; }
	public int GetDamage() { return damage; }
	public int GetCooldown() { return cooldown; }
	public float GetDuration() { return duration; }
	public int GetHPheal() { return hPheal; }
	public int GetMPcost() { return mPcost; }
	public int GetMPcostPerTime() { return mPcostPerTime; }
	public int GetRange() { return range; }
	public int GetAoe() { return aoe; }
	public string GetUniqueEffect() { return unique; }
	public int GetEffectValue() { return effectValue; }
	public float GetEffectPercentValue() { return effectPercent; }


	//	Inicializar habilidad
	public void Init(string id, TextAsset xml, int up1, int up2, int up3, int up4, int up5) {

		// Init relies on the row layout from GetTypeUpgradesFromXML: row 0 is the header, and the
		// rows after it are branches.
		XMLHandler xmlHandler = new XMLHandler(xml);

		//	Obtengo los valores del xml
		List<List<string>> attList = xmlHandler.GetTypeUpgradesFromXML(id, "skill");
		// The header is id, name, then the set values in document order, so the skill needs at
		// least 13 set entries to fill indices 0 to 14. An unknown id gives an empty list and this
		// index throws.
		List<string> info = attList[0];
		
		this.id = info[0];
		name = info[1];
		description = info[2];
		type = info[3];
		powerType = info [4];
		damage = System.Convert.ToInt32(info[5]);
		effectValue = System.Convert.ToInt32(info[6]);
		effectPercent = (float) System.Convert.ToDouble(info[7], System.Globalization.CultureInfo.InvariantCulture);
		cooldown = System.Convert.ToInt32(info[8]);
		duration = (float) System.Convert.ToDouble(info[9], System.Globalization.CultureInfo.InvariantCulture);
		hPheal = System.Convert.ToInt32(info[10]);
		mPcost = System.Convert.ToInt32(info[11]);
		mPcostPerTime = System.Convert.ToInt32(info[12]);
		range =  System.Convert.ToInt32(info[13]);
		aoe = System.Convert.ToInt32(info[14]);

		//	Actualizo por si hubieron upgrades a la habilidad
		UpdateUpgrade(attList, up1, up2, up3, up4, up5);

	}



	//	Update de mejoras de habilidad
	public void UpdateUpgrade(List<List<string>> upgradesList, int upgradeTree1, int upgradeTree2, int upgradeTree3, int upgradeTree4, int upgradeTree5) {

		//	Acomodo la lista de ramas mejoradas
		List<int> branchTiers = new List<int>();
		branchTiers.Add(upgradeTree1);
		branchTiers.Add(upgradeTree2);
		branchTiers.Add(upgradeTree3);
		branchTiers.Add(upgradeTree4);
		branchTiers.Add(upgradeTree5);

		
		// The loop starts at 1 because row 0 is the header. Branch i reads the tier at branchTiers[i-1].
		for(int i=1; i<upgradesList.Count; i++) {							//	Recorro la lista de mejoras

			if(branchTiers[i-1] > 0) {												//	Pregunto si la rama esta mejorada
			
				// Branch rows are name, effect, description, then level values, so [1] is the
				// effect name.
				switch(upgradesList[i][1]) {								//	Path al xml de la mejora

				//	Tree 1 - Rango
				case "mpCostModifier":
					// Tier n reads index 2+n. Tier 1 reads [3], the first level value, and tier 2
					// reads [4].
					int mpCost = System.Convert.ToInt32( upgradesList[i][2+branchTiers[i-1]] );		//	Tomo el valor de la mejora
					this.mPcost = mpCost;													//	Actualizo el atributo
					break;

				case "rangeModifier":
					int value = System.Convert.ToInt32( upgradesList[i][2+branchTiers[i-1]] );		//	Tomo el valor de la mejora
					this.range = value;														//	Actualizo el atributo	
					break;

				//	Tree 2 - Damage
				case "damageModifier":
					int dmg = System.Convert.ToInt32( upgradesList[i][2+branchTiers[i-1]] );		//	Tomo el valor de la mejora
					this.damage = dmg;														//	Actualizo el atributo
					break;

				//	Tree 3 - Duracion
				case "durationModifier":
					Debug.Log(upgradesList[i][2+branchTiers[i-1]]);
					float time = (float) System.Convert.ToDouble( upgradesList[i][2+branchTiers[i-1]], System.Globalization.CultureInfo.InvariantCulture );	//	Tomo el valor de la mejora
					this.duration = time;														//	Actualizo el atributo
					break;


				//	TRee 4 - Spec. Ability
				case "knockdown":
					// Special abilities store the effect name as the unique effect rather than a
					// number.
					unique = upgradesList[i][1];
					// Knockdown always reads the first level value, whatever tier was bought.
					effectValue = System.Convert.ToInt32( upgradesList[i][3] );
					break;

				case "invulnerability":
					unique = upgradesList[i][1];
					break;

				}

			}

		}
			
	}

}

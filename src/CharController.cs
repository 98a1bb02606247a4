using UnityEngine;
using System;
using System.Collections;

public class CharController : MonoBehaviour {
    
	public TextAsset xmlChars;
	
	public static int 		heroId; 
	public static string 	heroName;
	public static string 	heroDescription;
	public static int 		heroSkill1Id;
	public static int 		heroSkill2Id;
	public static class EventTriggerCode { public const int HIT = (int) FxTrigger.FxCode.Attacked, DEATH = (int) FxTrigger.FxCode.Death; }	// as the hero sends them
	/// <summary>
	/// Experience is only added while a hero is below this level.
	/// </summary>
	public static int 		maxCharLevel = 43;
	
//	Asset unit
//	index 0: is heroId 
//	index 1: is heroName
//	index 2: is heroDescription
//	index 3: assetPath
//	index 4: strength
//	index 5: dexterity
//	index 6: vitality
//	index 7: energy
//	index 8: armor
//	index 9: min damage
//	index 10: max damage
//	index 11: id skill 1
//	index 12: id skill 2
	ArrayList heroAttributesArray = new ArrayList();

	// Use this for initialization
	void Awake () {
		InitXml ();
	}
	
	public void InitXml() {
		// The static heroId is set from the XML's index 0 further down.
		int selectedHeroId 	= PlayerPrefs.GetInt ("SelectedHero");
		XMLHandler xml = new XMLHandler (xmlChars);
		heroAttributesArray = xml.GetUnitAttributesFromXml (selectedHeroId.ToString(), "hero");
		CharController.heroId			= Convert.ToInt32 (heroAttributesArray[0]);
		CharController.heroName 		= Convert.ToString (heroAttributesArray[1]);
		CharController.heroDescription 	= Convert.ToString (heroAttributesArray[2]);
		// Indices follow the attribute list above: 11 and 12 are the skill ids.
		CharController.heroSkill1Id 	= Convert.ToInt32 (heroAttributesArray[11]);
		CharController.heroSkill2Id 	= Convert.ToInt32 (heroAttributesArray[12]);
	}
	
	/// <summary>
	/// Only 1 and 2 are valid. Any other number logs a message and returns an empty string.
	/// </summary>
	public static string SkillIdByNum (int skillNum) {
		if (skillNum == 1) {
			return heroSkill1Id.ToString();
		} else if (skillNum == 2) {
			return heroSkill2Id.ToString();
		} else {
			Debug.Log ("WrongSkillNum");
			return string.Empty;
		}
	}
}

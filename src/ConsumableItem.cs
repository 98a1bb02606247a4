/*
 * Applies a timed regeneration boost to the character it is added to, then undoes it. Init turns a
 * fraction of maximum health or mana into an amount added to the matching regen rate. Update
 * counts down the duration, and CancelEffect subtracts that same stored amount before removing the
 * component.
 */
using UnityEngine;

public class ConsumableItem : MonoBehaviour {

	private string type;
	private float effect;
	private float duration;
	private bool actived;
	
	private Player player;
	private CharacterHealth charHealth;

	public ConsumableItem()
	{
	}
	
	public void Init(string _type, float _effect, float _duration) {
		player		= GetComponent<Player>();
		charHealth	= GetComponent<CharacterHealth>();
		
		type		= _type;
		duration	= _duration;
		
		// The fraction is scaled by the current total, so 0.1 with 500 total health points adds 50
		// to HealthRegen. An unknown type changes nothing but still times out.
		switch(type) {
			case "hpPercentRecover":
				effect = _effect * charHealth.TotalHealthPoints;
				charHealth.HealthRegen += effect;
				break;

			case "mpPercentRecover":
				effect = _effect * charHealth.TotalManaPoints;
				charHealth.ManaRegen += effect;
				break;
		}
		
		actived = true;
	}

	private void CancelEffect() {
		switch(type) {
			case "hpPercentRecover":
				charHealth.HealthRegen -= effect;
				break;
				
			case "mpPercentRecover":
				charHealth.ManaRegen -= effect;
				break;
		}
		
		// Only this component is destroyed, not the GameObject it sits on.
		Destroy(this);
	}

	private void Update() {
		if(actived) {
			duration -= Time.deltaTime;		
			if(duration <= 0) {
				actived = false;
				CancelEffect();
			}
		}
	}
}

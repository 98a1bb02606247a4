/*
 * Tracks a character's hit points and mana as floats, regenerates both each frame up to their
 * totals, and reports hits and death through a callback. Init must run before any damage, since it
 * stores the callback that OnAttacked and CheckDeath call: code 1 carries the attacker and damage,
 * and code 2 fires once on death with this object. Update also drives an optional BlinkFx, with a
 * steady blink below 30% health that stops once health recovers. Reset refills both pools and
 * clears the dead flag.
 */
using UnityEngine;

public class CharacterHealth : MonoBehaviour {
	public delegate void CharEventDelegate( GameObject other, int eventCode, int amount);
	protected CharEventDelegate onAttackedEvent;
	
	public bool canRegen = true;
	public int threat = 10;
	public bool invulnerable;
	
	float currentHp;
	float healthRegenRate;
	int totalHp;
    bool lowHp;
	
	float currentMp;
	float manaRegenRate;
	int totalMp;
	
	bool dead;

    private BlinkFx blink;
	
	[HideInInspector]
	public Transform myTransform;

	void Awake () {
		myTransform = transform;
        blink = gameObject.GetComponent<BlinkFx>();
	}
	public void Init( CharEventDelegate callback, int hpTotal, int mpTotal, float manaRegen ){
		onAttackedEvent =callback;
		
		totalHp = hpTotal;
		currentHp = totalHp;
		
		totalMp = mpTotal;
		currentMp = totalMp;
		manaRegenRate = manaRegen;
	}
	
	void Update(){
		if( canRegen ){
			if( currentMp < totalMp && manaRegenRate > 0){
				currentMp += manaRegenRate * Time.deltaTime;
				
				if(currentMp > totalMp){
					currentMp = totalMp;
				}
			}
			
			// Health regen is zero until HealthRegen is set, because Init sets only the mana rate.
			if( currentHp < totalHp && healthRegenRate > 0){
				currentHp += healthRegenRate * Time.deltaTime;
				
				if(currentHp > totalHp){
					currentHp = totalHp;
				}
			}
		}

        // Example: with totalHp 100 the blink runs while currentHp is under 30, and this check
        // runs every frame even when regen is off.
        if(currentHp < totalHp * 0.3f)
        {
            if(blink)
                blink.StartBlink(false, 0.5f);
        }
        else
        {
            if (blink && blink.constBlink)
                blink.StopBlink();
        }
	}
	
	public void OnAttacked( GameObject enemy, int dmg){
		
		if( dead ){ // if already dead, we're not being damaged any further
			return;
		}
		
		// The callback and the death check still run when invulnerable, so listeners see the hit
		// and its dmg even though no health was taken.
		if( !invulnerable ){
			currentHp -= dmg;

            if (blink && !lowHp)
                blink.StartBlink(true, 0.1f);
		}
		
		onAttackedEvent( enemy, 1, dmg );
		
		CheckDeath();
	}
	
	public void CheckDeath(){
		// The dead flag makes the death event fire only once, whether it was reached from
		// OnAttacked or from the HealthPoints setter.
		if( currentHp <= 0 && !dead){ // if just died from losing all hp
			currentHp = 0;
			dead = true;
			onAttackedEvent( gameObject, 2, 0 );
		}
	}
	
	public void Reset(){
		currentHp = totalHp;
		currentMp = totalMp;
		dead = false;
	}
	
	#region properties
	
	public int HealthPoints {
		// Floors the float value, so 0.4 hp reads as 0 while IsAlive still returns true.
		get{ return Mathf.FloorToInt (currentHp); }
		set{			
			currentHp = value;
			if(currentHp < 0){
				currentHp = 0;				
			}
			else if( currentHp > totalHp){
				currentHp = totalHp;
			}
			
			CheckDeath();
		}
	}
	
	public float HealthPercent {
		get{ 
			// Returns a fraction of the total, e.g. 45 of 60 gives 0.75.
			return currentHp / totalHp; 
		}
	}
	
	public float ManaPercent {
		get{ 
			return currentMp / totalMp; 
		}
	}
		
	public bool IsAlive {		
		get {
            return currentHp > 0;
        }
	}
	
	public float ManaPoints{
			
		get{ 
			return currentMp; 
		}
		set{
			currentMp = value;
			if(currentMp < 0){
				currentMp = 0;				
			}
			else if( currentMp > totalMp){
				currentMp = totalMp;
			}
		}
	}
	
	public float HealthRegen {
		
		get{ return healthRegenRate;}
		
		set{ healthRegenRate = value; }
	}
	
	public float ManaRegen {
		get{ return manaRegenRate; }
		set{ manaRegenRate = value; }
	}
	
	public int TotalHealthPoints {
		
		get{ return totalHp; }
	}
	
	public int TotalManaPoints {
		get{ return totalMp; }
	}
	
	#endregion
}

/*
 * Timed effect on an Enemy or Player. Init records the type, duration and amounts, then applies
 * the effect. Update counts down and calls CancelEffect, which reverts the effect and removes this
 * component. A duration of -1 never expires. Only "slow" has behavior, and only on an Enemy.
 */
using UnityEngine;

public class StatusEffect : MonoBehaviour {
	
	public string type;
	public int duration;
    private int amounti;
    private float amountf;

    private float speedTaken;

	private bool initialized;

	private float timeLeft;

    public Enemy enemy = null;
    public Player player = null;


	void Awake(){
        enemy = GetComponent<Enemy>();
        player = GetComponent<Player>();
	}

	void Update () {
        // Until Init runs, the countdown does not tick.
        if (!initialized)
        {
            return;
        }

        if (duration != -1)
        {
            timeLeft = timeLeft - Time.deltaTime;
            if (timeLeft <= 0)
            {
                CancelEffect();
            }
        }
	}
	
	public void Init(string effectType, int dur, int amti = 0, float amtf = 0){		
		initialized = true;
		type = effectType;
        amounti = amti;
        amountf = amtf;
		duration = dur;
		timeLeft = duration;
		
		switch (effectType){
		case "slow":

            if (enemy != null)
                FxSlow(true);
            else
            {
            }

			break;
		}
	}
	
	public void CancelEffect(){
		initialized = false;
		switch(type){
		case "slow":

            if (enemy != null)
                FxSlow(false);

			break;
		}
        Destroy(this);
	}

    void FxSlow(bool apply)
    {
        if (amountf != 0)
        {
            if (apply)
            {
                // Example: MoveSpeed 4 and amountf 0.25 take 1, leaving 3. The stored 1 is added
                // back on cancel, so the same amount is restored even if speed changed in between.
                speedTaken = enemy.MoveSpeed * amountf;
                enemy.MoveSpeed -= speedTaken;
            }
            else
                enemy.MoveSpeed += speedTaken;
        }
        else
        {
            // When amountf is zero, amounti is subtracted and later re-added as a flat amount.
            if (apply)
                enemy.MoveSpeed -= amounti;
            else
                enemy.MoveSpeed += amounti;
        }
    }
}

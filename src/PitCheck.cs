/*
 * Kills each Enemy that falls into this trigger and tallies the kills per source trap. Once half a
 * second passes with no new falls, it reports each trap's count to the achievements system, then
 * clears the tallies. The list keeps the traps in first-fall order, while the dictionary holds
 * their counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class PitCheck : MonoBehaviour {
	float timer;
	bool canCount;
	private List<TrapBehaviour> intoTheAbyssObjs = new List<TrapBehaviour>();
	private Dictionary<TrapBehaviour, int> intoTheAbyss = new Dictionary<TrapBehaviour, int>();

	void Update () {
		if(canCount){
			timer -= Time.deltaTime;
			if(timer <= 0){
				canCount = false;
				Debug.Log("Timer out");
				CheckAchievements();
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Enemy"){
			// Disabling the unit's collider stops it from raising further trigger events.
			other.enabled = false;
			Enemy unit = other.GetComponent<Enemy>();
			unit.KillUnit();
			
			ThrowableObj throwable = unit.GetComponent<ThrowableObj>();
			if(intoTheAbyss.ContainsKey(throwable.sourceObj)){
				intoTheAbyss[throwable.sourceObj]++;
			}
			else{
				intoTheAbyssObjs.Add(throwable.sourceObj);
				intoTheAbyss.Add(throwable.sourceObj, 1);
			}
			
			// Each fall restarts the 0.5 s window, so a burst of falls is reported as one batch.
			timer = 0.5f;
			canCount = true;
		}	
	}
	
	void CheckAchievements(){
		foreach(TrapBehaviour trap in intoTheAbyssObjs){
			int  count = 0;
			count = intoTheAbyss[trap];
			
			List<string> keys = new List<string>();
			keys.Add(AProperties.intoTheAbyss);
			keys.Add(trap.trapType);
			GameController.achievements.UpdateAchievements(keys, count);
		}
		intoTheAbyss.Clear();
		intoTheAbyssObjs.Clear();
	}
}

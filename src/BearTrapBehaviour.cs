/*
 * Single-use snare. Once it triggers, it waits half a second and pins the first enemy in its list.
 * It damages that enemy, holds it still for duration seconds, frees it if it is still alive, then
 * clears its list and removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BearTrapBehaviour : TrapBehaviour
{
	public AudioPlayer audioPlayer;

	void Start()
	{
		base.Start();
		
		//play idle audio
		audioPlayer.PlayAudio(0, false);
		
		AchieveTrapUsage(AProperties.bearTrap);
	}
	
	void Update()
	{
		base.Update();
		
		if(CheckTrigger())
		{
			// The cooldown also covers the hold time, so the trap cannot trigger again while an
			// enemy is pinned.
			currentCooldown = cooldown + duration;
			StartCoroutine("BearTrap");
		}
	}
	
	public IEnumerator BearTrap()
	{
		yield return new WaitForSeconds(0.5f);
		
		if(enemyList.Count > 0)
		{
			//we check the object just in case some enemy died character might be missing from list
			Enemy enemy = enemyList[0];
			
			if(enemy == null)
				yield break;
			
			if(enemy.dead)
				yield break;		

			if(enemy.IsImmuneToTrap(trapId))
				yield break;

			animationControl.Play("Trigger");
			audioPlayer.PlayAudio(1, false);
			enemy.AllowMove = false;
				
			// A true result counts as a kill: the enemy leaves the list and one kill is reported.
			if(enemy.ReceiveDamage(damage, 0, myTransform.position, false, false, string.Empty))
			{
				enemyList.Remove(enemy);

				//achieve game stat
				AchieveTrapKill(AProperties.bearTrap, 1, string.Empty);
			}

			yield return new WaitForSeconds(duration);
			
			if(enemy != null)
				if(!enemy.dead)
					enemy.AllowMove = true;
				
			enemyList.Clear();
			RemoveTrap();
		}
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Spiked floor: 0.4s after triggering, damages every enemy in range at the trap position.
/// </summary>
public class SpikedTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;
	
	void Start()
	{
		base.Start();

		// play activation audio
		audioPlayer.PlayAudio(0);
	}

	void Update()
	{
		base.Update();

		// check needed variables (trigger, cooldown)
		if(CheckTrigger())
		{
			currentCooldown = cooldown;
			Invoke("SpikedTrap", 0.4f);
		}
	}

	public void SpikedTrap()
	{
		// update audio
		audioPlayer.PlayAudio(1);
		
		// play animation
		animationControl.Play("Trigger");

		ArrayList killCounter = new ArrayList();

		// copy the enemyList to an array
		Enemy[] enemyCopy = new Enemy[enemyList.Count];
		enemyList.CopyTo(enemyCopy);

		// for each enemy in the range, kill him using the calculated damage from the modifiers
		foreach(Enemy a in enemyCopy)
		{
			if(a == null)
			{
				continue;
			}
			
			if(a.dead)
			{
				continue;
			}
			
			if(a.IsImmuneToTrap(trapId))
				continue;
			
			// ReceiveDamage returns true on a kill. Killed enemies are dropped from the list
			// afterwards, not during the loop.
			if(a.ReceiveDamage(damage, 0, myTransform.position, false))
			{
				killCounter.Add(a);

				AchieveTrapKill(AProperties.spikedFloor);

				// Goblin kills also add to the goblin-specific spiked floor counter.
				if(a.myType == Enemy.EnemyType.goblin)
					AchieveTrapKill(AProperties.spikedFloor, 1, AProperties.goblins);
			}
		}

		foreach(Enemy a in killCounter)
		{
			enemyList.Remove(a);
		}

	}

}

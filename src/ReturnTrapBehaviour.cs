using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Return vortex: sends enemies in range back to a random wave spawn point, 0.4s after triggering.
/// </summary>
public class ReturnTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;

	// return vortex FX
	public GameObject trapFx;
	
	protected WaveHandler waveHandler;

	// helper for the Gemini achievement
	private Enemy lastEnemy;
	
	void Start()
	{
		base.Start();
		
		// play activation audio
		audioPlayer.PlayAudio(0);
		
		// get the wave handler
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
	}
	
	void Update()
	{
		base.Update();

		// check needed variables (trigger, cooldown)
		if(CheckTrigger())
		{
			currentCooldown = cooldown;
			Invoke("ReturnTrap", 0.4f);
		}
	}

	public void ReturnTrap()
	{
		ArrayList teleported = new ArrayList();

		// copy the enemyList to an array
		Enemy[] enemyCopy = new Enemy[enemyList.Count];
		enemyList.CopyTo(enemyCopy);

		// for each enemy in the range, teleport it to one of the spawn points

		Enemy currentEnemy = null;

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
			
			// update audio
			audioPlayer.PlayAudio(1);
			
			// trigger the FX
			trapFx.GetComponent<ParticleSystem>().Play();
			
			// teleport the enemy
			a.gameObject.transform.position = waveHandler.GetRandomSpawnPoint().position;

			// Remembers the last enemy teleported in this activation, for the Gemini check.
			currentEnemy = a;
			teleported.Add(a);
		}

		AchieveTrapAction(AProperties.returnVortex, teleported.Count);

		// check Gemini's House achievement
		if(currentEnemy != null && currentEnemy == lastEnemy)
		{
			AchieveGeminiHouse();
		}

		// update the reference to the last enemy
		lastEnemy = currentEnemy;

		foreach(Enemy a in teleported)
		{
			enemyList.Remove(a);
		}
	}

	// helper for the Gemini's House achievement
	private void AchieveGeminiHouse()
	{
		// Counted once per repeat, with amount 1.
		List<string> idList = new List<string>();
		
		// add trap achievement
		idList.Add(AProperties.geminiHouse);
		
		GameController.achievements.UpdateAchievements(idList, 1);
	}
}

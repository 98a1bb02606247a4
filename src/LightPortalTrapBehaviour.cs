using System.Collections;
using UnityEngine;

/// <summary>
/// Light portal: airborne enemies in range are moved to the exit point, killed, and pay out gold
/// from effectValue.
/// </summary>
public class LightPortalTrapBehaviour : TrapBehaviour
{
	// light portal output position
	public Vector3 lightPortalExitPlace = new Vector3(-999, -999, -999);
	
	// audio control
	public AudioPlayer audioPlayer;
	
	// light portal FX
	public GameObject trapFx;
	
	private GameController game;

	// Use this for initialization
	void Awake()
	{
		base.Awake();

		// Needs an object named exactly "GameController" in the scene, or this throws.
		game = GameObject.Find("GameController").GetComponent<GameController>();

		// Usage is counted once per portal instance, when it is created.
		AchieveTrapUsage(AProperties.lightPortal);
	}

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
			LightPortalTrap();
		}
	}

	public void LightPortalTrap()
	{
		ArrayList killCounter = new ArrayList();

		// copy the enemyList to an array
		Enemy[] enemyCopy = new Enemy[enemyList.Count];
		enemyList.CopyTo(enemyCopy);

		// for each enemy in the range, teleport him to the portal exit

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
			
			// make sure the enemy is flying over air
			if(!a.isOnAir)
				continue;
			
			// trigger the FX
			trapFx.GetComponent<ParticleSystem>().Play();
			
			// update audio
			audioPlayer.PlayAudio(1);
			
			// teleport it
			a.gameObject.transform.position = lightPortalExitPlace;

			a.KillUnit();
			killCounter.Add(a);

			// reward gold for the removed enemy
			if(effectValue > 0)
				game.goldAmount += Mathf.RoundToInt(effectValue);
		}
		
		AchieveTrapAction(AProperties.lightPortal, killCounter.Count);

		foreach(Enemy a in killCounter)
		{
			enemyList.Remove(a);
		}

		return;
	}
}

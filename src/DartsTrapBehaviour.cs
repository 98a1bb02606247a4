/*
 * Dart wall that hits every enemy in its list at once. Update schedules DartsTrap half a second
 * after a trigger. DartsTrap fires the dart particles and damages each live, non-immune enemy,
 * reporting one kill for each true ReceiveDamage result.
 */
using UnityEngine;
using System.Collections;

public class DartsTrapBehaviour : TrapBehaviour
{
	public AudioPlayer audioPlayer;

	private ParticleSystem darts;
	
	void Awake()
	{
		base.Awake();
		darts = GetComponentInChildren<ParticleSystem>();
		trapType = AProperties.dartWall;
	}

	void Start()
	{
		base.Start();
		audioPlayer.PlayAudio(0, false);
	}
	
	void Update()
	{
		base.Update();
		
		if(CheckTrigger())
		{
			currentCooldown = cooldown;
			Invoke("DartsTrap", 0.5f);
		}
	}
	
	public void DartsTrap()
	{
		audioPlayer.PlayAudio(1, false);
		darts.Play();
		
		ArrayList removeEnmList = new ArrayList();
		// The loop runs over a copy, so killed enemies can be removed from enemyList afterwards
		// without changing it mid-enumeration.
		Enemy[] enmlist = new Enemy[enemyList.Count];
		enemyList.CopyTo(enmlist);

		foreach(Enemy enemy in enmlist)
		{
			if(enemy == null)
				continue;
				
			if(enemy.dead)
				continue;
				
			if(enemy.IsImmuneToTrap(trapId))
				continue;

			if(enemy.ReceiveDamage(damage, 0, myTransform.position, false, false, string.Empty))
			{
				removeEnmList.Add(enemy);
				AchieveTrapKill(AProperties.dartWall, 1, string.Empty);
			}
		}
		
		foreach(Enemy enmRemove in removeEnmList)
		{
			enemyList.Remove(enmRemove);
		}
	}
}

/*
 * Slows each enemy entering the trigger area by effectValue and undoes it on exit, while the floor
 * particles play only when no enemy is in range.
 */
using UnityEngine;

public class StickyTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;

	// sticky floor fx
	public GameObject trapFx;

	void Start()
	{
		base.Start();
		
		// play activation audio
		audioPlayer.PlayAudio(0);

		AchieveTrapUsage(AProperties.gummyFloor);
	}
	
	void FixedUpdate()
	{
		if(enemyList.Count > 0)
		{
			// The isPlaying checks keep Stop and Play from being reissued on every physics step.
			if(trapFx.GetComponent<ParticleSystem>().isPlaying)
				trapFx.GetComponent<ParticleSystem>().Stop();
		}
		else
		{
			if(!trapFx.GetComponent<ParticleSystem>().isPlaying)
				trapFx.GetComponent<ParticleSystem>().Play();
		}
			
	}

	public override void OnEnemyEnter(Enemy other)
	{
		// play sound
		audioPlayer.PlayAudio(1);
		
		// slow down selected enemy
		other.AdjustMoveSpeed(effectValue);

		AchieveTrapAction(AProperties.gummyFloor, 1);
	}

	public override void OnEnemyLeave(Enemy other)
	{
		// remove autoslow
		other.AdjustMoveSpeed(-1);
	}
}

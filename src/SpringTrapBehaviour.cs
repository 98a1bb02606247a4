using UnityEngine;

/// <summary>
/// Spring floor: 0.5s after triggering, throws every enemy in range forward and upward.
/// </summary>
public class SpringTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;
	
	public int springForce;

	private Vector3 direction;

	void Start()
	{
		base.Start();

		// play activation audio
		audioPlayer.PlayAudio(0);
		
		trapType = AProperties.springFloor;

		// setup trap direction
		direction = myTransform.forward;
		// The fixed 0.5 upward part gives the throw an arc, whatever the trap's tilt.
		direction = new Vector3(direction.x, 0.5f, direction.z);
	}

	void Update()
	{
		base.Update();

		if(CheckTrigger())
		{
			currentCooldown = cooldown;
			Invoke("SpringTrap", 0.5f);
		}
	}

	public void SpringTrap()
	{
		// update audio
		audioPlayer.PlayAudio(1);
		
		// play animation
		animationControl.Play("Trigger");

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

			a.ReceiveDamage(damage, springForce, direction, true);

			var throwable = a.GetComponent<ThrowableObj>();
			// Links the flight back to this trap, so whatever handles the thrown enemy can tell
			// where it came from.
			throwable.sourceObj = this;

			AchieveTrapAction(AProperties.springFloor, 1);
		}

		// Everyone in range has been thrown, so the list is emptied rather than waiting for exit
		// events.
		enemyList.Clear();
	}
}

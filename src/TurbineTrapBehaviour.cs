using System.Collections;
using UnityEngine;

public class TurbineTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;

	public int turbineForce;

	private TurbineFxTrigger fx;
	private Vector3 direction;
	private bool braking;

	void Awake()
	{
		base.Awake();
		
		fx = gameObject.GetComponent<TurbineFxTrigger>();
	}

	void Start()
	{
		base.Start();

		// play activation audio
		audioPlayer.PlayAudio(0);

		// setup turbine direction
		direction = myTransform.forward;
		// The fixed 0.5 upward part gives the throw an arc.
		direction = new Vector3(direction.x, 0.5f, direction.z);
	}

	void Update()
	{
		base.Update();

		if(CheckTrigger())
		{
			currentCooldown = cooldown;

			// Spins the idle clip at 20x when triggered. The slowdown step in Update brings it
			// back to 1.
			animationControl["Idle"].speed = 20;
			audioPlayer.PlayAudio(1);

			Invoke("TurbineTrap", 0.2f);
		}

		// break the animation speed
		if(braking)
		{
			// Slows by 5 per second, e.g. from 20 down to 1 in about 3.8 seconds.
			animationControl["Idle"].speed = Mathf.MoveTowards(animationControl["Idle"].speed, 1, 5 * Time.deltaTime);
			if(animationControl["Idle"].speed <= 1)
				braking = false;
		}
	}

	/// <summary>
	/// Starts the effect, throws every enemy in range with damage, and lets the spin slow down
	/// afterwards.
	/// </summary>
	public void TurbineTrap()
	{
		fx.StartFx();
		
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
			
			a.ReceiveDamage(damage, turbineForce, direction, true);

			var throwable = a.GetComponent<ThrowableObj>();
			throwable.sourceObj = this;

			AchieveTrapAction(AProperties.tornado, 1);
		}

		foreach(Enemy a in killCounter)
		{
			enemyList.Remove(a);
		}

		braking = true;
	}
}

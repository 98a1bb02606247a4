using System.Collections;
using UnityEngine;

/// <summary>
/// Exhaust trap: while running, it pulls enemies in, parks each grabbed one off the map and wounds
/// it, then flings the survivors out the front when the run ends.
/// </summary>
public class ExhaustTrapBehaviour : TrapBehaviour
{
	// audio control
	public AudioPlayer audioPlayer;
	
	public int airForce;
	public ParticleSystem fxBlood;
	public GameObject fxBloodDeath;

	private Vector3 direction;
	private float airDuration = 0;
	private bool isWorking = false;
	private float stackingDmg = 0;
	private ArrayList heldEnemies = new ArrayList();

	private ExhaustFxTrigger fx;

	private bool braking;
	private Vector3 waitingRoom = new Vector3(-999, -999, -999);


	private int grabKills = 0;

	void Awake()
	{
		base.Awake();

		fx = gameObject.GetComponent<ExhaustFxTrigger>();

		// The "Trigger" clip idles at a very slow spin until triggered. Update brings it back to
		// this speed after each run.
		animationControl["Trigger"].speed = 0.02f;
		animationControl.Play("Trigger");
	}

	void Start()
	{
		base.Start();
		
		// setup airForce
		airForce = Mathf.RoundToInt(effectValue);

		audioPlayer.PlayAudio(0);

		// setup triggerArea2
		direction = -myTransform.forward;
		// A second trigger area catches enemies that reach the mouth of the trap. Without it,
		// nothing is grabbed.
		TriggerArea triggerArea2 = myTransform.FindChild("TriggerArea2").GetComponentInChildren<TriggerArea>();
		if(triggerArea2 != null)
			triggerArea2.Init(OnTriggerEvent2, "Enemy");
	}

	void Update()
	{
		base.Update();

		if(CheckTrigger())
		{
			currentCooldown = cooldown;
			animationControl["Trigger"].speed = 1;
			audioPlayer.PlayAudio(1);

			// The suction begins 0.5s after the spin-up sound. Until then isWorking stays false
			// and nothing is grabbed.
			Invoke("TurnOn", .5f);
		}

		if(braking)
		{
			// Slows the spin back toward 0.02 at 1 unit per second, e.g. from 1 to 0.02 takes
			// about one second.
			animationControl["Trigger"].speed = Mathf.MoveTowards(animationControl["Trigger"].speed, .02f, Time.deltaTime);
			if(animationControl["Trigger"].speed <= .02f)
				braking = false;
		}
	}

	public void TurnOn()
	{
		isWorking = true;
		// Countdown in seconds for one run, taken from the XML duration.
		airDuration = duration;
	}

	void FixedUpdate()
	{
		if(isWorking)
		{
			fx.StartFx();

			// Pull only during the first half of the run, e.g. duration 4 pulls while more than 2s
			// remain.
			if(airDuration > duration / 2)
				TurbineTrap();

			airDuration -= Time.fixedDeltaTime;

			if(airDuration <= 0)
			{
				fx.StopFx();

				braking = true;
				isWorking = false;

				// push away enemies
				foreach(Enemy currentEnemy in heldEnemies)
				{
					if(currentEnemy == null)
						continue;
					if(currentEnemy.dead)
						continue;

					currentEnemy.gameObject.transform.position = myTransform.position;
					currentEnemy.gameObject.GetComponent<Rigidbody>().useGravity = true;

					currentEnemy.ReceiveDamage(0, airForce, -direction, true);
				}

				// Counts the enemies the grab killed in this run.
				AchieveTrapKill(AProperties.goblinGrinder, grabKills);

				// Must be emptied so the next run does not re-release the same enemies.
				heldEnemies.Clear();
				airDuration = 0;
				fxBlood.Stop();

				// instantiate blood fx (only on death)
				if(grabKills > 0)
					Instantiate(fxBloodDeath, myTransform.position, myTransform.rotation);
				grabKills = 0;
			}
		}
	}

	/// <summary>
	/// Pushes every enemy in range toward the trap. Enemies already held are skipped so they are
	/// not pushed again from the waiting room.
	/// </summary>
	public void TurbineTrap()
	{
		ArrayList killCounter = new ArrayList();

		// copy the enemyList to an array
		Enemy[] enemyCopy = new Enemy[enemyList.Count];
		// Iterate a copy because the kill step removes entries from enemyList.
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
			
			if(heldEnemies.Contains(a))
				continue;
			
			if(a.ReceiveDamage(0, airForce, direction, true))
				killCounter.Add(a);
		}

		foreach(Enemy a in killCounter)
		{
			enemyList.Remove(a);
		}
	}
	
	/// <summary>
	/// Only enter events count, and only while running. Exits and events while idle are ignored.
	/// </summary>
	public void OnTriggerEvent2(Collider other, bool eventCode)
	{
		bool TRIGGER_ENTER = true;
		
		// get enemy component
		Enemy enemyComponent = other.GetComponent<Enemy>();
		
		if(enemyComponent == null)
			return;
		if(enemyComponent.dead)
			return;
		
		// if the trigger collider was exited
		if(!eventCode)
		{
			// don't do anything
			
		}
		
		// if the trigger collider was entered
		else if (eventCode == TRIGGER_ENTER)
		{
			// add the enemy to the list of enemies in range
			
			if(isWorking)
			{
				// grab enemy and cancel flying move
				enemyComponent.gameObject.GetComponent<ThrowableObj>().FinishPush();
				
				// force enemy to Slow state, so he can't move
				enemyComponent.AllowAction = false;
				// Gravity is off so the enemy stays put at the off-map waiting spot.
				enemyComponent.gameObject.GetComponent<Rigidbody>().useGravity = false;
				
				// move it outside the grid (-999)
				enemyComponent.gameObject.transform.position = waitingRoom;
				
				// Survivors are kept for release at the end of the run. A kill is counted and marks
				// that the death blood effect should spawn.
				if(!enemyComponent.ReceiveDamage(damage, 0, Vector3.zero, false))
					heldEnemies.Add(enemyComponent);
				else
					grabKills++;
				
				if(!fxBlood.isPlaying)
					fxBlood.Play();
			}
		}
	}
}

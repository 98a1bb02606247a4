/*
 * Decoy that draws nearby enemies and then explodes. Start enables its collider and adds itself to
 * the target list of every live, non-immune Enemy-tagged object within effectValue. The health set
 * up in OnSetupXml reports events to OnAttackedBy: code 1 plays the hit sound and code 2
 * detonates. Detonate damages enemies in the same radius, reports the kill count, spawns trapFx
 * and removes the trap.
 */
using UnityEngine;

public class DummyTrapBehaviour : TrapBehaviour
{
	public AudioPlayer audioPlayer;

	public GameObject trapFx;

	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();

		audioPlayer.PlayAudio(0, false);
		
		//since there is no gameobject around to trigger, we activate the collider by force
		GetComponent<Collider>().enabled = true;
		
		AddOnEnemiesList();
	}
	
	protected override void OnSetupXml()
	{
		//Get character health
		CharacterHealth charHealth = GetComponent<CharacterHealth>();
		charHealth.Init(new CharacterHealth.CharEventDelegate(OnAttackedBy), duration, 0, 0f);
	}
	
	void Update()
	{
		base.Update();
	}
	
	public void OnAttackedBy(GameObject target, int eventCode, int dmg)
	{		
		switch(eventCode)
		{
			case 1:
				audioPlayer.PlayAudio(1, false);
			break;
			
			case 2:
				Detonate();
			break;
		}
	}
	
	public void Detonate()
	{
		audioPlayer.PlayAudio(1, false);
		
		// The radius is effectValue, the same one AddOnEnemiesList uses to attract enemies.
		Collider[] currentDelEnemies = Physics.OverlapSphere(myTransform.position, effectValue);
		int kills = 0;

		foreach(Collider c in currentDelEnemies)
		{
			if(c.gameObject.tag == "Enemy")
			{
				Enemy enemy = c.gameObject.GetComponent<Enemy>();
				
				if(enemy == null)
					continue;
				
				if(enemy.dead)
					continue;
				
				if(enemy.IsImmuneToTrap(trapId))
					continue;

				// Only a true ReceiveDamage result counts as a kill, and a count of zero is still
				// reported.
				if(enemy.ReceiveDamage(damage, 0, myTransform.position, false, false, string.Empty))
					kills++;
			}
		}
		
		//achieve game stat
		AchieveTrapKill(AProperties.decoyDummy, kills, string.Empty);
		
		GameObject fx = Instantiate(trapFx, base.transform.position, Quaternion.identity) as GameObject;
		// Reparenting moves the audio player under the new effect object and away from the trap
		// being removed.
		audioPlayer.transform.parent = fx.transform;
		
		RemoveTrap();
	}
	
	public void AddOnEnemiesList()
	{
		Collider[] currentDelEnemies = Physics.OverlapSphere(myTransform.position, effectValue);

		foreach(Collider c in currentDelEnemies)
		{
			if(c.gameObject.tag == "Enemy")
			{
				Enemy enemy = c.gameObject.GetComponent<Enemy>();

				if(enemy == null)
					continue;
				
				if(enemy.dead)
					continue;
				
				if(enemy.IsImmuneToTrap(trapId))
					continue;
				
				enemy.charsTargets.Add(transform);
			}
		}
	}
}

/*
 * Sets up a child Buzzsaw once in Start and triggers it through animation and audio. On trigger,
 * Update plays the trigger animation, resets the cooldown and starts SawTrap, which plays the
 * animation and audio again after 0.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class BuzzsawTrapBehaviour : TrapBehaviour
{
	public AudioPlayer audioPlayer;

	private Vector3 sawPos;
	private Buzzsaw saw;
	
	public float sawSpeed = 20f;

	void Start()
	{
		base.Start();
		
		Vector3 startPoint = myTransform.position;
		
		RaycastHit trapHit;
		LayerMask mask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Wall"));

		if(Physics.Raycast(myTransform.position, myTransform.forward, out trapHit, 100f, mask))
		{}

		saw = GetComponentInChildren<Buzzsaw>();
		sawPos = saw.transform.localPosition;
		
		// If the hit point is the zero vector, as it is when the ray hits nothing, the saw is
		// given 0 instead of a distance. Otherwise it gets the distance from the trap to what the
		// ray hit: Ground or Wall, up to 100 units ahead.
		if(trapHit.point.magnitude > 0)
		{
			saw.Init(trapId, damage, sawSpeed, Vector3.Distance(startPoint, trapHit.point));		
		}
		else
		{
			saw.Init(trapId, damage, sawSpeed, 0f);			
		}
		
		saw.callback = new Buzzsaw.OnEventEnter(this.AchieveSawKill);
		saw.audioPlayer.PlayAudio(0, false);
		
		// The saw starts inactive once its callback and audio are set up.
		saw.gameObject.SetActive(false);
		
		AchieveTrapUsage(AProperties.buzzsaw);
	}
	
	void Update()
	{
		base.Update();
		
		if(CheckTrigger())
		{
			animationControl.Play("Trigger");
			currentCooldown = cooldown;
			StartCoroutine("SawTrap");
		}
	}
	
	public void AchieveSawKill()
	{
		AchieveTrapKill(AProperties.buzzsaw, 1, string.Empty);
	}

	private IEnumerator SawTrap()
	{
		yield return new WaitForSeconds(0.5f);
		animationControl.Play("Trigger");			//Animation for now only moves devil horns, let the animation handle all things such as the aggro begaviour process for the saw
		audioPlayer.PlayAudio(0, false);
	}
}

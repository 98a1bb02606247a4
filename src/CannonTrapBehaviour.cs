/*
 * Sets up a child CannonBall once in Start. Start casts a ray up to 100 units forward against the
 * Ground and Wall layers. It passes the distance to the hit point, along with damage, ball speed
 * and effectValue, to the ball's Init. The ball's two callbacks report Big Bertha kills, and one
 * of them also tags the kills as cyclops kills. When triggered, Update plays the result audio and
 * the trigger animation and resets the cooldown.
 */
using UnityEngine;

public class CannonTrapBehaviour : TrapBehaviour
{
	public AudioPlayer audioPlayer;

	private Vector3 ballPos;
	private CannonBall ball;
	
	public float ballSpeed = 20f;
	
	void Start()
	{
		base.Start();
		
		//start trap we could say "trap idel fx on"
		audioPlayer.PlayAudio(0, false);
		
		Vector3 startPoint = myTransform.position;
		
		RaycastHit trapHit;
		LayerMask mask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Wall"));

		if(Physics.Raycast(myTransform.position, myTransform.forward, out trapHit, 100f, mask))
		{}

		ball = GetComponentInChildren<CannonBall>();
		ballPos = ball.transform.localPosition;
		ball.Init(trapId, damage, ballSpeed, Vector3.Distance(startPoint, trapHit.point), effectValue);		
		ball.callback = new CannonBall.OnExplodeEvent(this.AchieveCannonKill);
		ball.callbackForCyclop = new CannonBall.OnExplodeEvent(this.AchieveForCyclopKill);
	}
	
	public void AchieveForCyclopKill(int amount)
	{
		AchieveTrapKill(AProperties.bigBertha, amount, AProperties.cyclops);
	}
	
	public void AchieveCannonKill(int amount)
	{
		AchieveTrapKill(AProperties.bigBertha, amount, string.Empty);
	}
	
	void Update()
	{
		base.Update();

		if(CheckTrigger())
		{
			audioPlayer.PlayAudio(1, false); //we use this 'play results' | succes fail
			animationControl.Play("Trigger");		
			currentCooldown = cooldown;
		}
	}
}

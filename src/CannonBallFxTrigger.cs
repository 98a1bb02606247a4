/*
 * ShootBall plays the smoke particles and fires the CannonBall taken from cannonBall during Start.
 */
using UnityEngine;

public class CannonBallFxTrigger : MonoBehaviour
{
	private CannonBall ball;
	public GameObject cannonBall;
	public GameObject smokeFx;
	
	void Start ()
	{
		ball = cannonBall.GetComponent<CannonBall>();
	}
	
	public void ShootBall()
	{
		smokeFx.GetComponent<ParticleSystem>().Play();
		ball.Shoot();
	}
}

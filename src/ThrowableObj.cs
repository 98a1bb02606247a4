/*
 * Pushes a rigidbody unit with one force and detects when it stops. PushObject makes the body
 * non-kinematic, reports event 1 with the direction divided by force, and adds the force.
 * FixedUpdate compares positions each physics step, and once horizontal movement is zero
 * FinishPush restores kinematic and reports event 2. Init sets the callback and clears the push
 * state.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ThrowableObj : MonoBehaviour {
	
	public delegate void UnitThrowEventDelegate( int eventCode, Vector3 dir = new Vector3());
	protected UnitThrowEventDelegate onThrowEvent;

	bool pushed;
	bool onAir;
	Vector3 lastPosition;
    public TrapBehaviour sourceObj;

	Transform myTransform;
	Rigidbody myRigidbody;
	
	void Awake () {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
	}
	
	// Use this for initialization
	void Start () {
		lastPosition = myTransform.position;
	}
	
	public void Init( UnitThrowEventDelegate callback ){
		onThrowEvent = callback;
		pushed = false;
		onAir = false;
	}	
	
	void FixedUpdate(){
		
		if( pushed ){
			Vector3 vel = myTransform.position - lastPosition;
			lastPosition = myTransform.position;
			if(vel.x == 0 && vel.z == 0){
				FinishPush();
			}			
		}
	}
	
	public void PushObject( int force, Vector3 sourcePoint, bool absoluteDirection = false){
		// A push while another is in progress is ignored.
		if( pushed){
			return;
		}
		
		if(myRigidbody.isKinematic){
			myRigidbody.isKinematic = false;
		}
		
		Vector3 dir;
		
		if(absoluteDirection){
			// In absolute mode sourcePoint acts as a direction: for example, (0,0,1) with force 5
			// gives (0,0,5).
			dir = sourcePoint * force;
		}
		else{
			Vector3 awayDir = myTransform.position - sourcePoint;
			float distance = awayDir.magnitude;
			// Example: unit at (3,0,4), source at the origin, force 10 gives a distance of 5 and
			// dir (6,0,8).
			dir = awayDir / distance;
			dir *= force;
		}
		
		onThrowEvent(1, dir/force); // Starting push
		
		myRigidbody.AddForce( dir );		
		pushed = true;
	}
	
	public void FinishPush(){
		pushed = false;
		if(!myRigidbody.isKinematic){
			myRigidbody.isKinematic = true;
		}
		
		onThrowEvent(2);
	}
	
}

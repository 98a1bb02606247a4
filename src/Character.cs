/*
 * Holds the shared components of a character and passes numbered character events to movement
 * hooks that subclasses override. Awake caches the Animator, the AudioSource, the child Animation,
 * the NavMeshAgent and the Transform before Start runs, so RotateTowards and any overrides can
 * rely on them. Update returns early while the game is paused.
 */
using UnityEngine;


public class Character : MonoBehaviour {

	
	public Animation animationControl;	
	
	protected NavMeshAgent navAgent;
	
	protected Transform myTransform;
	
	protected AudioSource audioSource;
	
	public float animationFade = 0.1f;

	protected Animator anim;
	
	private void Awake() {
		// Gets all the components that will be needed
		anim=GetComponent<Animator>();
		audioSource=GetComponent<AudioSource>();
		animationControl=GetComponentInChildren<Animation>();
		navAgent=GetComponent<NavMeshAgent>();
		myTransform=transform;
		
	}
	
	public virtual void Start() {
		
	}
	
	/// <summary>
	/// Event codes 1 and 3 call OnStartMovement and OnFinishMovement. Code 2 and any other value do
	/// nothing.
	/// </summary>
	public void OnCharEvent(int eventCode) {
		switch (eventCode) {
		case 1:
			OnStartMovement();
			break;
		case 2:
			break;
		case 3:
			OnFinishMovement();
			break;
		}
	}
	
	//Updates the  Behaviour
	public virtual void Update() {
		if (GameController.isPaused) {
			return;
		}
	}

	
	public virtual void RotateTowards(Vector3 dir, float turningSpeed) {
		// Rotates the child Animation's transform rather than this object. The blend step is
		// turningSpeed times the fixed timestep, and pitch and roll are zeroed so only yaw
		// changes.
		Quaternion curRot=animationControl.transform.rotation;
		Quaternion desRot=Quaternion.LookRotation(dir);
		curRot=Quaternion.Slerp(curRot, desRot, turningSpeed*Time.fixedDeltaTime);
		Vector3 finalAngles=curRot.eulerAngles;
		finalAngles.z=0;
		finalAngles.x=0;
		curRot=Quaternion.Euler(finalAngles);
		animationControl.transform.rotation=curRot;
	}

	protected virtual void OnStartMovement() {
	}
	
	protected virtual void OnFinishMovement() {
	}

}

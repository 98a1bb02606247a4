/*
 * Wraps a NavMeshAgent so callers can send a unit to a point and be told when it starts and stops
 * moving. MoveTo enables the agent, sets the destination and stopping distance, and marks the unit
 * as moving. It then sends trigger code 1 through the callback from Init, which must be set first.
 * Each Update checks the completed path's remaining distance. Within 0.5 it fires and clears the
 * one-shot onFinishMovementDelegate. Within the stopping distance it ends the move, resets the
 * path and sends code 2.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class MovAgent : MonoBehaviour {
    // Events Delegates
    public delegate void TriggerEventDelegate(int eventCode);
    public delegate void FinishMovementDelegate( MovAgent agent );

    public FinishMovementDelegate onFinishMovementDelegate;

    protected TriggerEventDelegate onTriggerEvent;

    protected enum Action
    {
        Idle,
        Moving
    }

    /// <summary>
    /// currentAction only records Idle or Moving; the moving flag is what gates the arrival checks
    /// in Update.
    /// </summary>
    protected Action currentAction = Action.Idle;

    // NAV AGENT
    public Vector3 currentDestination;

    bool moving;
    float stopDistance;


    Transform myTransform;
    NavMeshAgent navAgent;
    
    // Use this for initialization
    void Awake () {
	    myTransform = transform;
		navAgent = GetComponent<NavMeshAgent>();
	}
	
	void Start(){
		
	}
	
	public void Init(TriggerEventDelegate callback){
		onTriggerEvent = callback;
	}
	
	
	// Update is called once per frame
	void Update () {
        if (navAgent.pathStatus == NavMeshPathStatus.PathComplete && navAgent.remainingDistance <= 0.5f && moving)
        {
            if (onFinishMovementDelegate != null)
            {
                onFinishMovementDelegate(this);
                // Cleared after one call, so a waypoint hand-off runs once and must be assigned
                // again for the next arrival.
                onFinishMovementDelegate = null;
            }
        }
        // Arrival is within the stopping distance. With a positive stopping distance, being within
        // 2 units is also enough.
        if( navAgent.pathStatus == NavMeshPathStatus.PathComplete && navAgent.remainingDistance <= stopDistance && moving){
            OnFinishMovement();				
		}
        else if (navAgent.pathStatus == NavMeshPathStatus.PathComplete && navAgent.remainingDistance < 2f && stopDistance > 0 && moving)
        {
            OnFinishMovement();
        }
	}

    void FixedUpdate()
    {

    }

    public void MoveTo(Vector3 targetPos, float stoppingDistance = 0, bool updateRotation = true){
		
		if(navAgent == null){
			return;
		}
		
		if(!navAgent.enabled){
			navAgent.enabled = true;
		}
		navAgent.updateRotation = updateRotation;
        navAgent.stoppingDistance = stoppingDistance;
		navAgent.destination = targetPos;
		moving = true;
        // Kept separately because Update compares remainingDistance against this value.
        stopDistance = stoppingDistance;
        OnStartMovement();
        currentDestination = targetPos;
	}
	
	/// <summary>
	/// Halts and clears the path only when the agent is enabled, and sends no trigger event.
	/// </summary>
	public void StopMovement(){
		currentAction = Action.Idle;
        if (navAgent.enabled)
        {
            navAgent.Stop();
            navAgent.ResetPath();
        }
	}

    public bool NavAgentEnable
    {
        get { return navAgent.enabled; }
        set 
        {
            if (navAgent == null)
            {
                return;
            }
            navAgent.enabled = value;
            
            // Enabling resumes the agent, while disabling only marks the action idle.
            if (value){
                navAgent.Resume();
            }
            else
            {
                currentAction = Action.Idle;
            }
        }
    }

    public bool NavAgentRotation
    {
        get { return navAgent.updateRotation; }
        set { navAgent.updateRotation = value; }
    }

    public Vector3 Destination {
        get { return navAgent.destination; }
    }

    public float Speed
    {
        get
        {
            return navAgent.speed;
        }
        set
        {
            navAgent.speed = value;
        }
    }

    #region Events
    void OnStartMovement(){
		
		currentAction = Action.Moving;
		
		onTriggerEvent(1);
	}
	
	void OnFinishMovement(){		
		moving = false;			
		currentAction = Action.Idle;		
		
		if(navAgent.enabled){
			navAgent.ResetPath();
		}
        currentDestination = new Vector3(-999, -999, -999);
		onTriggerEvent(2);
	}

    #endregion
}

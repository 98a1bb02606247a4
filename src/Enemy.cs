/*
 * Drives one monster unit. Awake caches components and registers callbacks with MovAgent,
 * ThrowableObj and AnimationTrigger. Init then loads the unit's stats from monster XML, walks it
 * toward a random goal point and sets chase flags from its behaviour code. Each FixedUpdate
 * updates the code 4 and 5 flags, sends the speed to the Animator and refreshes the floating bar,
 * and subclasses add their own chase logic. Trigger enter and leave events fill charsTargets,
 * which GetTarget and GetClosestTarget read. ReceiveDamage, KillUnit, KillThisEnemy and ResetEnemy
 * handle hits, death, deactivation and restoring the starting state, and onUnitEvent reports to
 * the owner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;

public class Enemy : MonoBehaviour {
	/// <summary>
	/// Subclasses check this field before calling MoveTo. Writing it directly, unlike the AllowMove
	/// property, does not stop or resume the NavMeshAgent.
	/// </summary>
	public bool allowMove=true;
	public bool allowAttack=true;
	public float turnSpeed=10f;
	/// <summary>
	/// Degrees from forward within which a hit lands, compared against a rounded angle. With 45, a
	/// target at 44.4 degrees rounds to 44 and counts, while one at 45.2 rounds to 45 and does not.
	/// </summary>
	public float attackAngle=45f;
	public AudioPlayer audioPlayer;
	public enum EnemyType {goblin, orc, cyclop, other}
	protected int id;
	protected string unitName;
	protected string description;
	
	protected int size;
	protected int currentHp;
	protected int totalHp;
	protected int attack;
	protected int range;
	protected float moveSpeed;
	protected float attackRadius;
	protected float physicalArmor;
	protected float magicArmor;
	protected int chaseRadius;
	protected string behaviour;
	protected int goldValue;
	protected int shieldValue;
	
	/// <summary>
	/// Copied from chaseRadius in Init. It is both the distance limit for starting and stopping a
	/// chase and the radius of the detection trigger.
	/// </summary>
	protected int chaseThreshold;
	protected CharacterHealth currentTarget;		
	/// <summary>
	/// Path length to the target. Subclass chase code or GetClosestTarget sets it, and Attack
	/// compares it with attackRadius, so a stale value decides whether the hit lands.
	/// </summary>
	protected float distanceToTarget;	
	protected bool chasing;
	protected bool attacking;
	protected bool stunned;
	public bool configured;
	public bool dead;
	public bool isOnAir;
	public GameObject fxBlood_Light;
	public GameObject fxBlood_Medium;
	public GameObject fxBlood_Death;
	
	/// <summary>
	/// When true, FixedUpdate re-derives chasePlayer and ignorePlayer on every step for behaviour
	/// codes 4 and 5.
	/// </summary>
	protected bool checkForBehaviour;
	protected bool chasePlayer;			// forced to attack player
	protected bool ignorePlayer;		// forced to ignore player
	/// <summary>
	/// Trap ids this unit ignores. SetMonsterAttributes replaces the list with entry 14 of the XML
	/// attributes when that entry exists.
	/// </summary>
	protected List<string> immunityTraps = new List<string>();
	/// <summary>
	/// Traps that currently hold this unit as a target. KillThisEnemy tells each of them to drop
	/// it.
	/// </summary>
	protected List<TrapBehaviour> trapsOnRange = new List<TrapBehaviour>();
	
	public List<Transform> goalPoints = new List<Transform>();
	/// <summary>
	/// Transforms added on trigger enter and removed on leave. Destroyed entries compare equal to
	/// null and are pruned by GetTarget and GetClosestTarget.
	/// </summary>
	public ArrayList charsTargets = new ArrayList();
	public FloatingBar hpFloatingbar;
	public float animationFade = 0.1f;
	public EnemyType myType=EnemyType.other;
	/// <summary>
	/// This class raises code 1 on death, and code 3 on a non-lethal hit when there is no floating
	/// bar.
	/// </summary>
	public delegate void UnitEventDelegate(Enemy unit, int eventCode);
	protected UnitEventDelegate onUnitEvent;	
	
	//components	
	protected Animation animationControl;
	protected NavMeshAgent navAgent;
	protected MovAgent movAgent;
	protected Transform myTransform;
	protected GameObject myGameObject;		
	protected Animator anim;
	protected ThrowableObj throwableObj;
	protected GameObject minimapCircle;	
	protected GameController game;
	
	#region Initializers
	/// <summary>
	/// Must run before Init and ResetEnemy, which use movAgent, throwableObj and minimapCircle
	/// cached here. A missing MovAgent, ThrowableObj, AnimationTrigger or MiniMap_Circle child
	/// throws here.
	/// </summary>
	protected virtual void Awake() {
		game=GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		navAgent=GetComponent<NavMeshAgent>();
		movAgent=GetComponent<MovAgent>();
		movAgent.Init(OnMovEvent);
		myTransform=transform;
		myGameObject=gameObject;
		anim=GetComponent<Animator>();
		throwableObj=GetComponent<ThrowableObj>();
		throwableObj.Init(OnThrowEvent);
		var animTrigger=GetComponent<AnimationTrigger>();
		animTrigger.Init(OnAnimationEvent);
		minimapCircle=myTransform.FindChild("MiniMap_Circle").gameObject;
	}
	
	/// <summary>
	/// Order matters: InitXml must run before currentHp and the trigger radius are set, because
	/// both read values it fills. goalPoints needs at least one entry, since an empty list yields
	/// index 0 and indexing it throws.
	/// </summary>
	public virtual void Init(string enemyId, List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml) {
		
		goalPoints=targets;
		// The integer form of Range excludes the upper bound, so the index falls between 0 and
		// Count-1.
		var rand=UnityEngine.Random.Range(0,goalPoints.Count);
		TriggerArea trigger=GetComponentInChildren<TriggerArea>();
		trigger.Init(OnTriggerEvent, "Player");
		movAgent.MoveTo(goalPoints[rand].position);
		onUnitEvent=callback;
		InitXml(aMonstersXml, enemyId);
		currentHp=totalHp;
		chaseThreshold=chaseRadius;
		trigger.ChangeRadius(chaseThreshold);
		
		// Behaviour codes are strings from the XML. An unlisted code leaves every flag false, the
		// same as code 1.
		switch (behaviour) {
		case "1":
			//"Basic" Do nothing		
			break;
		case "2":
			//Ignores Player
			ignorePlayer=true;
			break;
		case "3":
			//Forces chasing Player
			chasePlayer=true;
			break;
		case "4":
			//move+check(if player life<threshold switch to chase)
			checkForBehaviour=true;
			ignorePlayer=true;
			break;
		case "5":
			//move+check(if own life<threshold switch to ignore)
			checkForBehaviour=true;
			chasePlayer=true;			
			break;
		}
		configured=true;
	}
	
	/// <summary>
	/// Fetches this enemy's attribute values from the given XML through XMLHandler and copies them
	/// into the fields.
	/// </summary>
	private void InitXml(TextAsset aMonstersXml, string idEnemy) {
		XMLHandler xmlHandler = new XMLHandler(aMonstersXml);
		ArrayList attributesValuesList;
		attributesValuesList=xmlHandler.GetUnitAttributesFromXml(idEnemy, "monster");
		SetMonsterAttributes(attributesValuesList); 		
	}	

	/// <summary>
	/// Returns a unit to its starting state: full hp, cleared targets and traps, both agents
	/// enabled, base speed, idle animation and a new random goal point. Assumes Init has already
	/// supplied totalHp, moveSpeed and goalPoints.
	/// </summary>
	public void ResetEnemy() {
		// logic references
		currentTarget=null;
		
		// state references
		allowMove=true;
		allowAttack=true;
		isOnAir=false;
		dead=false;
		currentHp=totalHp;
		distanceToTarget=0;
		charsTargets.Clear();
		chasing=false;
		attacking=false;
		
		stunned=false;
		this.movAgent.enabled=true;
		this.navAgent.enabled=true;
		trapsOnRange.Clear();
		// components reference
		AdjustMoveSpeed(-1);
		throwableObj.Init(OnThrowEvent);
		minimapCircle.SetActive(true);
		AnimateIdle();
		int rand=UnityEngine.Random.Range(0,goalPoints.Count);
		movAgent.MoveTo(goalPoints[rand].position);
	}
	#endregion
	
	protected virtual void FixedUpdate() {
		if (checkForBehaviour) {
			CheckBehaviour();
		}
		// Actual velocity divided by base speed, so 1 means moving at moveSpeed. An agent slowed
		// to half speed gives 0.5.
		float speed=navAgent.velocity.magnitude/moveSpeed;
		anim.SetFloat("Speed", speed);
		if (hpFloatingbar!=null) {
			hpFloatingbar.ChangeAmount(HealthPercent);
		}
	}

    /// <summary>
    /// Assigns the agent's next position to the root position, which replaces the animation's root
    /// motion.
    /// </summary>
    protected virtual void OnAnimatorMove()
    {
        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it's applied.	
            anim.rootPosition = navAgent.nextPosition;
    }
	
	/// <summary>
	/// Code 4 chases only while the current target's health percent is at or below the shared
	/// low-life threshold, and otherwise ignores the player. Code 5 chases until its own health
	/// falls to that threshold, then ignores. Other codes change nothing.
	/// </summary>
	void CheckBehaviour() {
		switch (behaviour) {
		case "4":
			if (currentTarget!=null && currentTarget.HealthPercent <= GameController._lowLifeThreshold) {
				chasePlayer=true;
				ignorePlayer=false;
			} else {
				chasePlayer=false;
				ignorePlayer=true;
			}			
			break;
		case "5":
			if (HealthPercent <= GameController._lowLifeThreshold) {
				ignorePlayer=true;
				chasePlayer=false;
			} else {
				ignorePlayer=false;
				chasePlayer=true;
			}			
			break;
		}		
	}

	#region AttackMethods
	/// <summary>
	/// Runs from animation event 1. The hit lands only if the target is still within attackAngle of
	/// forward and distanceToTarget is within attackRadius. Otherwise the target is dropped so the
	/// next GetTarget picks again.
	/// </summary>
	public virtual void Attack() {
		if (currentTarget!=null) {
			if (IsOnEnemyFront(currentTarget.transform, attackAngle) && distanceToTarget<=attackRadius) {
				currentTarget.OnAttacked(myGameObject, attack);
			} else {
				currentTarget=null;
			}
		}
	}
	
	public bool IsOnEnemyFront(Transform target, float targetAngle) {
		Vector3 targetDir=target.position-myTransform.position;
		float ang=Mathf.Round(Vector3.Angle(targetDir, myTransform.forward));
		if (ang<targetAngle) {
			return true;
		} else {
			return false;
		}
	}
	
	public virtual void KnockDown(int knockTime) {
	}
	
	/// <summary>
	/// The dead guard makes repeat calls do nothing. The method sets stunned and disables both
	/// agents so chase and movement stop, then reports code 1 through the callback set in Init.
	/// Deactivation is left to KillThisEnemy.
	/// </summary>
	public virtual void KillUnit() {
		if (dead) return;
		
		if (hpFloatingbar) {
			hpFloatingbar.DestroyMe();
		}
		dead=true;
		
		// Picks one of two death sounds with equal chance, since the integer Range returns 0 or 1.
		if (UnityEngine.Random.Range(0,2)==0) {
			audioPlayer.PlayAudio(4);
		} else {
			audioPlayer.PlayAudio(5);
		}
		stunned=true;		
		minimapCircle.SetActive(false);
		movAgent.enabled=false;
		navAgent.enabled=false;
		onUnitEvent(this, 1);
		
	}
	
	/// <summary>
	/// Detaches the unit from every trap and from the player's target list. It then deactivates the
	/// object after 3 seconds through Invoke by method name, so the string must match
	/// DeactivateEnemy.
	/// </summary>
	public void KillThisEnemy() {
		foreach (TrapBehaviour trap in trapsOnRange) {
			trap.RemoveEnemyFromTargets(this);
		}
		game.player.RemoveEnemyFromTargets(this);
		Invoke("DeactivateEnemy",3);
	}
	
	void DeactivateEnemy() {
		myGameObject.SetActive(false);
	}

	/// <summary>
	/// Returns true only when this hit kills the unit; a unit already dead takes no more damage.
	/// The knockback from force is applied even when damage is 0, and to a dead unit.
	/// </summary>
	public bool ReceiveDamage(int damage, int force=0, Vector3 sourcePoint=default(Vector3),  bool absoluteDirection=false, bool isTrap=false, string sourceName="") {
		
		// Any positive force stuns and pushes the unit, even with zero damage or on a dead unit.
		if (force>0) {
			AllowAction=false;
			throwableObj.PushObject(force, sourcePoint, absoluteDirection);
		}
		
		if (damage!=0 && !dead) {
			// Severity is the hit as a fraction of hp before the hit. 30 damage on 100 hp gives
			// 0.3, which means light blood and a light hurt. 50 on 100 gives 0.5, which means
			// medium blood and a hurt. Negative damage also passes this check and raises hp.
			float lifePercent=((float)damage/(float)currentHp);
			currentHp-=damage;
			if (currentHp<=0) {
				FxReceiveDamage(3);
				AllowAction=false;
				// The killing push scales at 20 per point of damage and comes on top of any force
				// push above.
				throwableObj.PushObject(damage*20, sourcePoint, absoluteDirection);
				KillUnit();
				AchieveDeath();
				return true;
			} else if (lifePercent<=0.4f) {
				FxReceiveDamage(1);
				AnimateHurt(false);
			} else if (lifePercent>0.4f) {
				FxReceiveDamage(2);
				AnimateHurt(true);
			}
			// Without a floating bar the owner is told through code 3. Otherwise the bar's display
			// time is extended.
			if (hpFloatingbar==null) {
				onUnitEvent(this, 3);
			} else {
				hpFloatingbar.RefreshDuration();
			}
		}
		
		// A hurt sound plays on every call that does not kill, including zero damage and hits on a
		// dead unit.
		if (UnityEngine.Random.Range(0,2)==0) {
			audioPlayer.PlayAudio(2);
		} else {
			audioPlayer.PlayAudio(3);
		}
		return false;
		
		
	}
	
	/// <summary>
	/// Adds 1 to the enemy-deaths achievement trigger. It is called only from the killing hit in
	/// ReceiveDamage.
	/// </summary>
	void AchieveDeath() {
		List<string> boolTriggers =new List<string>();
		boolTriggers.Add(AProperties.enemyDeaths);
		GameController.achievements.UpdateAchievements(boolTriggers, 1);
	}
	
	#endregion
	
	#region Getters & Setters
	public int Id {
		get {
			return id;
		}
	}
	
	public CharacterHealth CurrentTarget {
		get {
			return currentTarget;
		}
	}
	
	public int GoldBonus {
		get {
			return goldValue;
		}
	}
	
	public int ShieldValue {
		get {
			return shieldValue;
		}
	}
	
	public float HealthPercent {
		get {
			// Drops below 0 after overkill: 120 damage on 100 hp gives -0.2.
			return (float)currentHp/(float)totalHp;
		}
	}
	
	public float MoveSpeed {
		get {
			return navAgent.speed;
		}
		set {
			navAgent.speed=value;
		}
	}
	
	/// <summary>
	/// Sets the agent speed to a multiple of the base speed, not of the current speed. 0.5 halves
	/// it and -1 restores the base.
	/// </summary>
	public void AdjustMoveSpeed(float amount) {
		if (amount==-1) {
			navAgent.speed=moveSpeed;
		} else {
			navAgent.speed=moveSpeed*amount;
		}
	}
	
	/// <summary>
	/// Unlike writing allowMove, this also stops or resumes the NavMeshAgent on its path.
	/// </summary>
	public bool AllowMove {
		get {
			return allowMove;
		}
		set {
			allowMove=value;
			if (value) {
				navAgent.Resume();
			} else {
				navAgent.Stop();
			}
		}
	}
	
	/// <summary>
	/// Write-only. False freezes the unit: it blocks movement, sets stunned so subclass chase code
	/// returns early, turns off agent driving in MovAgent and cancels chasing and attacking. True
	/// clears stunned but leaves chasing false, so the chase starts again from detection.
	/// </summary>
	public bool AllowAction {
		set {
			allowMove=value;
			stunned=!value;
			movAgent.NavAgentEnable=value;
			if (!value) {
				chasing=false;
				attacking=false;		
			}
		}
	}
	#endregion	
	
	/// <summary>
	/// Levels 1, 2 and 3 spawn light, medium and death blood at the unit. Any other value spawns
	/// nothing.
	/// </summary>
	protected void FxReceiveDamage(int damageLevel) {
		
		switch (damageLevel) {
		case 1:
			Instantiate(fxBlood_Light,transform.position, transform.rotation);
			break;
		case 2:
			Instantiate(fxBlood_Medium,transform.position, transform.rotation);
			break;
		case 3:
			Instantiate(fxBlood_Death,transform.position, transform.rotation);
			break;
		}
		
	}
	
	#region ChaseActions
	protected virtual void OnStartMovement() {
	}
	
	protected virtual void OnFinishMovement() {
	}

	protected virtual void OnPlayerEnter(Transform target) {
		charsTargets.Add(target);
	}
	
	protected virtual void OnPlayerLeave(Transform target) {
		charsTargets.Remove(target);
	}
	
	/// <summary>
	/// Code 1 comes from the attack animation and applies the hit. Code 6 clears Hurt, but only on
	/// the half of calls where AnimateHurt writes the flag.
	/// </summary>
	public void OnAnimationEvent(int eventCode) {
		switch (eventCode) { //1 - Attack
		case 1:
			Attack();
			break;
		case 6:
			AnimateHurt(false);
			break;
		}
	}

	public void OnMovEvent(int eventCode) {
		switch (eventCode) {
		case 1:
			OnStartMovement();
			break;
		case 2:
			OnFinishMovement();
			break;
		}
	}
	
	/// <summary>
	/// The bool stands for enter (true) or leave (false).
	/// </summary>
	public void OnTriggerEvent(Collider other, bool eventCode) {
		const bool EVENT_ENTER=true;
		const bool EVENT_LEAVE=false;
		switch (eventCode) {
		case EVENT_LEAVE:
			OnPlayerLeave(other.transform);
			break;
		case EVENT_ENTER:
			OnPlayerEnter(other.transform);
			break;
		}		
	}
	
	/// <summary>
	/// Code 1 is the launch. The push direction is turned into local space and negated to feed the
	/// knock blend, so a push along the unit's forward gives a negative Force. Code 2 is the
	/// landing: it is skipped for dead units, and otherwise restores action and heads to the
	/// nearest goal point.
	/// </summary>
	public void OnThrowEvent(int eventCode, Vector3 dir=default(Vector3)) {
		switch (eventCode) {
		case 1:
			isOnAir=true;			
			Vector3 locDir=myTransform.InverseTransformDirection(dir);
			AnimateKnocked(true, -locDir.z, -locDir.x);
			break;
		case 2:
			if (dead)
				return;
			isOnAir=false;
			AnimateKnocked(false);
			AllowAction=true;
			movAgent.MoveTo(GetClosestGoalPoint().position);
			break;
		}
	}
	#endregion
	
	#region AnimationControl
	public void AnimateIdle() {
		anim.SetBool("Knocked",false);
		anim.SetBool("Attack",false);
	}	
	
	public void AnimateWalk() {
		anim.SetFloat("Speed",0.5f);
	}
	
	public void AnimateRun() {
		anim.SetFloat("Speed",1);
	}
	
	public void AnimateAttack(bool doAttack=true) {
		anim.SetBool("Attack",doAttack);
	}
	
	/// <summary>
	/// Airborne units ignore this. Otherwise the flag is written only when rand is 50 to 99, so
	/// both setting and clearing Hurt happen on half of calls.
	/// </summary>
	public void AnimateHurt(bool doHurt=true) {
		if (isOnAir) {
			return;
		}
		int rand = UnityEngine.Random.Range(0,100);
		if (rand>=50) {
			anim.SetBool("Hurt",doHurt);
		}			
	}
		
	/// <summary>
	/// Does nothing while the GameObject is inactive. Hurt, Speed and Attack are cleared before the
	/// knock direction and the Knocked flag are set.
	/// </summary>
	public void AnimateKnocked(bool doKnock, float force=0, float angForce=0) {
		if (!myGameObject.activeSelf) return;
		anim.SetBool("Hurt",false);
		anim.SetFloat("Speed",0);
		anim.SetBool("Attack",false);
		anim.SetFloat("Force",force);
		anim.SetFloat("AngForce",angForce);
		anim.SetBool("Knocked",doKnock);
	}
	#endregion
	#region Utils
	
	/// <summary>
	/// A zero direction is skipped because LookRotation has no facing for it. With turnSpeed 10 and
	/// a 0.02 s fixed step, each call covers 20% of the remaining turn, and only yaw is kept.
	/// </summary>
	public void RotateTowards(Vector3 dir, float turningSpeed) {
		if (dir.Equals(Vector3.zero)) {
			return;
		}
		Quaternion curRot=myTransform.rotation;
		Quaternion desRot=Quaternion.LookRotation(dir);
		curRot=Quaternion.Slerp(curRot, desRot, turningSpeed*Time.fixedDeltaTime);
		Vector3 finalAngles=curRot.eulerAngles;
		finalAngles.z=0;
		finalAngles.x=0;
		curRot=Quaternion.Euler(finalAngles);
		myTransform.rotation=curRot;
	}
	
	/// <summary>
	/// Uses straight-line distance, not path length, and throws on an empty list. It starts from
	/// the first point with a 9999 cap, so if every point is 9999 or farther away the first point
	/// is returned.
	/// </summary>
	public Transform GetClosestGoalPoint() {
		Transform closestGoal=goalPoints[0];
		float minDist=9999;
		foreach (Transform point in goalPoints) {
			if (Vector3.Distance(myTransform.position, point.position)<minDist) {
				closestGoal=point;
				minDist=Vector3.Distance(myTransform.position, point.position);
			}
		}
		return closestGoal;
	}
	
	//Gets the closest target from the list
	public CharacterHealth GetClosestTarget() {
		// Measures by navmesh path length. currentTarget is kept when no listed target is nearer
		// than 9999. Null entries are collected and removed after the loop, because removing from
		// the ArrayList while enumerating it throws.
		distanceToTarget=9999;
		CharacterHealth tempTarget=currentTarget;
		ArrayList deadPlayers=new ArrayList();
		foreach (Transform target in charsTargets) {
			if (target==null)  { //In case the target gets killed and was on the enemy range
				deadPlayers.Add(target);
				continue;
			}
			
			float tempDist=CalculatePathLength(target.position);
			if (tempDist<distanceToTarget) {
				distanceToTarget=tempDist;
				tempTarget=target.GetComponent<CharacterHealth>();
			}
		}
		foreach (Transform deadTarget in deadPlayers) {
			charsTargets.Remove(deadTarget);
		}
		return tempTarget;
	}
	
	//Gets the most threaten target from the list
	public CharacterHealth GetTarget() {
		// Picks the highest threat, starting from currentTarget. A tie keeps the current target,
		// and the current target stays chosen even after it has left charsTargets.
		CharacterHealth tempTarget=currentTarget;
		ArrayList deadPlayers=new ArrayList();
		foreach (Transform target in charsTargets) {
			if (target==null)  { //In case the target gets killed and was on the enemy range
				deadPlayers.Add(target);
				continue;
			}
			CharacterHealth tempChar=target.GetComponent<CharacterHealth>();
			if (tempTarget==null) {
				tempTarget=tempChar;
			} else if (tempChar.threat>tempTarget.threat){
				tempTarget=tempChar;
			}			
		}
		foreach (Transform deadTarget in deadPlayers) {
			charsTargets.Remove(deadTarget);
		}
		return tempTarget;
	}
	
	/// <summary>
	/// Sums the segments from the unit through each path corner to the target. With the agent
	/// disabled the path has no corners, so the result is the straight distance from the unit to
	/// the target.
	/// </summary>
	protected float CalculatePathLength(Vector3 targetPosition) {
    // Create a path and set it based on a target position.
		NavMeshPath path = new NavMeshPath();
		if (navAgent.enabled) {
			navAgent.CalculatePath(targetPosition, path);
		}
 
    // Create an array of points which is the length of the number of corners in the path + 2.
		Vector3[] allWayPoints = new Vector3[path.corners.Length + 2];
 
    // The first point is the enemy's position.
    	allWayPoints[0] = transform.position;
 
    // The last point is the target position.
    	allWayPoints[allWayPoints.Length - 1] = targetPosition;
 
	    // The points inbetween are the corners of the path.
		for(int i = 0; i < path.corners.Length; i ++)
			{
				allWayPoints[i + 1] = path.corners[i];
			}
 
	    // Create a float to store the path length that is by default 0.
		float pathLength = 0;
 
	    // Increment the path length by an amount equal to the distance between each waypoint and the next.
		for(int i = 0;  i < allWayPoints.Length - 1; i ++)
			{
				pathLength += Vector3.Distance(allWayPoints[i], allWayPoints[i + 1]);
			}
 
    	return pathLength;
	}
	
	/// <summary>
	/// Matches by exact, case-sensitive string equality.
	/// </summary>
	public bool IsImmuneToTrap(string trapId) {
		foreach (string immune in immunityTraps) {
			if (immune==trapId) {
				return true;
			}
		}
		return false;
		
	}
	
	/// <summary>
	/// Paired with RemoveTrapOnRange. The list lets KillThisEnemy detach the unit from every trap.
	/// </summary>
	public void AddTrapOnRange(TrapBehaviour trap) {
		trapsOnRange.Add(trap);
	}
	
	public void RemoveTrapOnRange(TrapBehaviour trap) {
		trapsOnRange.Remove(trap);
	}
	#endregion
	
	/// <summary>
	/// The list is positional: 0 id, 1 name, 2 description, 3 size, 4 hp, 5 attack, 6 move speed, 7
	/// attack radius, 8 physical armor, 9 magic armor, 10 chase radius, 11 behaviour code, 12 gold,
	/// 13 shield, and optionally 14 an immunity list. Integers parse with the current culture and
	/// floats with the invariant one, so decimals need a dot, and bad text throws FormatException.
	/// </summary>
	public void SetMonsterAttributes(ArrayList attributesValuesList) {
		id=int.Parse((string)attributesValuesList[0]); 
		unitName=((string)attributesValuesList[1]); 
		description=((string)attributesValuesList[2]); 		
		size=int.Parse((string)attributesValuesList[3]);
		behaviour=((string)attributesValuesList[11]);
		totalHp=int.Parse((string)attributesValuesList[4]);		
		attack=int.Parse((string)attributesValuesList[5]); 		
		moveSpeed=float.Parse((string)attributesValuesList[6], CultureInfo.InvariantCulture); 		
		attackRadius=float.Parse((string)attributesValuesList[7], CultureInfo.InvariantCulture); 		
		chaseRadius = int.Parse((string) attributesValuesList[10]);	 
		goldValue = int.Parse((string) attributesValuesList[12]);	 
		shieldValue = int.Parse((string) attributesValuesList[13]);	 
		
		physicalArmor=float.Parse((string) attributesValuesList[8], CultureInfo.InvariantCulture); 		
		magicArmor=float.Parse((string) attributesValuesList[9], CultureInfo.InvariantCulture); 
		if (attributesValuesList.Count>=15) {
			immunityTraps=attributesValuesList[14] as List<string>;
		}
		// Refills hp and sets the agent speed, so calling this on a live unit fully heals it.
		currentHp=totalHp;
		navAgent.speed=moveSpeed;
	}	
	
}

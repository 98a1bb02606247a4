/*
 * A suicide enemy that chases like the other subclasses but explodes once the target is within
 * attack radius. The explosion spawns explosion and death-blood effects, hides the child
 * GoblinKamikaze model and hits the target once with the attack value. It also knocks a Player
 * down for 2 seconds and then kills this unit through KillUnit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyKamikaze : Enemy {
	
	public GameObject goblinPrefab;
	public GameObject explosionPrefab;	
	
	#region Initializers
	public override void Init(string enemyId, List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml) {
		base.Init(enemyId, targets, callback, aMonstersXml);
		// Replaces the inspector value with the child named GoblinKamikaze, and throws if that
		// child is missing.
		goblinPrefab=myTransform.FindChild("GoblinKamikaze").gameObject;
	}
	#endregion
	
	#region Updaters	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		ChaseTarget();
	}
	#endregion
	
	#region AttackMethods
	public override void Attack() {
		base.Attack();
		if (UnityEngine.Random.Range(0,2)==0) {
			audioPlayer.PlayAudio(0);
		} else {
			audioPlayer.PlayAudio(1);
		}
	}	
	
	public override void KnockDown(int knockTime) {
		base.KnockDown(knockTime);
		StartCoroutine(KnockDownRoutine(knockTime));
	}
	
	private IEnumerator KnockDownRoutine(int knockTime) {
		AllowAction=false;
		AnimateKnocked(true);
		yield return new WaitForSeconds(knockTime);
		if (dead) {
			yield break;
		}
		AnimateKnocked(false);
		AllowAction=true;
		movAgent.MoveTo(GetClosestGoalPoint().position);
	}
	
	public override void KillUnit() {
		base.KillUnit();
	}
	#endregion
	
	#region ChaseActions
	private void ChaseTarget() {
		if (stunned) {
			return;
		}
		currentTarget=GetTarget();
		if (currentTarget==null) {
			return;
		}
		distanceToTarget=CalculatePathLength(currentTarget.myTransform.position);
		if (!chasing) {
			// Binds as (close and alive and not ignoring) or chasePlayer, so a forced chase starts
			// regardless of distance or target health.
			if (distanceToTarget<chaseThreshold && currentTarget.IsAlive && !ignorePlayer || chasePlayer) {
				// if the player is close and is alive -> CHASE
				chasing=true;
			}
		} else {
			if ((distanceToTarget>chaseThreshold && !chasePlayer) || !currentTarget.IsAlive || (ignorePlayer && !chasePlayer)) {
				// if player is out of range OR is dead -> STOP  
				chasing=false;
				attacking=false;
				AnimateIdle();
				movAgent.StopMovement();
				if (allowMove) movAgent.MoveTo(GetClosestGoalPoint().position);
			} else if (distanceToTarget<attackRadius) {
				// Explodes on the same step the target comes in range. stunned, and the dead flag
				// set by KillUnit, stop later steps from exploding again.
				if (!attacking) {
					GameObject goblin=goblinPrefab;
					GameObject explosion=(GameObject)Instantiate(explosionPrefab, myTransform.position, myTransform.rotation);
					Instantiate(fxBlood_Death,myTransform.position, myTransform.rotation);
					goblin.SetActive(false);
					// Damage goes straight to OnAttacked with this object as the source, skipping
					// the facing and range checks in Enemy.Attack.
					currentTarget.OnAttacked(gameObject, attack);
					Player player=currentTarget.GetComponent<Player>();
					if (player!=null) {
						player.KnockDown(2);
					}
					stunned=true;
					KillUnit();
					return;					
				} 
				Vector3 dir=currentTarget.myTransform.position-myTransform.position;
				RotateTowards(dir, turnSpeed);
				
			} else {				
				// else, CHASE
				attacking=false;
				AnimateAttack(false);
				if (allowMove) movAgent.MoveTo(currentTarget.myTransform.position, attackRadius);	
			}
		}
	}
	
	#endregion
}

/*
 * A giant enemy that runs a chase-and-attack state machine after the base FixedUpdate on every
 * step. Its attack applies the base hit, plays one of two sounds, spawns fxAttack and ends the
 * attack at once. Knockdowns run a timed coroutine that sends the unit back to its nearest goal
 * point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyGiant : Enemy {
	
	public GameObject fxAttack;
	
	#region Initializers
	
	public override void Init(string enemyId, List<Transform> targets, UnitEventDelegate callback, TextAsset aMonstersXml) {
		base.Init(enemyId, targets, callback, aMonstersXml);
	}
	#endregion
	
	#region Updaters	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		ChaseTarget();
	}
	#endregion
	
	#region AttackMethods
	/// <summary>
	/// Runs from the animation event. Clearing attacking here lets ChaseTarget begin the next
	/// swing.
	/// </summary>
	public override void Attack() {
		base.Attack();
		if (UnityEngine.Random.Range(0,2)==0) {
			audioPlayer.PlayAudio(0);
		} else {
			audioPlayer.PlayAudio(1);
		}
		Instantiate(fxAttack,myTransform.position,myTransform.rotation);
		attacking=false;
		AnimateAttack(false);
	}	
	
	public override void KnockDown(int knockTime) {
		base.KnockDown(knockTime);
		StartCoroutine(KnockDownRoutine(knockTime));
	}
	
	/// <summary>
	/// If the unit was killed while down, the routine ends without reviving it.
	/// </summary>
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
	/// <summary>
	/// Starts an attack only within a third of attackAngle, for example 15 of 45 degrees, and turns
	/// toward the target until then. While an attack is under way the unit neither moves nor
	/// rotates. The start condition binds as (close and alive and not ignoring) or chasePlayer, so
	/// a forced chase begins even for a far or dead target.
	/// </summary>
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
			if (distanceToTarget<chaseThreshold && currentTarget.IsAlive && !ignorePlayer || chasePlayer) {
				// if the player is close and is alive -> CHASE
				chasing=true;
			}
		} else {
			if ((distanceToTarget>chaseThreshold && !chasePlayer) || !currentTarget.IsAlive || (ignorePlayer && !chasePlayer)) {
				// if player is out of range OR is dead -> STOP  
				chasing=false;
				AnimateIdle();
				movAgent.StopMovement();
				if (allowMove) movAgent.MoveTo(GetClosestGoalPoint().position);
			} else if (distanceToTarget<attackRadius) { 
				// if player is close -> ATTACK
				if (!attacking) {
					if (IsOnEnemyFront(currentTarget.transform, attackAngle/3)) {
						attacking=true;
						movAgent.StopMovement();
						movAgent.NavAgentRotation=false;
						AnimateAttack(true);
					} else {
						Vector3 dir=currentTarget.myTransform.position-myTransform.position;
						RotateTowards(dir, turnSpeed);
					}
				}
			} else {
				// else, CHASE
				if (!attacking && allowMove) {
					movAgent.MoveTo(currentTarget.myTransform.position, attackRadius);
				}
			}
		}
	}
	
	#endregion
}

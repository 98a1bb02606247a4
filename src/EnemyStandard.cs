/*
 * A standard melee enemy. After the base FixedUpdate it chases the highest-threat target, stops
 * and starts the attack animation within attackRadius, and keeps turning to face the target while
 * in range. The hit lands when the animation event calls Attack, which adds one of two attack
 * sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyStandard : Enemy {
	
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
	public override void Attack() {
		base.Attack();
		if (UnityEngine.Random.Range(0,2)==0) {
			audioPlayer.PlayAudio(0);
		} else {
			audioPlayer.PlayAudio(1);
		}
	}	
	
	/// <summary>
	/// Ignored while stunned, so a unit that is already knocked, thrown or dead is not knocked
	/// again.
	/// </summary>
	public override void KnockDown(int knockTime) {
		base.KnockDown(knockTime);
		if (stunned) {
			return;
		}
		StartCoroutine(KnockDownRoutine(knockTime));
	}
	
	/// <summary>
	/// Waits one more second after clearing Knocked before action returns. With knockTime 2 the
	/// unit stays stunned for 3 seconds.
	/// </summary>
	private IEnumerator KnockDownRoutine(int knockTime) {
		AllowAction=false;
		AnimateKnocked(true);
		yield return new WaitForSeconds(knockTime);
		AnimateKnocked(false);
		yield return new WaitForSeconds(1);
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
				// The attack starts once per entry into range. Leaving range clears attacking and
				// the Attack flag, so the next entry starts a new attack.
				if (!attacking) {
					movAgent.StopMovement();
					movAgent.NavAgentRotation=false;
					AnimateAttack(true);
					attacking=true;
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

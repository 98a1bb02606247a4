/*
 * Melee hero built on Player. The trigger-area enter and leave hooks maintain enemyTargets, and
 * animation event 1 of an attack damages every live target within cleaveAngle of the facing
 * direction. Skill1 is a charge: it damages and knocks down each current target, and while
 * charging stays set, until animation event 4, each enemy that enters is hit as well. Skill2 runs
 * BattleFrenzy, during which FixedUpdate deals accumulated damage to all targets and counts kills
 * for achievements. Enemies the frenzy kills, and those the cleave finds dead, are removed from
 * enemyTargets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerWarrior : Player
{
	/// <summary>
	/// Subtracted from the skill's range in Start to give the ChargeCtrl value for the charge
	/// animation.
	/// </summary>
	public int			chargeStartRange;

	public float		cleaveAngle = 60f;
	public int			knockdownForce = 150;

	private bool 		charging;
	protected bool 		onFrenzy;
	/// <summary>
	/// Frenzy damage carried between physics steps until at least 3 can be dealt as a whole number.
	/// </summary>
	private float		stackingDmg;

	/// <summary>
	/// Reset when BattleFrenzy starts, and passed as the amount to the frenzy achievements.
	/// </summary>
	private int 		frenzyKills;

	private bool		preparingForCharge;
	private float		chargeRangeAmp;
	private int			chargeKnockdownTime;

	protected override void Start(){
		base.Start();
		fxTrigger.frenzyTime = skill2.GetDuration();

		// A skill range of 15 with chargeStartRange 5 gives (15 - 5) * 0.2 = 2; a range below
		// chargeStartRange gives a negative value.
		chargeRangeAmp = (skill1.GetRange() - this.chargeStartRange) * 0.2F;
		// Applied to enemies that enter while charging, whereas enemies already in range get a
		// fixed 2.
		chargeKnockdownTime = skill1.GetEffectValue();
	}

	protected override void Update(){
		base.Update ();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(onFrenzy){
			// Copies are iterated so enemyTargets can change during and after the pass without
			// breaking the enumeration.
			List<Enemy> targetsCopy = new List<Enemy>(enemyTargets);
			List<Enemy> deathList = new List<Enemy>();
			// With skill damage 50 and a 0.02 s step, 1 is added per step, so on every third step
			// each live target takes 3 and the pool drops back to 0.
			stackingDmg += (skill2.GetDamage() * Time.fixedDeltaTime);
			
			foreach (Enemy target in targetsCopy){
				if(target == null) continue;
				if(target.dead) continue;

				// Each hit deals the rounded total built up, and afterwards that amount is taken away.
				if(stackingDmg >= 3f) {
					if(target.ReceiveDamage(Mathf.RoundToInt(stackingDmg)))
					{
						// Killed targets get a second, zero-damage call that carries
						// knockdownForce and the player's position.
						target.ReceiveDamage(0, knockdownForce, myTransform.position);
						deathList.Add(target);
						frenzyKills++;
					}
				}
			}

			foreach (Enemy unit in deathList) if (enemyTargets.Contains(unit)) enemyTargets.Remove(unit);
			// The amount is subtracted once per step, not once per target, so every target hit in
			// a step takes the same amount; 3.4 rounds to 3 and leaves 0.4, while 3.6 rounds to 4
			// and leaves -0.4.
			if(stackingDmg >= 3f) stackingDmg -= Mathf.RoundToInt(stackingDmg);
		}

		// A dead current target is cleared only outside a skill animation.
		if(currentTarget != null && (!animatingSkill) && currentTarget.dead){
			currentTarget = null;
		}
	}

	public override void Attack()
	{
		// The base Attack effect fires even when attacks are locked.
		base.Attack();
		
		if(allowAttack){
			AnimateAttack(true);
			ChooseTargetToAttack();

			// The hero snaps to face the target only when not moving, so the heading of a move is
			// kept.
			if(currentTarget != null && currentAction != Action.Moving){
				transform.LookAt(currentTarget.transform.position);
			}
		}
	}

	public void ChooseTargetToAttack()
	{
		if(!allowAttack) return;
		if(enemyTargets.Count > 0){
			// The first entry in enemyTargets is chosen; a null first entry leaves currentTarget
			// as it was.
			Enemy target = enemyTargets[0];
			if(target != null) currentTarget = target;
		}
	}

	private void DoAttack()
	{
		List<Enemy> enemiesReceiveDamage = GetEnemiesOnCleave();
		// The slash sound plays only when at least one enemy is hit, and each enemy takes the full
		// attack value with zero force.
		if(enemiesReceiveDamage.Count > 0) audioPlayerFx.PlayAudio((int) AudioPlayer.SfxClips.SwordSlash);
		foreach (Enemy target in enemiesReceiveDamage){
			target.ReceiveDamage(attack, 0, myTransform.position);
		}
		return;
	}

	public List<Enemy> GetEnemiesOnCleave(){
		List<Enemy> enemiesConnected = new List<Enemy>();
		List<Enemy> deathList = new List<Enemy>();
		// Null entries are skipped and stay in the list; dead ones are removed from enemyTargets
		// below, so each cleave also prunes the list.
		foreach (Enemy target in enemyTargets){
			if(target == null) continue;
			if(target.dead) deathList.Add(target);
			else if(IsOnPlayerFront(target)) enemiesConnected.Add(target);
		}

		// caso a lista de mortos nao seja vazia por algum motivo, limpa tudo.
		foreach (Enemy unit in deathList) {
			if(enemiesConnected.Contains(unit)) enemiesConnected.Remove(unit);
			if(enemyTargets.Contains(unit)) enemyTargets.Remove(unit);
		}

		return enemiesConnected;
	}

	public bool IsOnPlayerFront(Enemy target){
		Vector3 dir = target.transform.position - myTransform.position;
		// The angle is rounded to a whole degree and compared strictly, so with cleaveAngle 60 an
		// enemy at 59.4 degrees is hit and one at 59.6 is not.
		float angle = Mathf.Round(Vector3.Angle(dir, myTransform.forward));
		if(angle < cleaveAngle) return true;
		else return false;
	}

	public override bool AllowSkill1(){
		// Checks run in this order: locked, cooling down, mana, attack lock, skill animation; a
		// cost equal to the current mana passes.
		if(!skill1Unlocked) return false;
		if(cdSkill1 > 0) return false;
		if(skill1.GetMPcost() > charHealth.ManaPoints) return false;
		if(!allowAttack) return false;
		if(animatingSkill == true) return false;
		return true;
	}

	public override bool AllowSkill2(){
		if(!skill2Unlocked) return false;
		if(cdSkill2 > 0) return false;
		if(skill2.GetMPcost() > charHealth.ManaPoints) return false;
		if(!allowAttack) return false;
		if(animatingSkill == true) return false;
		return true;
	}

	public override void Skill1(){
		if(AllowSkill1() == false) return;

		audioPlayerVoice.PlayAudio((int) AudioPlayer.VoiceClips.Warrior_Charge);
		audioPlayerFx.PlayAudio((int) AudioPlayer.SfxClips.ComicRun);

		// These flags stay set until OnSkill1Finish runs on animation event 4, blocking attacks,
		// movement and further skills.
		animatingSkill = true;
		cdSkill1 = skill1.GetCooldown();

		charHealth.ManaPoints -= skill1.GetMPcost();

		allowAttack = false;
		allowMove = false;
		
		// A copy of enemyTargets, since a kill removes the enemy from it during the loop.
		List<Enemy> targets = new List<Enemy>(enemyTargets);
		
		List<Enemy> deathList = new List<Enemy>();

		// The achievement amount is the number of copied targets, including any null or dead
		// entries that are skipped below.
		AchieveSkill1(targets.Count);

		if(targets.Count > 0){
			foreach (Enemy target in targets){
				if(target == null) continue;
				if(target.dead) continue;

				bool didDie = target.ReceiveDamage(skill1.GetDamage());
				if(didDie) deathList.Add(target);

				// Every live target is knocked down for 2, whether or not the hit killed it.
				target.KnockDown(2);
			}

			foreach (Enemy unit in deathList) if(enemyTargets.Contains(unit)) enemyTargets.Remove(unit);
		}

		// While this is true, OnEnemyEnter damages and knocks down each enemy that enters.
		charging = true;

		AnimateSkill1();
		
		// send event on attack
		if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.Skill1);
	}
	
	public override void Skill2(){

		if(AllowSkill2() == false) return;

		audioPlayerVoice.PlayAudio((int) AudioPlayer.VoiceClips.Warrior_Frenzy);

		cdSkill2 = skill2.GetCooldown();
		animatingSkill = true;

		charHealth.ManaPoints -= skill2.GetMPcost();

		// Only attacks are locked during the frenzy; movement stays allowed.
		allowAttack = false;

		StartCoroutine("BattleFrenzy");
		
		// send event on attack
		if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.Skill2);
	}

	IEnumerator BattleFrenzy()
	{
		AnimateSkill2(true);
		// Agent rotation is off for the frenzy and is turned back on when it ends.
		movAgent.NavAgentRotation = false;
		onFrenzy = true;
		frenzyKills = 0;
		
		// Invulnerability is granted only when the unique effect is exactly "invulnerability", but
		// it is cleared after the wait in every case.
		if(skill2.GetUniqueEffect() == "invulnerability"){
			charHealth.invulnerable = true;
		}
		
		float duration = skill2.GetDuration();
		yield return new WaitForSeconds(duration);
		charHealth.invulnerable = false;
		onFrenzy = false;

		AchieveSkill2(); // waaarrior frenzy achievement and frenzy kills

		allowAttack = true;
		animatingSkill = false;

		AnimateSkill2(false);
		
		movAgent.NavAgentRotation = true;
	}

	private void AchieveSkill1(int amount){
		List<string> achievements = new List<string>();
		achievements.Add(AProperties.warriorCharge);
		achievements.Add(AProperties.enemyStun);
		// Both achievement keys receive the same amount.
		GameController.achievements.UpdateAchievements(achievements, amount);
	}

	private void AchieveSkill2(){
		List<string> achievements = new List<string>();
		achievements.Add(AProperties.warriorFrenzy);
		achievements.Add(AProperties.frenzyKills);
		GameController.achievements.UpdateAchievements(achievements, frenzyKills);
	}

	protected override void OnEnemyEnter(Enemy enemy){
		base.OnEnemyEnter(enemy);
		// Each entering enemy is appended, so the list keeps the entry order that
		// ChooseTargetToAttack relies on.
		enemyTargets.Add(enemy);

		if(charging)
		{
			enemy.ReceiveDamage(skill1.GetDamage());
			enemy.KnockDown(this.chargeKnockdownTime);
		}
	}

	protected override void OnEnemyLeave(Enemy enemy){
		base.OnEnemyLeave(enemy);
		
		enemyTargets.Remove(enemy);
	}
	 
	protected override void OnStartMovement(){
		base.OnStartMovement();
		AnimateRun();

		// Attack reads currentAction to decide whether to turn toward the target.
		currentAction = Action.Moving;
	}

	protected override void OnFinishMovement(){
		base.OnFinishMovement();
		AnimateIdle();
		
		currentAction = Action.Idle;
	}

	public override void RemoveEnemyFromTargets(Enemy target)
	{
		base.RemoveEnemyFromTargets(target);
	}
	
	public override void OnAnimationEvent(int eventCode){
		base.OnAnimationEvent(eventCode);

		switch (eventCode) {
		case 1 : // pra quando atacar
			DoAttack();
			// The third and later steps of the attack sequence use the medium voice clip.
			if (anim.GetInteger("AttackSequencer") >= 3){
				audioPlayerVoice.PlayAudio((int) AudioPlayer.VoiceClips.Warrior_AttackMedium);
			} else {
				audioPlayerVoice.PlayAudio((int) AudioPlayer.VoiceClips.Warrior_Attack);
			}
			break;

		case 2 : // pra quando morrer
			break;

		case 3 :
			OnSkill1Start();
			break;

		case 4 :
			OnSkill1Finish();
			break;
		case 5 :
			break;
		}
	}

	public override void OnDeath()
	{
		base.OnDeath();
		
		audioPlayerVoice.PlayAudio((int) AudioPlayer.VoiceClips.Warrior_Death);

		// KnockDownRoutine stops early once the player is dead, so these locks hold until Respawn.
		allowMove = false;
		allowAttack = false;

		currentTarget = null;
		AnimateKnocked(true);

	}

	private void OnSkill1Start()
	{
		// Clearing IsCharge and stopping the agent ends the charge's travel; charging stays true
		// until event 4.
		anim.SetBool("IsCharge", false);
		movAgent.StopMovement();
	}

	private void OnSkill1Finish()
	{
		allowMove = true;
		allowAttack = true;
		charging = false;
		animatingSkill = false;
	}

	public override void Respawn()
	{
		base.Respawn();

		// These steps run whether or not the base call found the player dead.
		AnimateIdle();

		game.camMove.Follow(true);
		charHealth.Reset();
		allowMove = true;
		allowAttack = true;

		fxTrigger.OnKnockedExit();

		AnimateKnocked(false);
	}


	//--- ANIMATIONS --//
	public override void AnimateAttack(bool doAttack){
		base.AnimateAttack(doAttack);
		if(animatingSkill) return;
		
		if(increaseAtkSpeed){
			// The value 1.35 is used while increaseAtkSpeed is set.
			anim.SetFloat("AttackSpeed", 1.35f);
		}else{
			anim.SetFloat("AttackSpeed", 1f);
		}
		if(doAttack){
			// AttackInputs goes up by one on every attack request.
			anim.SetInteger ("AttackInputs", anim.GetInteger ("AttackInputs")+1);
			anim.SetBool("Attack", true);
		}
	}
	
		public void AnimateSkill1(){
		anim.SetBool("Attack", false);
		// ChargeCtrl gets the value computed in Start from the skill range.
		anim.SetFloat("ChargeCtrl", chargeRangeAmp);
		anim.SetBool("IsCharge", true);
	}
	
	public void AnimateSkill2(bool doActive){
		// Speed and Attack are cleared so the frenzy state is not mixed with running or attacking.
		anim.SetFloat("Speed", 0f);
		anim.SetBool("Attack", false);
		anim.SetBool("IsFrenzy", doActive);
	}
    
}

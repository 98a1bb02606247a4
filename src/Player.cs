/*
 * Base behaviour for the player's hero. Awake caches components and registers OnMovEvent with
 * MovAgent. Init fills stats from XML and PlayerPrefs, sizes the child trigger sphere to
 * attackRadius and registers the trigger, animation and health callbacks, and it must run before
 * health values are read. Update ticks the three cooldown timers down unless the game is paused.
 * Subclasses override the virtual hooks for skills, enemy enter and leave, movement, attacks and
 * animation, share protected state such as enemyTargets, allowMove and allowAttack, and announce
 * effects through onTriggerEvent with FxTrigger.FxCode values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class Player : MonoBehaviour
{
	public AudioPlayer			audioPlayerFx;
	public AudioPlayer			audioPlayerVoice;
	public bool					stunned;
	public bool					playerHold;
	public Enemy				currentTarget;

	protected string id;
	protected string unitName;
	protected string description;
	protected string size;
	protected int attack;
	protected int range;
	protected float moveSpeed;
	protected float armor;
	protected int totalHp;
	protected int totalMp;
	protected float manaRegenRate;
	protected string skillId1;
	protected string skillId2;
	protected float cdSkill1;
	protected float cdSkill2;
	protected float cdSkill1Total;
	protected float cdSkill2Total;
	protected float cdGlobal;
	/// <summary>
	/// Divisor of CooldownGlobalAmplitude, so it must stay non-zero.
	/// </summary>
	protected float cdGlobalTotal = 2f;
	protected ArrayList effectControlArray;
	protected ArrayList auxEffectArray;

	protected Skill skill1 = new Skill();
	protected Skill skill2 = new Skill();

	protected Action currentAction;
	public bool animatingSkill;
	protected bool allowMove = true;
	public bool allowAttack = true;
	protected bool damageChanged;
	protected bool speedChanged;

	public enum Action {Idle, Moving, Attacking, Knocked, Dead};

	protected float animationFade = 0.1f;
	public float turnSpeed = 10f;
	public List<Enemy> enemyTargets = new List<Enemy>();
	protected float attackRadius;

	protected Vector3 startPos;

	public bool actionDown;
	public bool increaseAtkSpeed;

	protected bool skill1Unlocked = true;
	protected bool skill2Unlocked = true;

	/// <summary>
	/// Listeners receive the player object and an FxTrigger.FxCode cast to int; each raise checks
	/// for null first.
	/// </summary>
	public delegate void EventTriggerCallback (GameObject obj, int eventCode);
	public EventTriggerCallback onTriggerEvent;

	[HideInInspector]
	public MovAgent movAgent;
	
	protected GameController game;
	protected Animator anim;
	protected Collider myCollider;
	protected Transform myTransform;
	protected GameObject myGameObject;
	protected FxTrigger fxTrigger;
	protected CharacterHealth charHealth;

	/// <summary>
	/// MovAgent must be present, since its Init is called here; myTransform and myGameObject are
	/// cached for later use.
	/// </summary>
	void Awake(){
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		anim = GetComponent<Animator>();
		movAgent = GetComponent<MovAgent>();
		fxTrigger = GetComponent<FxTrigger>(); 
		movAgent.Init(OnMovEvent);
		myTransform = transform;
		myCollider =  GetComponent<Collider>();
		myGameObject = gameObject;
	}

	protected virtual void Start(){
		// PlayerPrefs.GetInt gives 0 for a missing key, so a hero with no saved status has both
		// skills locked; any non-zero value keeps them unlocked.
		int skl1Unlocked = PlayerPrefs.GetInt(PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()));
		int skl2Unlocked = PlayerPrefs.GetInt(PrefsKeys.Skill2StatusByHero(CharController.heroId.ToString()));
		if (skl1Unlocked == 0) {
			skill1Unlocked = false;
		} 
		if (skl2Unlocked == 0) {
			skill2Unlocked = false;
		} 
	}

	public void Init(TextAsset skillsXml, TextAsset heroesXml)
	{
		// Must run first, because attackRadius, totalHp, totalMp and manaRegenRate used below come
		// from the XML.
		InitXml(skillsXml, heroesXml);
		
		TriggerArea tArea = GetComponentInChildren<TriggerArea>();

		tArea.Init(OnTriggerEvent, "Enemy");
		SphereCollider collider =  tArea.GetComponent<SphereCollider>();
		// The sphere's radius decides which enemies reach OnTriggerEvent, and so which enemies end
		// up in enemyTargets.
		collider.radius = attackRadius;

		AnimationTrigger animTr = GetComponent<AnimationTrigger>();
		animTr.Init(OnAnimationEvent);

		startPos = myTransform.position;

		charHealth = GetComponent<CharacterHealth>();
		charHealth.Init(OnCharHealthEvent, totalHp, totalMp, manaRegenRate);
	}

	public void InitXml(TextAsset skillsXml, TextAsset heroesXml)
	{
		// Instancia o parser e busca os atributos do personagem (hero)
		XMLHandler xmlParser = new XMLHandler(heroesXml);
		// SetHeroAttributes reads this list by position, so its order must match the layout used
		// there.
		ArrayList arrayHeroAttributes = xmlParser.GetUnitAttributesFromXml("1", "hero");

		SetHeroAttributes(arrayHeroAttributes);

		// Busca os atributos da skill 1
		int skill1Lvl = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 1));
		int skill2Lvl = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 2));
		int skill3Lvl = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 3));
		int skill4Lvl = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 4));
		int skill5Lvl = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill1Id, 5));
		skill1.Init(skillId1, skillsXml, skill1Lvl, skill2Lvl, skill3Lvl, skill4Lvl, skill5Lvl);

		// Busca os atributos da skill 2
		int skill1Lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 1));
		int skill2Lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 2));
		int skill3Lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 3));
		int skill4Lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 4));
		int skill5Lvl2 = PlayerPrefs.GetInt(PrefsKeys.SkillLevel(CharController.heroSkill2Id, 5));
		skill2.Init(skillId2, skillsXml, skill1Lvl2, skill2Lvl2, skill3Lvl2, skill4Lvl2, skill5Lvl2);

		// A skill cooldown of zero keeps 1, since the amplitude properties would divide by zero and
		// return NaN.
		cdSkill1Total = 1f;
		cdSkill2Total = 1f;


		if(skill1.GetCooldown() > 0) cdSkill1Total = skill1.GetCooldown();
		if(skill2.GetCooldown() > 0) cdSkill2Total = skill2.GetCooldown();
	}

	protected virtual void Update()
	{
		if(GameController.isPaused) return;

		// Each timer is clamped at 0 so the amplitude properties never go negative; with 0.01 left
		// and a 0.016 s frame the timer reaches -0.006 and is stored as 0.
		if(cdSkill1 > 0){
			cdSkill1 -= Time.deltaTime;
			if(cdSkill1 < 0) cdSkill1 = 0;
		}
		if(cdSkill2 > 0){
			cdSkill2 -= Time.deltaTime;
			if(cdSkill2 < 0) cdSkill2 = 0;
		}
		if(cdGlobal > 0){
			cdGlobal -= Time.deltaTime;
			if(cdGlobal < 0) cdGlobal = 0;
		}
	}

	protected virtual void FixedUpdate()
	{
		// Only the pause check; subclasses call this before their own physics work.
		if(GameController.isPaused) return;
	}

	/*----------------- FUNÇÕES PUBLICAS ------------------- */

	public void MoveTo(Vector3 targetPos)
	{
		if(!allowMove) return;

		// Manual movement drops the current target.
		currentTarget = null;

		// The third argument is false while a skill animation is playing.
		movAgent.MoveTo(targetPos, 0f, !animatingSkill);
	}

	public bool NavAgentEnable {
		set{
			// The agent flag and the component's enabled state are always set together.
			movAgent.NavAgentEnable = value;
			movAgent.enabled = value;
		}
	}

	public bool AllowMove {
		get{
			return allowMove;
		}
		set{
			allowMove = value;
			// Switching off also runs OnFinishMovement and stops the agent; code that writes the
			// field directly, as KnockDownRoutine does, skips these calls.
			if(!value){
				OnFinishMovement();
				movAgent.StopMovement();
			}
		}
	}

	public float MoveSpeed {
		get {return moveSpeed;}
	}

	public int AttackDamage {
		get {return attack;}
		set {attack = value;}
	}

	/// <summary>
	/// Fraction of the cooldown left: 1 just after use and 0 when ready, so 3 s left of 8 gives
	/// 0.375.
	/// </summary>
	public float CooldownSkill1Amplitude { 
		get{ return cdSkill1 / cdSkill1Total; }
	}

	public float CooldownSkill2Amplitude { 
		get{ return cdSkill2 / cdSkill2Total; }
	}

	public float CooldownGlobalAmplitude { 
		// Reversed against the skill amplitudes: 0 just after a reset and 1 when ready, so 0.5 s
		// left of 2 gives 0.75.
		get{ return 1f - (cdGlobal / cdGlobalTotal); }
	}

	public float HealthPercent {
		// charHealth is assigned in Init, so reading this before Init throws.
		get{ return charHealth.HealthPercent; }
	}

	public float ManaPercent {
		get{ return charHealth.ManaPercent; }
	}

	public virtual void Respawn()
	{
		// Only a dead player is revived; the stun is cleared and the collider that OnDeath turned
		// off is enabled again.
		if(!game.playerDead) return;
		
		stunned = false;
		
		game.playerDead = false;
		myCollider.enabled = true;
	}

	public bool UnlockedSkill1 {
		get { return skill1Unlocked; }
		set { skill1Unlocked = value; }
	}

	public bool UnlockedSkill2 {
		get { return skill2Unlocked; }
		set { skill2Unlocked = value; }
	}

	public virtual void Attack()
	{
		if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.Attack);
	}
	
	/*------------------- FUNÇÕES PUBLICAS -----------------------*/

	// Gira o personagem na direção passada como parâmetro
	public void RotateTowards(Vector3 dir, float turningSpeed)
	{
		// Each call slerps turningSpeed times fixedDeltaTime of the way, which suits FixedUpdate;
		// turnSpeed 10 with a 0.02 s step covers 20% of the remaining turn. Pitch and roll are
		// zeroed, so only yaw changes.
		Quaternion myRot = transform.rotation;
		Quaternion newRot = Quaternion.LookRotation(dir);
		
		if(myRot == newRot) return;
		
		myRot = Quaternion.Slerp(myRot, newRot, turningSpeed * Time.fixedDeltaTime);
		
		Vector3 euler = myRot.eulerAngles;
		euler.z = 0f;
		euler.x = 0f;
		
		myRot = Quaternion.Euler(euler);
		
		transform.rotation = myRot;
	}

	public ArrayList GetEnemiesInRange(Vector3 spherePos, float radius)
	{
		ArrayList enemyList = new ArrayList();
		// Every collider in the sphere that carries Enemy is added, so an enemy with several
		// colliders appears once per collider.
		Collider[] hitColliders = Physics.OverlapSphere(spherePos, radius);
		foreach(Collider hitCol in hitColliders){
			if(hitCol == null) continue;
			Enemy enemy = hitCol.GetComponent<Enemy>();
			if(enemy != null) enemyList.Add(enemy);		
		}

		return enemyList;
	}

	/// <summary>
	/// The base allows any skill; subclasses add their own checks.
	/// </summary>
	public virtual bool AllowSkill1(){
		return true;
	}

	public virtual bool AllowSkill2(){
		return true;
	}
	
	public virtual void RemoveEnemyFromTargets(Enemy target){
		// Removes only the first matching entry and does nothing if the enemy is absent.
		enemyTargets.Remove(target);
	}

	public Vector3 GetPosition(){
		return myTransform.position;
	}

	public virtual void OnClickDirection(Vector3 direction, string state)
	{

	}
	
	public virtual void OnClickOnEnemy(Enemy enemyTarget)
	{
		
	}

	public virtual void Skill1(){}
	public virtual void Skill2(){}

	public virtual void KnockDown(int knockTime){
		StartCoroutine(KnockDownRoutine(knockTime));
	}

	private IEnumerator KnockDownRoutine(int knockTime)
	{
		stunned = true;
		allowAttack = false;
		allowMove = false;
		AnimateKnocked(true);
		// knockTime is in whole seconds.
		yield return new WaitForSeconds(knockTime);
		
		// If the player died during the knockdown, the stun and locks stay set for Respawn to
		// clear.
		if(game.playerDead) yield break;
		
		AnimateKnocked(false);
		allowAttack = true;
		allowMove = true;
		stunned = false;
		
		fxTrigger.OnKnockedExit();
	}


	/*--------------- FUNÇÕES DE EVENTO ----------------------- */
	
	public void OnTriggerEvent(Collider other, bool eventCode)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		
		// true means the collider entered the trigger area and false that it left; enemy is null
		// if the collider has no Enemy component.
		if(!eventCode){  
			OnEnemyLeave(enemy); return; 
		}
		if(eventCode){ 
			OnEnemyEnter(enemy); return; 
		}
	}
	
	public void OnCharHealthEvent(GameObject other, int eventCode, int amount)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		
		// Code 1 passes the attacker and the damage to OnAttacked, and code 2 triggers OnDeath;
		// other codes are ignored.
		switch (eventCode) {
		case 1: OnAttacked(enemy, amount); break;
		case 2: OnDeath(); break;
		}
	}

	public void OnMovEvent(int eventCode)
	{
		// Code 1 means movement started and code 2 that it finished; other codes are ignored.
		switch (eventCode) {
		case 1 : OnStartMovement(); break;
		case 2 : OnFinishMovement(); break;
		}
	}

	public void AudioGameWin(){
		audioPlayerVoice.PlayAudio((int)AudioPlayer.VoiceClips.VictoryDance);
	}

	protected virtual void OnEnemyEnter(Enemy enemy){
		
	}

	protected virtual void OnEnemyLeave(Enemy enemy){
		
	}

	protected virtual void OnStartMovement(){}
	protected virtual void OnFinishMovement(){}
	
	public virtual void OnAttacked(Enemy target, int dmg){
		if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.Attacked);
	}
	
	public virtual void OnAnimationEvent(int eventCode){
		switch (eventCode) {
		case 1: 
			// NOTA: necessario para ativar o FxTrigger que esta no target Event
			if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.AttackCollide);
			break;
		}
	}

	public virtual void OnDeath(){
		// The death effect is raised before the stun, the game notification and the collider
		// switch-off.
		if(onTriggerEvent != null) onTriggerEvent(myGameObject, (int) FxTrigger.FxCode.Death);

		stunned = true;
		
		game.OnPlayerDeath();
		// With the collider off, physics queries such as OverlapSphere and trigger checks no
		// longer see the hero until Respawn.
		myCollider.enabled = false;	
	}

	public void SetHeroAttributes(ArrayList attributesValuesList)
	{
		// primeira instrução deve ser nessa ordem, afinal são necessarias para criar uma skill.
		id = (string) attributesValuesList[0];
		unitName = (string) attributesValuesList[1];
		description = (string) attributesValuesList[2];
		size = (string) attributesValuesList[3];
		skillId1 = (string) attributesValuesList[11];
		skillId2 = (string) attributesValuesList[12];

		// Slots expected here: 4 hp, 5 attack, 6 mana, 7 range, 8 move speed, 9 attack radius, 10
		// armor and 13 mana regen; a list with fewer than 14 entries throws.
		totalHp = int.Parse((string) attributesValuesList[4]);
		attack = int.Parse((string) attributesValuesList[5]);
		totalMp = int.Parse((string) attributesValuesList[6]);
		range = int.Parse((string) attributesValuesList[7]);
		// Parsed as an integer, so a radius such as "2.5" throws FormatException.
		attackRadius = int.Parse((string) attributesValuesList[9]);

		// Invariant culture keeps "3.5" read as 3.5 whatever the device locale.
		moveSpeed = float.Parse((string) attributesValuesList[8], CultureInfo.InvariantCulture);
		armor = float.Parse((string) attributesValuesList[10], CultureInfo.InvariantCulture);
		manaRegenRate = float.Parse((string) attributesValuesList[13], CultureInfo.InvariantCulture);

		// The agent's speed follows the parsed stat, which needs movAgent from Awake.
		movAgent.Speed = moveSpeed;
	}

	
	//--- ANIMATIONS --//
	public virtual void AnimateWalk(){
		if(animatingSkill) return;
		// Speed values 0, 0.5 and 1 select idle, walk and run; all three methods do nothing while
		// a skill animation plays.
		anim.SetFloat("Speed", 0.5f);
	}
	
	public virtual void AnimateRun(){
		if(animatingSkill) return;
		anim.SetFloat("Speed", 1f);
	}
	
	public virtual void AnimateIdle(){
		if(animatingSkill) return;
		anim.SetFloat("Speed", 0f);
	}
	
	public virtual void AnimateAttack(bool doAttack){}
	
	public virtual void AnimateKnocked(bool doActive){
		// Attack is cleared first so that a knockdown is not mixed with an attack.
		anim.SetBool("Attack", false);
		anim.SetBool("Knocked", doActive);
	}
}

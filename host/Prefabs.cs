// The start's prefabs of the units and traps that a level instantiates, each built once (Build.Prefab)
// and kept. Models are blank placeholders; the clip events stand for what the real clips carry.
using System.Collections.Generic;
using UnityEngine;

namespace Host {
	public static class Prefabs {
		static GameObject warrior;
		static Dictionary<int, GameObject> enemies = new Dictionary<int, GameObject>();
		static Dictionary<int, GameObject> traps = new Dictionary<int, GameObject>();
		static Dictionary<string, GameObject> fxs = new Dictionary<string, GameObject>();

		/// <summary>The hero: the warrior (GameController.playerFab).</summary>
		public static GameObject Warrior () {
			if (warrior == null) warrior = Build.Prefab(MakeWarrior);
			return warrior;
		}

		/// <summary>An enemy by its monsters.xml id: 1 goblin, 2 cyclops, 3 kamikaze.</summary>
		public static GameObject Enemy (int monsterId) {
			GameObject go;
			if (!enemies.TryGetValue(monsterId, out go)) enemies[monsterId] = go = Build.Prefab(() => MakeEnemy(monsterId));
			return go;
		}

		/// <summary>A trap by its traps.xml id (1..12, the order of TrapShopController:364-375).</summary>
		public static GameObject Trap (int trapId) {
			GameObject go;
			if (!traps.TryGetValue(trapId, out go)) traps[trapId] = go = Build.Prefab(() => MakeTrap(trapId));
			return go;
		}

		/// <summary>A one-shot effect that removes itself (LaterDestroy).</summary>
		static GameObject Fx (string name) {
			GameObject go;
			if (!fxs.TryGetValue(name, out go)) fxs[name] = go = Build.Prefab(() => { GameObject f = Build.Obj(name); f.Add<LaterDestroy>(); return f; });
			return go;
		}

		/// <summary>A child with an AudioSource and the AudioPlayer of that many blank clips.</summary>
		static AudioPlayer Audio (string name, GameObject parent, int clips) {
			GameObject go = Build.Obj(name, parent);
			go.Add<AudioSource>();
			AudioPlayer player = go.Add<AudioPlayer>();
			player.clips = new AudioClip[clips];
			for (int i = 0; i < clips; i++) player.clips[i] = new AudioClip();
			return player;
		}

		static ParticleSystem Particles (string name, GameObject parent) { return Build.Obj(name, parent).Add<ParticleSystem>(); }

		static GameObject Model (string name, GameObject parent) {
			GameObject go = Build.Obj(name, parent);
			go.Add<MeshRenderer>();
			return go;
		}

		/// <summary>A TriggerArea child: a trigger box the trap widens forward to its trigger range.</summary>
		static GameObject Area (string name, GameObject parent, Vector3 size, Vector3 center, bool forward) {
			GameObject go = Build.Obj(name, parent);
			if (forward) go.transform.localRotation = Quaternion.Euler(0, -90, 0);	// its local x, which Init widens, along the trap's forward
			Build.Box(go, size, true).center = center;
			go.Add<TriggerArea>();
			return go;
		}

		static GameObject MakeWarrior () {
			GameObject go = Build.Obj("Warrior", null, "Player", "Units");
			Build.Box(go, new Vector3(1, 2, 1)).center = new Vector3(0, 1, 0);
			go.Add<NavMeshAgent>();
			go.Add<MovAgent>();
			go.Add<AnimationTrigger>();
			Animator anim = go.Add<Animator>();
			anim.clipEvents.Add(Build.Clip("Attack", 0, "OnAttackEnter"));
			anim.clipEvents.Add(Build.Clip("Attack", 0.4f, "AnimEvent", 1, 0, true));	// the sword hits; the clip ends
			anim.clipEvents.Add(Build.Clip("IsCharge", 0, "AnimEvent", 3));
			anim.clipEvents.Add(Build.Clip("IsCharge", 0, "OnChargeEnter"));
			anim.clipEvents.Add(Build.Clip("IsCharge", 1, "AnimEvent", 4));
			anim.clipEvents.Add(Build.Clip("IsCharge", 1, "OnChargeExit"));
			anim.clipEvents.Add(Build.Clip("IsFrenzy", 0, "OnFrenzyEnter"));
			anim.clipEvents.Add(Build.Clip("Knocked", 0, "OnKnockedEnter"));
			FxTrigger fx = go.Add<FxTrigger>();
			fx.attackPrefab = Fx("SlashFx");
			fx.chargePrefab = Build.Prefab(() => {
				GameObject c = Build.Obj("ChargeFx");
				GameObject energy = Build.Obj("EnergyFx", c);
				Model("EnergyShield", energy);
				Model("EnergyForce", energy);
				Particles("DustTrails", c);
				return c;
			});
			fx.frenzyPrefab = Build.Prefab(() => {
				GameObject f = Build.Obj("FrenzyFx");
				Model("EnergyForce", f);
				Particles("DustTrails", f);
				return f;
			});
			fx.knockedPrefab = Build.Prefab(() => Build.Obj("KnockedFx"));
			go.Add<CharacterHealth>();
			go.Add<BlinkFx>().objToBlink = Model("Model", go);
			Build.Sphere(Build.Obj("TriggerArea", go), 1).gameObject.Add<TriggerArea>();	// Init sizes it to the attack radius
			PlayerWarrior player = go.Add<PlayerWarrior>();
			player.audioPlayerFx = Audio("AudioFx", go, 2);
			player.audioPlayerVoice = Audio("AudioVoice", go, 6);
			player.chargeStartRange = 5;
			return go;
		}

		static GameObject MakeEnemy (int id) {
			string[] names = { "EnemyGoblin", "EnemyCyclops", "EnemyKamikaze" };
			float size = id == 2 ? 1.5f : 1;
			GameObject go = Build.Obj(names[id - 1], null, "Enemy", "Units");
			Build.Box(go, new Vector3(size, 2 * size, size)).center = new Vector3(0, size, 0);
			go.Add<Rigidbody>().isKinematic = true;
			go.Add<NavMeshAgent>();
			go.Add<MovAgent>();
			go.Add<ThrowableObj>();
			go.Add<AnimationTrigger>();
			Animator anim = go.Add<Animator>();
			anim.clipEvents.Add(Build.Clip("Attack", 0.5f, "AnimEvent", 1, 1));	// the hit of each swing while attacking
			anim.clipEvents.Add(Build.Clip("Hurt", 0.4f, "AnimEvent", 6, 0.4f));	// the end of the hurt clip
			Enemy enemy;
			if (id == 1) enemy = go.Add<EnemyStandard>();
			else if (id == 2) {
				EnemyGiant giant = go.Add<EnemyGiant>();
				giant.fxAttack = Fx("ClubSmashFx");
				enemy = giant;
			} else {
				EnemyKamikaze kamikaze = go.Add<EnemyKamikaze>();
				kamikaze.explosionPrefab = Fx("ExplosionFx");
				enemy = kamikaze;
			}
			enemy.myType = id == 2 ? global::Enemy.EnemyType.cyclop : global::Enemy.EnemyType.goblin;
			enemy.audioPlayer = Audio("Audio", go, 6);
			enemy.fxBlood_Light = Fx("BloodLightFx");
			enemy.fxBlood_Medium = Fx("BloodMediumFx");
			enemy.fxBlood_Death = Fx("BloodDeathFx");
			Model(id == 3 ? "GoblinKamikaze" : "Model", go);
			Model("MiniMap_Circle", go);
			Build.Sphere(Build.Obj("TriggerArea", go), 1).gameObject.Add<TriggerArea>();	// Init sizes it to the chase radius
			return go;
		}

		static GameObject MakeTrap (int id) {
			string[] names = { "DartWall", "BigBertha", "Buzzsaw", "Tornado", "GoblinGrinder", "LightPortal", "SpikedFloor", "BearTrap", "SpringFloor", "GummyFloor", "DecoyDummy", "ReturnVortex" };
			int size = id <= 5 ? 2 : 1;
			// The decoy is tagged Player: the enemies' trigger areas take it for a target (its Start turns its collider on)
			GameObject go = Build.Obj("Trap" + names[id - 1], null, id == 11 ? "Player" : null, "Traps");
			Build.Box(go, new Vector3(size, 1, size)).center = new Vector3(0, 0.5f, 0);	// tapped in sell mode
			// The trigger area: forward along the trigger range for traps 1..5, the trap's own tile for the others
			if (id <= 5) Area("TriggerArea", go, new Vector3(1, 2, size), new Vector3(0.5f, 1, 0), true);
			else if (id != 11) Area("TriggerArea", go, new Vector3(size, 2, size), new Vector3(0, 1, 0), false);
			AudioPlayer audio = Audio("Audio", go, 2);
			Animation clips = id == 1 || id == 6 || id >= 10 ? null : Build.Obj("Model", go).Add<Animation>();
			TrapBehaviour trap;
			switch (id) {
			case 1: {
				DartsTrapBehaviour t = go.Add<DartsTrapBehaviour>();
				t.audioPlayer = audio;
				Particles("Darts", go);
				trap = t;
				break;
			}
			case 2: {
				CannonTrapBehaviour t = go.Add<CannonTrapBehaviour>();
				t.audioPlayer = audio;
				GameObject ball = Build.Obj("CannonBall", go).At(0, 0.5f, 1);
				Build.Sphere(ball, 0.3f);
				ball.Add<CannonBall>();
				CannonBallFxTrigger shot = clips.gameObject.Add<CannonBallFxTrigger>();
				shot.cannonBall = ball;
				shot.smokeFx = Particles("Smoke", go).gameObject;
				clips.clipEvents.Add(Build.Clip("Trigger", 0.3f, "ShootBall"));
				trap = t;
				break;
			}
			case 3: {
				BuzzsawTrapBehaviour t = go.Add<BuzzsawTrapBehaviour>();
				t.audioPlayer = audio;
				GameObject saw = Build.Obj("Buzzsaw", go).At(0, 0.5f, 0.5f);
				Build.Sphere(saw, 0.5f);
				saw.Add<Buzzsaw>().audioPlayer = Audio("Audio", saw, 1);
				BuzzsawFxTrigger shot = clips.gameObject.Add<BuzzsawFxTrigger>();
				shot.buzzsaw = saw;
				shot.smokeFx = Particles("Smoke", go).gameObject;
				shot.sparksFx = Particles("Sparks", go).gameObject;
				clips.clipEvents.Add(Build.Clip("Trigger", 0, "startSmoke"));
				clips.clipEvents.Add(Build.Clip("Trigger", 0.6f, "startSparks"));	// the saw leaves (the replay at 0.5 s does not rewind the clip)
				trap = t;
				break;
			}
			case 4: {
				TurbineTrapBehaviour t = go.Add<TurbineTrapBehaviour>();
				t.audioPlayer = audio;
				t.turbineForce = 300;
				TurbineFxTrigger fx = go.Add<TurbineFxTrigger>();
				fx.twisterFx = Build.Obj("Twister", go);
				fx.twisterFx.Add<Animator>();
				fx.smokeFx = Particles("Smoke", go).gameObject;
				trap = t;
				break;
			}
			case 5: {
				ExhaustTrapBehaviour t = go.Add<ExhaustTrapBehaviour>();
				t.audioPlayer = audio;
				t.fxBlood = Particles("Blood", go);
				t.fxBloodDeath = Fx("GrinderBloodFx");
				ExhaustFxTrigger fx = go.Add<ExhaustFxTrigger>();
				fx.twisterFx = Build.Obj("Twister", go);
				fx.twisterFx.Add<Animator>();
				fx.smokeFx = Particles("Smoke", go).gameObject;
				Area("TriggerArea2", go, new Vector3(size, 2, 1), new Vector3(0, 1, 0.5f), false);	// the mouth
				trap = t;
				break;
			}
			case 6: {
				LightPortalTrapBehaviour t = go.Add<LightPortalTrapBehaviour>();
				t.audioPlayer = audio;
				t.trapFx = Particles("PortalFx", go).gameObject;
				trap = t;
				break;
			}
			case 7: trap = go.Add<SpikedTrapBehaviour>(); ((SpikedTrapBehaviour)trap).audioPlayer = audio; break;
			case 8: trap = go.Add<BearTrapBehaviour>(); ((BearTrapBehaviour)trap).audioPlayer = audio; break;
			case 9: {
				SpringTrapBehaviour t = go.Add<SpringTrapBehaviour>();
				t.audioPlayer = audio;
				t.springForce = 300;
				trap = t;
				break;
			}
			case 10: {
				StickyTrapBehaviour t = go.Add<StickyTrapBehaviour>();
				t.audioPlayer = audio;
				t.trapFx = Particles("GummyFx", go).gameObject;
				trap = t;
				break;
			}
			case 11: {
				go.Add<CharacterHealth>().threat = 20;	// draws the enemies off the hero (threat 10)
				DummyTrapBehaviour t = go.Add<DummyTrapBehaviour>();
				t.audioPlayer = audio;
				t.trapFx = Fx("DummyExplosionFx");
				trap = t;
				break;
			}
			default: {
				ReturnTrapBehaviour t = go.Add<ReturnTrapBehaviour>();
				t.audioPlayer = audio;
				t.trapFx = Particles("VortexFx", go).gameObject;
				trap = t;
				break;
			}
			}
			trap.trapId = id.ToString();
			// The trap's achievement key (the dart wall and the spring floor also set their own)
			trap.trapType = new[] { AProperties.dartWall, AProperties.bigBertha, AProperties.buzzsaw, AProperties.tornado, AProperties.goblinGrinder,
				AProperties.lightPortal, AProperties.spikedFloor, AProperties.bearTrap, AProperties.springFloor, AProperties.gummyFloor,
				AProperties.decoyDummy, AProperties.returnVortex }[id - 1];
			trap.allowRotation = id == 2 || id == 4 || id == 5 || id == 9;
			return go;
		}
	}
}

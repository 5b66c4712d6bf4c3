/*
 * Routes the player's collision events, updates player health and decides when a run ends. Start
 * subscribes to static events from CollisionReporter2D, EnemyCollideBehaviour and PlayerState, and
 * OnDestroy removes them. Enter and stay handlers dispatch on the tags of both objects: blade
 * against enemy flesh, shields, spears, bombs and explosions; magnet against rewards; reward
 * killer against magnetized rewards. Damage goes through SpinAbility.DecreaseHealth, then
 * TestZeroHealth reads playerState.Health and either spends the extra life or ends the run with a
 * death animation.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class PM : TTBehaviour
	{
		SpinAbility spinAbility;
		public GameObject deathParticles;
		public GameObject dustParticles;
		public GameObject hitParticles;
		public GameObject reviveParticles;
		public GameObject extraLifeIndicator;

		GameObject _lastHitObj;
		public override void Awake()
		{
			base.Awake();
			// playerState.spinner must carry a SpinAbility component.
			spinAbility = playerState.spinner.GetComponent<SpinAbility>();
		}

		void Start()
		{
			SetListeners();
		}

		/// <summary>
		/// The events are static, so the handlers must be removed when this object is destroyed, or
		/// the events keep calling a destroyed object.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			RemoveListeners();
		}

		void RemoveListeners()
		{
			CollisionReporter2D.TouchEnter2D -= CollisionReporter2D_TouchEnter2D;
			CollisionReporter2D.TouchExit2D -= CollisionReporter2D_TouchExit2D;
			CollisionReporter2D.TouchStay2D -= CollisionReporter2D_TouchStay2D;
			EnemyCollideBehaviour.EnemyDeathParticles -= EnemyCollideBehaviour_EnemyDeathParticles;
			EnemyCollideBehaviour.EnemyDustParticles -= EnemyCollideBehaviour_EnemyDustParticles;
			PlayerState.OnHealthUpdated -= PlayerState_OnHealthUpdated;
		}

		void SetListeners()
		{
			CollisionReporter2D.TouchEnter2D += CollisionReporter2D_TouchEnter2D;
			CollisionReporter2D.TouchExit2D += CollisionReporter2D_TouchExit2D;
			CollisionReporter2D.TouchStay2D += CollisionReporter2D_TouchStay2D;
			EnemyCollideBehaviour.EnemyDeathParticles += EnemyCollideBehaviour_EnemyDeathParticles;
			EnemyCollideBehaviour.EnemyDustParticles += EnemyCollideBehaviour_EnemyDustParticles;
			PlayerState.OnHealthUpdated += PlayerState_OnHealthUpdated;
		}

		private void EnemyCollideBehaviour_EnemyDustParticles(GameObject obj)
		{
			GameObject particles = SimplePool.Spawn(dustParticles, obj.transform.position, obj.transform.rotation);
			particles.transform.SetParent(null);
		}

		private void EnemyCollideBehaviour_EnemyDeathParticles(GameObject obj)
		{
			GameObject particles = SimplePool.Spawn(deathParticles, obj.transform.position, Quaternion.identity);
			particles.transform.SetParent(null);
		}

		/// <summary>
		/// Runs on every contact frame. Flesh is hit again on each stay, but unlike the enter
		/// handler it deals no damage to the player and plays no sound or particles.
		/// </summary>
		void CollisionReporter2D_TouchStay2D(GameObject arg1, GameObject arg2)
		{
			if (!IsPlaying())
			{
				return;
			}

			switch (arg1.tag)
			{
				case "PlayerBlade":
					switch (arg2.tag)
					{
						case "EnemyFlesh":
							arg2.GetComponentInParent<EnemyCollideBehaviour>().EnemyHitByPlayer();
							break;
						case "EnemyShield":
							// The shield is pushed only while its object is active in the
							// hierarchy.
							if (arg2.gameObject.activeInHierarchy)
							{
								arg2.GetComponentInParent<EnemyCollideBehaviour>().SetShieldPush(arg1);
							}
							break;
					}
					break;
				case "EnemyPersonalSpace":
					if (arg2.tag == "EnemyPersonalSpace")
					{
						arg1.GetComponentInParent<EnemyCollideBehaviour>().GivePersonalSpace(arg2);
					}
					break;
				case "Magnet":
					switch (arg2.tag)
					{
						case "RewardCoins":
						case "RewardEnergy":
							arg2.GetComponent<RewardHolder>().Magnetize(arg1);
							break;
					}
					break;
				case "RewardKiller":
					switch (arg2.tag)
					{
						case "RewardCoins":
							CollectCoin(arg2.GetComponent<RewardHolder>());
							break;
						case "RewardEnergy":
							CollectEnergy(arg2.GetComponent<RewardHolder>());
							break;
					}
					break;
				default:
					break;
			}
		}

		void CollisionReporter2D_TouchExit2D(GameObject arg1, GameObject arg2)
		{
			// A spear leaving a wall is handled even when not playing.
			if (arg1.tag == "Spear" && arg2.tag == "Wall")
			{
				arg1.GetComponent<ThrownSpearBehaviour>().OnExitWall();
			}
			if (!IsPlaying())
			{
				return;
			}
		}

		void CollisionReporter2D_TouchEnter2D(GameObject arg1, GameObject arg2)
		{
			if (!IsPlaying())
			{
				return;
			}
			Debug.Log(arg1.name + " " + arg2.name);
			switch (arg1.tag)
			{
				case "PlayerBlade":
					switch (arg2.tag)
					{
						case "EnemyFlesh":
							arg2.GetComponentInParent<EnemyCollideBehaviour>().EnemyHitByPlayer();
							break;
						case "EnemyShield":
							if (arg2.gameObject.activeInHierarchy)
							{
								arg2.GetComponentInParent<EnemyCollideBehaviour>().SetShieldPush(arg1);
							}
							// Shield contact always resets the KillAnyShielder streak, plays a
							// sound and deals shieldDamage, even when the push above was skipped.
							statisticsManager.ReportResetEventInRow("KillAnyShielder", 0);
							PlaySound("DrawSpear");
							CreateHitParticles(arg1, arg2);
							OnPlayerHit(arg2.GetComponentInParent<EnemyCollideBehaviour>().shieldDamage, arg2);
							break;
						case "Spear":
							PlaySound("SpearHit");
							CreateHitParticles(arg1, arg2);
							arg2.GetComponent<ThrownSpearBehaviour>().OnHitPlayer();
							OnPlayerHit(arg2.GetComponent<ThrownSpearBehaviour>().spearDamage, arg2);
							break;
						case "Bomb":
							// A bomb only explodes here. Damage comes later, if the explosion
							// touches the blade under the "Explosion" tag.
							arg2.GetComponentInParent<ThrownBombBehaviour>().Explode();
							break;
						case "Explosion":
							CreateHitParticles(arg1, arg2);
							OnPlayerHit(arg2.GetComponent<ExplosionBehaviour>().explosionDamage, arg2);
							break;
						default:
							break;
					}
					// Runs after any blade contact with _lastHitObj, the object from the most
					// recent OnPlayerHit. For a bomb contact that is the earlier hit's object, or
					// null before any hit.
					TestZeroHealth(_lastHitObj);
					break;
				case "Magnet":
					switch (arg2.tag)
					{
						case "RewardCoins":
						case "RewardEnergy":
							arg2.GetComponent<RewardHolder>().Magnetize(arg1);
							break;
					}
					break;
				case "RewardKiller":
					switch (arg2.tag)
					{
						case "RewardCoins":
							CollectCoin(arg2.GetComponent<RewardHolder>());
							break;
						case "RewardEnergy":
							CollectEnergy(arg2.GetComponent<RewardHolder>());
							break;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The hit object is stored before damage so later zero-health checks can aim the death
		/// animation at it.
		/// </summary>
		void OnPlayerHit(float damage, GameObject hitObject)
		{
			_lastHitObj = hitObject;
			spinAbility.DecreaseHealth(damage);
			TestZeroHealth(hitObject);
		}

		private void PlayerState_OnHealthUpdated(float healthBefore, float healthAfter)
		{
			print("before: " + healthBefore + ", after: " + healthAfter);
		}

		void TestZeroHealth(GameObject go)
		{
			// Acts only when health is at or below zero while playing. The extra life restores
			// full health and hides its indicator. Otherwise the run ends and the death animation
			// starts toward go.
			if (playerState.Health <= 0 && IsPlaying())
			{
				if (playerState.isExtraLifeBoostActive)
				{
					playerState.UseExtraLife();

					if (extraLifeIndicator != null)
					{
						extraLifeIndicator.SetActive(false);
					}
				}
				else
				{
					gameFlow.EndRun();
					spinAbility.StartDeathAnimation(go);
				}
			}
		}

		void CreateHitParticles(GameObject blade, GameObject hitObject)
		{
			// Places the effect on the blade's edge toward the hit. With the blade at (0,0), scale
			// 1, spinnerSizeFactor 2 and the enemy at (3,4), the direction is (0.6,0.8) and the
			// effect spawns at (0.6,0.8).
			Vector3 normalized = (hitObject.transform.position - blade.transform.position).normalized;
			Vector3 position = blade.transform.position + normalized * blade.transform.localScale.x * 0.5f * dataHolder.currentGeneralData.spinnerSizeFactor;
			SimplePool.Spawn(hitParticles, position, Quaternion.identity);
		}

		public override void OnRunEnter()
		{
			// Sets the global Time.timeScale for the whole game at run entry. The indicator shows
			// only when the extra-life boost is active.
			Time.timeScale = dataHolder.currentGeneralData.gameSpeed;
			extraLifeIndicator.SetActive(playerState.isExtraLifeBoostActive);
		}

		void CollectEnergy(RewardHolder rewardHolder)
		{
			// Only magnetized rewards are collected. Energy flies to viewport (0.02,0.97), near
			// the top-left, and keeps its own z.
			if (rewardHolder.IsMagnetized)
			{
				Vector3 target = Camera.main.ViewportToWorldPoint(new Vector3(0.02f, 0.97f, 0));
				rewardHolder.FlyToHUD(new Vector3(target.x, target.y, rewardHolder.transform.position.z));
			}
		}

		void CollectCoin(RewardHolder rewardHolder)
		{
			if (rewardHolder.IsMagnetized)
			{
				// Coins fly to viewport (0.95,0.97), near the top-right.
				Vector3 target = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.97f, 0));
				rewardHolder.FlyToHUD(new Vector3(target.x, target.y, rewardHolder.transform.position.z));
			}
		}

		public override void OnRunExit() { }

		public override void OnRunStart() { }

		public override void OnRunEnd() { }

		public override void OnRunPause() { }

		public override void OnRunResume() { }

		public override void OnRunContinue() { }        

        public override void OnRunLose() { }

		public override void OnRunStartSwitchLevel() { }

		public override void OnRunEndSwitchLevel() { }
	}
}

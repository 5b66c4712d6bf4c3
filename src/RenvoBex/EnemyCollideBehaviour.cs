/*
 * Handles an enemy's contacts: being killed by the player, being pushed apart from neighbours, and
 * being knocked back by a shield. A kill raises static events that EnemyManager listens to,
 * creates a reward, and returns the object to SimplePool. Both kinds of push add to
 * EnemyMover.velocity. The personal-space push decays every frame in Update, while the shield push
 * runs as a tween and keeps the enemy immune until the tween ends. Contact methods are ignored
 * until ShadowOver marks the enemy active after each spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemyCollideBehaviour : TTBehaviour
	{
		/// <summary>
		/// These events are static and shared by all enemies; the empty lambda defaults let them be
		/// raised without a null check.
		/// </summary>
		public static event System.Action<GameObject> EnemyDeath = go => {};
		public static event System.Action<GameObject> EnemyDeathParticles = go => {};
		public static event System.Action<GameObject> EnemyDustParticles = go => {};
		public event System.Action<GameObject> ShieldHit = go => {};
		public event System.Action<GameObject> StartDying = go => {};
		public AnimationCurve shieldPushCurve;


		public float PSpushMagnitude = 0.01f;
		public float PSpushDrag = 0.9f;
		public float PSpushMin = 0.001f;
		public float shieldDamage = 20;
		public float shieldPushTime = 0.25f;
		public float shieldPushMaxspeed = 0.1f;

		/// <summary>
		/// Set while a shield push runs; it blocks kills and repeated ShieldHit events.
		/// </summary>
		private bool immune;
		public GameObject deathParticles;
		public Animator animator;
		public EnemyAnimator enemyAnimator;

		public bool dying = false;

		private bool initialized;
		private bool isActive;
		public RewardGenerator rewardGeneratorPrefab;

		public int score = 1;
		public int lootAmount = 5;


		private Vector3 PSpushVector;
		private float currentPSpushMagnitude;
		private Vector3 shieldPushVector;
		private LTDescr shieldPushTween;
		private float currentShieldPushMagnitude;
		private EnemyMover enemyMover;

		private void Init()
		{
			initialized = true;
			GetComponent<ShadowAppearBehaviour> ().ShadowOver += ShadowAppearBehaviour_ShadowOver;
			enemyMover = GetComponent<EnemyMover> ();
		}

		public void CreateDust()
		{
			EnemyDustParticles (gameObject);
		}

		void ShadowAppearBehaviour_ShadowOver (GameObject obj)
		{
			isActive = true;
		}

		private void OnEnable()
		{
			if (!initialized) {
				Init ();
			}
			// Per-spawn state is reset here because pooled objects are reused.
			dying = false;
			isActive = false;
			currentShieldPushMagnitude = 0f;
			currentPSpushMagnitude = 0f;
		}

		public void EnemyHitByPlayer()
		{
			if (!isActive) {
				return;
			}
			if (immune) {
				return;
			}
			if (dying) {
				return;
			}
			// Score, sound, events and statistics all happen before the despawn. The reward is
			// instantiated at the enemy's position before the object goes back to the pool.
			GiveScore (score);
			PlaySound ("EnemyDeath");
			EnemyDeath (gameObject);
			EnemyDeathParticles (gameObject);
			ReportEnemyKillStatistics ();

			var reward = Instantiate (rewardGeneratorPrefab, transform.position, Quaternion.identity);
			SimplePool.Despawn (gameObject);
			reward.Activate (lootAmount);
		}

		public void ReportEnemyKillStatistics()
		{
			// Perks are read from the first EnemyBehaviour. An enemy with no behaviour or an empty
			// perk list counts as a basic enemy.
			var behaviours = gameObject.GetComponents<EnemyBehaviour>();
			var perks = new List<string> ();
			if (behaviours.Length > 0) {
				perks = behaviours [0].enemyPerks;
			}
			statisticsManager.ReportEvent ("KillAnyEnemy", 1);
			if (perks.Count == 0) {
				statisticsManager.ReportEvent ("KillBasicEnemy", 1);
			} else {
				// The checks are independent, so an enemy with both Shield and Bomb reports both
				// kills.
				if (perks.Contains("Shield")) {
					statisticsManager.ReportEvent ("KillAnyShielder", 1);
				}
				if (perks.Contains("Bomb")) {
					statisticsManager.ReportEvent ("KillBomber", 1);
				}
				if (perks.Contains("Spear")) {
					statisticsManager.ReportEvent ("KillSpearer", 1);
				}
			}
		}

		public void GivePersonalSpace(GameObject other)
		{
			if (!isActive) {
				return;
			}
			// Unit direction pointing away from the other enemy.
			PSpushVector = (this.transform.position - other.transform.position).normalized;
			currentPSpushMagnitude = PSpushMagnitude;
		}

		public void UpdatePersonalSpacePush()
		{
			if (currentPSpushMagnitude > 0f) {
				enemyMover.velocity += PSpushVector * currentPSpushMagnitude;
				// The push decays geometrically. With the defaults it goes 0.01, then 0.009, and
				// so on, and drops to 0.001 or below after 22 frames, where it is set to zero.
				currentPSpushMagnitude *= PSpushDrag;
				if (currentPSpushMagnitude <= PSpushMin) {
					currentPSpushMagnitude = 0f;
				}
			}
		}

		/// <summary>
		/// ShieldHit is raised only on the first hit of an immunity span; EnemyBehaviour pauses the
		/// enemy in response.
		/// </summary>
		public void SetShieldPush(GameObject other)
		{
			if (!isActive) {
				return;
			}
			if (!immune) {
				ShieldHit (gameObject);
			}
			immune = true;
			shieldPushVector = (this.transform.position - other.transform.position).normalized;
			// Push speed falls from max to 0 over shieldPushTime; immunity lasts until it ends. A new
			// hit replaces the push still running.
			if (shieldPushTween != null) {
				LeanTween.cancel (gameObject, shieldPushTween.uniqueId);
			}
			// Cancelling first, if an earlier push exists, keeps the old tween from calling
			// FinishShieldPush early and ending immunity during the new push.
			shieldPushTween = LeanTween.value (gameObject, UpdateShieldPush, shieldPushMaxspeed, 0f, shieldPushTime)
				.setEase (shieldPushCurve).setOnComplete(FinishShieldPush);
		}

		public void UpdateShieldPush(float speed)
		{
			enemyMover.velocity += shieldPushVector * speed;
		}

		private void FinishShieldPush()
		{
			immune = false;
		}

		void Update ()
		{
			UpdatePersonalSpacePush ();
		}

		#region implemented abstract members of TTBehaviour

		public override void OnRunEnter ()
		{
		}

		public override void OnRunExit ()
		{
			// Leaving the run clears the enemy: raising EnemyDeath lets EnemyManager drop it from
			// its list, and the object then returns to the pool.
			immune = false;
			EnemyDeath (gameObject);
			SimplePool.Despawn (gameObject);
		}

		public override void OnRunStart ()
		{
		}

		public override void OnRunEnd ()
		{
		}

		public override void OnRunPause ()
		{
		}

		public override void OnRunResume ()
		{
		}

		public override void OnRunContinue ()
		{
			// On continue, every enemy is cleared the same way as on run exit, so play resumes
			// with an empty field.
			immune = false;
			EnemyDeath (gameObject);
			SimplePool.Despawn (gameObject);
		}

		public override void OnRunLose ()
		{
		}

		public override void OnRunStartSwitchLevel ()
		{
		}

		public override void OnRunEndSwitchLevel ()
		{
		}

		#endregion
	}
}

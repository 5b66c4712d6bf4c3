/*
 * Base class for enemy AI. On first enable it wires animation, collision and shadow events, and it
 * owns the tween-driven action loop that subclasses fill in by overriding ChooseAction. The loop
 * first starts when ShadowAppearBehaviour raises ShadowOver, which calls Reset. Pausing halts this
 * object's LeanTween tweens and any pending Invoke. Resuming either continues a live tween or
 * starts a fresh action. The run pause and lose hooks call PauseSelf, and the resume and continue
 * hooks call ResumeSelf.
 */
using System.Collections.Generic;
using UnityEngine;
using ObroVik;


namespace RenvoBex
{
	public class EnemyBehaviour : TTBehaviour
	{
		public List<string> enemyPerks;
		public EnemyCollideBehaviour enemyCollideBehaviour;
		/// <summary>
		/// This field is static, so every enemy shares it, and each Init overwrites it with
		/// playerState.spinner.
		/// </summary>
		public static GameObject quarry;
		public Animator animator;
		public EnemyAnimator enemyAnimator;
		public float startWaitTime = 0.5f;
		public float bumpWaitTime = 0.5f;

		private bool initialized = false;
		protected EnemyMover enemyMover;
		/// <summary>
		/// Holds the most recent tween a subclass started; ResumeSelf checks whether it is still
		/// running.
		/// </summary>
		protected LTDescr tween;

		/// <summary>
		/// Runs only on the first OnEnable, guarded by initialized, so a pooled enemy that is
		/// re-enabled does not subscribe its handlers twice.
		/// </summary>
		private void Init()
		{
			AddListeners ();
			initialized = true;
			quarry = playerState.spinner;
			enemyMover = GetComponent<EnemyMover> ();
		}

		private void AddListeners ()
		{
			enemyAnimator.ThrowOver += EnemyAnimator_ThrowOver;
			enemyAnimator.ReloadOver += EnemyAnimator_ReloadOver;
			enemyAnimator.ArmorOver += EnemyAnimator_ArmorOver;
			enemyCollideBehaviour.ShieldHit += EnemyCollideBehaviour_ShieldHit;
			enemyCollideBehaviour.StartDying += EnemyCollideBehaviour_StartDying;
			GetComponent<ShadowAppearBehaviour> ().ShadowOver += ShadowOver;
		}

		private void RemoveListeners ()
		{
			enemyAnimator.ThrowOver -= EnemyAnimator_ThrowOver;
			enemyAnimator.ReloadOver -= EnemyAnimator_ReloadOver;
			enemyAnimator.ArmorOver -= EnemyAnimator_ArmorOver;
			enemyCollideBehaviour.ShieldHit -= EnemyCollideBehaviour_ShieldHit;
			enemyCollideBehaviour.StartDying -= EnemyCollideBehaviour_StartDying;
			GetComponent<ShadowAppearBehaviour> ().ShadowOver -= ShadowOver;
		}

		void EnemyAnimator_ArmorOver (GameObject obj)
		{
			ArmorOver ();
		}

		void EnemyAnimator_ReloadOver (GameObject obj)
		{
			ItemReloaded ();
		}

		void EnemyCollideBehaviour_StartDying (GameObject obj)
		{
			PauseSelf ();
		}

		protected void EnemyAnimator_ThrowOver(GameObject obj)
		{
			ReleaseItem ();
		}

		protected virtual void ItemReloaded()
		{

		}

		protected virtual void ReleaseItem()
		{

		}

		protected virtual void ArmorOver()
		{

		}
			
		/// <summary>
		/// Resumption happens through Invoke by method name after bumpWaitTime, so ResumeSelf must
		/// keep that name.
		/// </summary>
		protected virtual void EnemyCollideBehaviour_ShieldHit(GameObject obj)
		{
			PauseSelf ();
			Invoke ("ResumeSelf", bumpWaitTime);
		}
			
		protected virtual void OnEnable ()
		{
			// Leftover invokes and tweens from the previous pooled life are cancelled below; no
			// action starts here, because the loop waits for ShadowOver.
			if (!initialized) {
				Init ();
			}
			animator.SetTrigger ("Respawn");
			CancelInvoke ();
			LeanTween.cancel (gameObject);
		}

		private void ShadowOver (GameObject obj)
		{
			Reset ();
		}

		protected virtual void PauseSelf()
		{
			CancelInvoke ();
			LeanTween.pause (gameObject);
		}

		protected virtual void ResumeSelf()
		{
			// If the last tween already finished while paused, or none was ever started, a new
			// action is chosen instead.
			if (tween != null && LeanTween.isTweening(tween.uniqueId)) {
				LeanTween.resume (gameObject);
			} else {
				ChooseAction ();
			}
		}

		protected virtual void Reset()
		{
			CancelInvoke ();
			LeanTween.cancel (gameObject);
			ChooseAction ();
		}

		protected virtual void ChooseAction()
		{
			
		}

		void OnDisable ()
		{
			CancelInvoke ();
			LeanTween.cancel (gameObject);
		}

		protected Vector3 GetRelativeAngle (GameObject q)
		{
			// The z component is the turn from the enemy's up direction to the direction of q, in
			// 0..360.
			return Quaternion.FromToRotation(transform.up, q.transform.position - transform.position).eulerAngles;
		}

		#region implemented abstract members of TTBehaviour

		public override void OnRunEnter ()
		{
		}

		public override void OnRunExit ()
		{
		}

		public override void OnRunStart ()
		{
		}

		public override void OnRunEnd ()
		{
		}

		public override void OnRunPause ()
		{
			PauseSelf ();
		}

		public override void OnRunResume ()
		{
			ResumeSelf ();
		}

		public override void OnRunContinue ()
		{
			ResumeSelf ();
		}

		public override void OnRunLose ()
		{
			PauseSelf ();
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

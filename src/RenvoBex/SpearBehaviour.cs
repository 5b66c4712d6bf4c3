/*
 * Drives a spear-throwing enemy as a chain of actions, each picked by ChooseAction when the
 * previous one finishes. If the quarry lies outside advanceAngleRange of straight ahead, the enemy
 * turns toward it. It backs off when too close or unarmed, closes in when too far, and otherwise
 * triggers the throw animation. The spear is spawned from the pool in ReleaseItem. A reload is
 * then scheduled, and ItemReloaded arms the enemy again.
 */
namespace RenvoBex
{
	using System;
	using ObroVik;
	using UnityEngine;

	/// <summary>
	/// This behaviour:
	/// 1. Advances enemy towards quarry
	/// 2. Retreats enemy from quarry
	/// 3. Rotates enemy between attacks
	/// 4. Choose action whenever previous action is resolved
	/// </summary>
	public class SpearBehaviour : EnemyBehaviour
	{
		#region Public members
		public float advanceAngleRange = 15f;

		public float rotateTime = 0.5f;
		public float spearReloadTime = 2;
		public float spearMinRange = 0.5f;
		public float spearMaxRange = 1.25f;
		public float spearDamage = 20f;
		public AnimationCurve rotateCurve;
		public float maxSpearSpeed;
		public float minSpearSpeed;
		public GameObject spearPrefab;
		public GameObject mySpear;

		public float advanceTime = 0.25f;
		public float advanceMaxSpeed = 0.1f;

		public AnimationCurve advanceCurve;
		#endregion

		#region Private members
		private bool hasSpear = true;
		#endregion

		#region MonoBehaviour Methods

		protected override void OnEnable()
		{
			base.OnEnable();
			// Each pooled re-enable starts armed, whatever state the previous use ended in.
			hasSpear = true;
		}
		protected override void ResumeSelf()
		{
			base.ResumeSelf();
			// An unarmed enemy schedules GetNewSpear again on resume, spearReloadTime from that
			// moment.
			if (!hasSpear)
			{
				Invoke("GetNewSpear", spearReloadTime);
			}
		}
		#endregion

		protected override void ChooseAction()
		{
			// angle.z is read as degrees from 0 to 360. With a range of 15, values of 10 or 350
			// count as facing the quarry. A value of 90 rotates +90 over 0.25 s, and 270 rotates
			// -90, which is the shorter turn.
			Vector3 angle = GetRelativeAngle(quarry);
			if (angle.z > advanceAngleRange && angle.z < 360 - advanceAngleRange)
			{
				if (angle.z < 180)
				{
					RotateToQuarry(angle.z, Math.Abs(rotateTime * angle.z / 180));
				}
				else
				{
					RotateToQuarry(angle.z - 360, Math.Abs(rotateTime * (angle.z - 360) / 180));
				}
				// The rotation tween calls ChooseAction when it completes, so movement is decided
				// only once the enemy faces the quarry.
				return;
			}

			// Find distance to quarry
			// Enemy should retreat/advance instead of chasing
			var distance = (transform.position - quarry.transform.position).magnitude;
			// Subtracting the scaled spinner radius measures to the spinner's edge. For example, a
			// centre distance of 2 with radius 0.5 and factor 1 gives 1.5, which is past
			// spearMaxRange 1.25, so the enemy advances.
			distance -= playerState.spinnerRadius * dataHolder.currentGeneralData.spinnerSizeFactor;
			if (hasSpear)
			{
				if (distance < spearMinRange)
				{
					SetRetreat();
				}
				else
				{
					if (distance > spearMaxRange)
					{
						SetAdvance();
					}
					else
					{
						// Only the animation starts here. The next ChooseAction comes from
						// ThrowSpear once the item is released.
						StartThrowAnimation();
					}
				}
			}
			else
			{
				SetRetreat();
			}
		}

		private void RotateToQuarry(float angle, float time)
		{
			LTDescr tween = LeanTween.rotateAround(gameObject, Vector3.forward, angle, time);
			tween.setEase(rotateCurve).setOnComplete(ChooseAction);
		}

		public void StartThrowAnimation()
		{
			PlaySound("ThrowSpear");
			animator.SetTrigger("Throw");

		}

		protected override void ReleaseItem()
		{
			ThrowSpear();
		}

		protected override void ItemReloaded()
		{
			hasSpear = true;
		}

		private void GetNewSpear()
		{
			animator.SetTrigger("NewItem");
		}



        private void ThrowSpear()
        {
            // An inactive enemy spawns nothing and keeps its spear.
            if (!gameObject.activeSelf)
            {
                return;
            }
            GameObject goSpear = SimplePool.Spawn(spearPrefab, mySpear.transform.position, mySpear.transform.rotation);
            goSpear.transform.SetParent(null);
            ThrownSpearBehaviour spearBehaviour = goSpear.GetComponent<ThrownSpearBehaviour>();
            spearBehaviour.spearDamage = spearDamage;
            spearBehaviour.maxSpearSpeed = maxSpearSpeed;
            spearBehaviour.minSpearSpeed = minSpearSpeed;
            spearBehaviour.ThrowSpear();
            hasSpear = false;
            Invoke("GetNewSpear", spearReloadTime);
            ChooseAction();
        }

        #region Movement
        private void SetRetreat()
        {
            // The speed tweens from 0 to -advanceMaxSpeed, and each update adds that speed along
            // transform.up to the velocity, so the velocity accumulates over the tween. Completion
            // chains to ChooseAction.
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, -advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(ChooseAction);
        }

        private void SetAdvance()
        {
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(ChooseAction);
        }

        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += transform.up * speed;
        }

        private void UpdateSideSpeed(float speed)
        {
            enemyMover.velocity += transform.right * speed;
        }

        #endregion
    }
}

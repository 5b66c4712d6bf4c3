/*
 * Runs an enemy steering loop made of LeanTween tweens. Each tween ends by calling ChooseAction
 * again, so the enemy keeps picking moves until the base class cancels or pauses its tweens. At
 * each pick, an enemy facing more than advanceAngleRange degrees away from the quarry first turns
 * toward it. Once roughly facing it, the enemy retreats, advances or sidesteps depending on how
 * far it is from the spinner's edge. All movement is added to EnemyMover.velocity on each tween
 * update.
 */
using UnityEngine;
using System;

namespace RenvoBex
{
	public class EncircleBehaviour : EnemyBehaviour
	{
		public AnimationCurve rotateCurve;
		public AnimationCurve sideWalkCurve;
		public AnimationCurve advanceCurve;
		public float advanceAngleRange = 15f;
		public float rotateTime = 0.5f;
		public float sideWalkTime = 0.5f;
		public float sideWalkMaxSpeed = 1f;
		public float sideWalkMinRange = 0.5f;
		public float sideWalkMaxRange = 1.25f;
		public float advanceTime = 0.25f;
		public float advanceMaxSpeed = 0.1f;

		protected override void ChooseAction()
		{
			var relativeAngle = GetRelativeAngle (quarry);
			// The z Euler angle lies in 0..360. With the default range of 15, angles strictly
			// between 15 and 345 count as off target, and angles near 0 or 360 count as facing the
			// quarry.
			if (relativeAngle.z > advanceAngleRange && relativeAngle.z < 360f - advanceAngleRange) {
				if (relativeAngle.z < 180f) {
					// Turn time scales with the angle, so a half turn takes the full rotateTime:
					// for z = 90 the enemy turns +90 degrees over 0.5 * 90 / 180 = 0.25 s.
					RotateToQuarry (relativeAngle.z, Math.Abs (rotateTime * relativeAngle.z / 180f));
				} else {
					// Above 180 the enemy turns the short way with a negative angle: for z = 270
					// it turns -90 degrees over 0.25 s.
					RotateToQuarry (relativeAngle.z - 360f, Math.Abs (rotateTime * (relativeAngle.z - 360f) / 180f));
				}
			} else {
				
				var distance = (this.transform.position - quarry.transform.position).magnitude;
				// Subtracting the scaled spinner radius measures the distance from the spinner's
				// edge rather than its centre.
				distance -= playerState.spinnerRadius * dataHolder.currentGeneralData.spinnerSizeFactor;

				if (distance < sideWalkMinRange) {
					SetRetreat ();
				} else if (distance > sideWalkMaxRange) {
					SetAdvance ();
				} else {
					SetSideWalk ();
				}
			}
		}

		private void RotateToQuarry (float angle, float time)
		{
			tween = LeanTween.rotateAround (gameObject, Vector3.forward, angle, time);
			tween.setEase (rotateCurve).setOnComplete (ChooseAction);
		}

		private void SetSideWalk ()
		{
			// The value sweeps from -max to +max, so the sidestep moves one way and then the
			// other, shaped by sideWalkCurve.
			tween = LeanTween.value (gameObject, UpdateSideSpeed, -sideWalkMaxSpeed, sideWalkMaxSpeed, sideWalkTime);
			tween.setEase (sideWalkCurve).setOnComplete (ChooseAction);
		}

		private void SetRetreat ()
		{
			tween = LeanTween.value (gameObject, UpdateSpeed, 0, -advanceMaxSpeed, advanceTime);
			tween.setEase (advanceCurve).setOnComplete (ChooseAction);
		}

		private void SetAdvance ()
		{
			tween = LeanTween.value (gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
			tween.setEase (advanceCurve).setOnComplete (ChooseAction);
		}

		private void UpdateSpeed (float speed)
		{
			// This is added on every tween update because EnemyMover zeroes velocity after
			// applying it each frame.
			enemyMover.velocity += this.transform.up * speed;
		}

		private void UpdateSideSpeed (float speed)
		{
			enemyMover.velocity += this.transform.right * speed;
		}
	}
}

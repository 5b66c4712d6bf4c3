/*
 * A dropped coin or energy pickup. Activate stores its value, sets wall-clock deadlines for
 * blinking and removal, and tweens it outward to a random point inside the arena. FixedUpdate then
 * blinks it by frame counts and despawns it at the deadline. Magnetize pulls it toward a target
 * through a value tween. FlyToHUD moves it to a screen corner and, on arrival, grants energy or
 * coins according to its tag. Pause/resume and lose/continue push both deadlines back by the time
 * spent stopped.
 */
using System;
using UnityEngine;

namespace ObroVik
{
	public class RewardHolder : TTBehaviour
	{
		public SpriteRenderer rewardSpriteRenderer;
		public AnimationCurve moveCurve;
		public AnimationCurve magnetSpeedCurve;
		public GameObject magnetTarget;
		public int value;
		private float steadyDuration;
		private float blinkDuration;
		/// <summary>
		/// DateTime.Now deadlines are unaffected by Time.timeScale, so they are shifted by hand
		/// when play stops.
		/// </summary>
		private DateTime timeBlink;
		private DateTime timeKill;
		private DateTime timePause;
		private bool isBlinking;
		private bool isActive;
		private bool isMoving;
		private bool isMagnetized;
		private bool isFlyingToHud;

		/// <summary>
		/// Cached so that Activate can undo the "FX" layer FlyToHUD sets before the object goes
		/// back to the pool.
		/// </summary>
		private string _originalSortingLayerName;

		public bool IsMagnetized { get { return isMagnetized; } }

		private int blinkFrameCount;
		private float moveStep;
		private bool blinkVisible;
		private Vector3 moveTarget = default(Vector3);
		private LTDescr _magnetTween;

		public override void Awake()
		{
			base.Awake();
			_originalSortingLayerName = rewardSpriteRenderer.sortingLayerName;
		}

		public void Activate(int newValue)
		{
			value = newValue;
			// For example, with rewardMoveTime 0.5, rewardSteadyTime 2 and rewardBlinkTime 1,
			// blinking starts 2.5 s after activation and removal happens at 3.5 s.
			timeBlink = DateTime.Now.AddSeconds(dataHolder.currentGeneralData.rewardMoveTime + dataHolder.currentGeneralData.rewardSteadyTime);
			timeKill = timeBlink.AddSeconds(dataHolder.currentGeneralData.rewardBlinkTime);

			isActive = true;
			isBlinking = false;
			isMagnetized = false;
			blinkVisible = true;
			isFlyingToHud = false;

			float moveRadius = UnityEngine.Random.Range(dataHolder.currentGeneralData.rewardMinMove, dataHolder.currentGeneralData.rewardMaxMove);
			// The int overload of Random.Range excludes its maximum, so the angle is a whole
			// degree from 0 to 359.
			float moveAngle = UnityEngine.Random.Range(0, 360);
			float moveAngleRad = Mathf.Deg2Rad * moveAngle;

			moveTarget.x = transform.position.x + moveRadius * Mathf.Cos(moveAngleRad);
			moveTarget.y = transform.position.y + moveRadius * Mathf.Sin(moveAngleRad);
			moveTarget.z = transform.position.z;

			// The target is clamped to PlayerState's arena edges, so a pickup near a wall stops at
			// the edge.
			moveTarget.x = Mathf.Clamp(moveTarget.x, playerState.minX, playerState.maxX);
			moveTarget.y = Mathf.Clamp(moveTarget.y, playerState.minY, playerState.maxY);

			// With rewardMoveTime 0.5 and fixedDeltaTime 0.02, this gives 0.04 per physics step.
			moveStep = 1.0f / dataHolder.currentGeneralData.rewardMoveTime * Time.fixedDeltaTime;

			isMoving = true;
			rewardSpriteRenderer.gameObject.SetActive(true);
			rewardSpriteRenderer.SetAlpha(1);
			rewardSpriteRenderer.sortingLayerName = _originalSortingLayerName;

			// isMoving stays true until EndMove runs when the tween completes. Magnetize ignores
			// the pickup until then.
			LeanTween.move(gameObject, moveTarget, dataHolder.currentGeneralData.rewardMoveTime)
				.setEase(moveCurve)
				.setOnComplete(EndMove);
		}

		public void Deactivate()
		{
			isActive = false;
			isMagnetized = false;
			isFlyingToHud = false;

			// Cancelling every tween on the object first keeps a pending OnComplete or magnet
			// update from running on the pooled object.
			LeanTween.cancel(gameObject);

			SimplePool.Despawn(gameObject);
		}

		public void Magnetize(GameObject target)
		{
			// Repeated calls from stay contacts start only one magnet tween.
			if (isMoving || !IsPlaying() || isFlyingToHud || isMagnetized)
			{
				return;
			}

			// param runs from 0 to 1 over rewardMagnetizedMoveTime, shaped by magnetSpeedCurve,
			// and feeds UpdateSpeed on each tick.
			_magnetTween = LeanTween.value(gameObject, UpdateSpeed, 0, 1, dataHolder.currentGeneralData.rewardMagnetizedMoveTime).setEase(magnetSpeedCurve);
			magnetTarget = target;
			isMagnetized = true;
		}

		public void FixedUpdate()
		{
			if (!IsPlaying() || !isActive || isFlyingToHud)
			{
				return;
			}

			// The removal deadline is checked before blinking, so an expired pickup is despawned
			// without a final blink step.
			if (DateTime.Now >= timeKill)
			{
				Deactivate();
				return;
			}

			if (DateTime.Now >= timeBlink)
			{
				isBlinking = true;
			}

			if (isBlinking)
			{
				// With rewardBlinkFrames 5 and rewardBlinkOffFrames 3, the sprite shows for 5
				// fixed steps and hides for 3, and repeats.
				blinkFrameCount++;

				if (blinkVisible && blinkFrameCount == dataHolder.currentGeneralData.rewardBlinkFrames)
				{
					blinkFrameCount = 0;
					rewardSpriteRenderer.gameObject.SetActive(false);
					blinkVisible = false;
				}
				else if (!blinkVisible && blinkFrameCount == dataHolder.currentGeneralData.rewardBlinkOffFrames)
				{
					blinkFrameCount = 0;
					rewardSpriteRenderer.gameObject.SetActive(true);
					blinkVisible = true;
				}
			}

			if (isMagnetized)
			{
			}
		}

		/// <summary>
		/// Moves a fraction param of the remaining distance. At distance 4 and param 0.5 it moves 2
		/// units, and at param 1 it lands on the target's current position.
		/// </summary>
		private void UpdateSpeed(float param)
		{
			transform.position = Vector3.MoveTowards(transform.position, magnetTarget.transform.position,
				Vector3.Distance(transform.position, magnetTarget.transform.position) * param);
		}

		public void EndMove()
		{
			isMoving = false;
		}

		public override void OnRunEnter() { }

		public override void OnRunExit()
		{
			Deactivate();
		}

		public override void OnRunStart() { }

		public override void OnRunPause()
		{
			timePause = System.DateTime.Now;
		}

		/// <summary>
		/// If play was paused for 3 s, both deadlines move 3 s later, so the pickup keeps its
		/// remaining lifetime.
		/// </summary>
		public override void OnRunResume()
		{
			TimeSpan delay = System.DateTime.Now - timePause;
			timeBlink = timeBlink.Add(delay);
			timeKill = timeKill.Add(delay);
		}

		public override void OnRunEnd()
		{
			Deactivate();
		}

		public override void OnRunLose()
		{
			timePause = System.DateTime.Now;
		}

		public override void OnRunContinue()
		{
			TimeSpan delay = System.DateTime.Now - timePause;
			timeBlink = timeBlink.Add(delay);
			timeKill = timeKill.Add(delay);
		}

		/// <summary>
		/// A repeat call is ignored. Only the magnet tween is cancelled, by its uniqueId, so it
		/// cannot fight this move.
		/// </summary>
		public void FlyToHUD(Vector3 targetPos)
		{
			if (isFlyingToHud)
			{
				return;
			}

			if (isMagnetized)
			{
				LeanTween.cancel(gameObject, _magnetTween.uniqueId, false);
			}
			isFlyingToHud = true;
			rewardSpriteRenderer.sortingLayerName = "FX";
			rewardSpriteRenderer.SetAlpha(0.5f);
			if (tag == "RewardEnergy")
			{
				PlaySound("CollectEnergy");
			}
			LeanTween.move(gameObject, targetPos, dataHolder.currentGeneralData.rewardCollectAnimationTime).setEaseInOutSine().setOnComplete(() =>
			{
				// An energy pickup adds value to the SpinAbility found in the scene. Coins are
				// doubled while the double-coin boost is active, so value 5 earns and reports 10.
				// For any other tag the object is not deactivated.
				switch (tag)
				{
					case "RewardEnergy":
						UnityEngine.Object.FindObjectOfType<RenvoBex.SpinAbility>().IncreaseHealth(value);
						Deactivate();
						break;
					case "RewardCoins":
						PlaySound("CollectCoins");
						int coinMultiplier = playerState.isDoubleCoinBoostActive ? 2 : 1;
						int finalCoins = value * coinMultiplier;
						EarnCurrency(finalCoins);
						statisticsManager.ReportEvent("CollectCoins", finalCoins);
						Deactivate();
						break;
					default:
						break;
				}
			});
		}

		public override void OnRunStartSwitchLevel() { }

		public override void OnRunEndSwitchLevel() { }
	}
}

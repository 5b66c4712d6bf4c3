/*
 * Lets the player drag the spinner object with a finger, through the InputListener on the same
 * GameObject. A touch records the screen offset between the finger and the object and enables
 * dragging only within touchAreaPixelRadius. Holding then moves the object by that offset, clamped
 * inside the arena minus margin. Touch and release raise the static TouchSpinner and
 * ReleaseSpinner events and toggle the hint, except while the post-revive delay set by
 * OnRunContinue is running.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
	public class MoveDragAbility : TTBehaviour
	{
		public GameObject hintObj;
		public InputListener inputListener;
		/// <summary>
		/// The empty lambdas let both events be raised with no subscribers.
		/// </summary>
		public static event Action TouchSpinner = () => { };
		public static event Action ReleaseSpinner = () => { };

		public float touchAreaPixelRadius = 100; //if the finger goes too far away from the player, it'll not move
		public float margin = 0.1f; //keeping the player from getting to the edge
		public Vector3 startPosition = Vector3.zero;

		/// <summary>
		/// The screen-space offset from the finger to the object, kept so the object does not jump
		/// under the finger.
		/// </summary>
		private Vector3 relativeTouchLocation;
		private bool draggable;
		private bool delayAfterRevive;

		private void Start()
		{
			SetInputs();
		}

		void SetInputs()
		{
			// An InputListener must be on the same GameObject.
			inputListener = GetComponent<InputListener>();
			inputListener.TouchScreen += PlayerTouchScreen;
			inputListener.ReleaseScreen += PlayerReleaseScreen;
			inputListener.HoldScreen += PlayerHoldScreen;
		}

		void PlayerTouchScreen(Vector3 mousePosition)
		{
			if (IsPlaying() && !delayAfterRevive)
			{
				TouchSpinner();
				ToggleHint(false);
			}
			Vector3 playerPixel = Camera.main.WorldToScreenPoint(transform.position);
			playerPixel = new Vector3(playerPixel.x, playerPixel.y, 0);
			// For example, the object at pixel (500,300) and a touch at (450,320) give an offset
			// of (50,-20), magnitude about 53.9. That is under 100, so dragging is enabled. A
			// farther touch leaves draggable unchanged.
			relativeTouchLocation = playerPixel - mousePosition;

			if (relativeTouchLocation.magnitude < touchAreaPixelRadius)
			{ //close to player
				draggable = true;
			}
		}

		void PlayerReleaseScreen(Vector3 mousePosition)
		{
			if (IsPlaying() && !delayAfterRevive)
			{
				ReleaseSpinner();
				ToggleHint(true);
			}
			draggable = false;
		}

		void PlayerHoldScreen(Vector3 mousePosition)
		{
			if (draggable && (IsPlaying() || IsLevelSwitch()))
			{
				// Convert click position to world coordinates
				Vector3 touchPixel = mousePosition + relativeTouchLocation;
				Vector3 targetPosition = Camera.main.ScreenToWorldPoint(touchPixel);
				// Clamping insets the arena by margin on each side: minX -5 with margin 0.1 allows
				// x from -4.9. z is forced to 0.
				transform.position = new Vector3(Mathf.Clamp(targetPosition.x, playerState.minX + margin, playerState.maxX - margin),
						Mathf.Clamp(targetPosition.y, playerState.minY + margin, playerState.maxY - margin), 0);
			}
		}

		void Update()
		{
			// At zero health the position is still clamped every frame.
			if (playerState.Health == 0)
			{
				transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerState.minX + margin, playerState.maxX - margin),
						Mathf.Clamp(transform.position.y, playerState.minY + margin, playerState.maxY - margin), 0);
			}
		}

		void ToggleHint(bool show)
		{
			// The hint is shown only while playing and when show is true. Every other case hides
			// it.
			if (IsPlaying() && show)
			{
				hintObj.SetActive(true);
			}
			else
			{
				hintObj.SetActive(false);
			}
		}

		public override void OnRunEnter()
		{
			ToggleHint(false);
			draggable = true;
		}

		public override void OnRunExit()
		{
			LeanTween.cancel(gameObject);
			ToggleHint(false);
			transform.position = startPosition;
		}

		public override void OnRunStart()
		{
			delayAfterRevive = false;
			ToggleHint(false);
			transform.position = startPosition;
		}

		public override void OnRunEnd()
		{
			LeanTween.cancel(gameObject);
			ToggleHint(false);
			draggable = false;
		}

		public override void OnRunPause() { }

		public override void OnRunResume() { }

		public override void OnRunContinue()
		{
			delayAfterRevive = true;
			// The delayed call is tied to gameObject, so the LeanTween.cancel in OnRunExit and
			// OnRunEnd also drops it. OnRunStart clears the flag itself.
			LeanTween.delayedCall(gameObject, dataHolder.currentGeneralData.enemyDelayAfterRevive, () =>
			{
				delayAfterRevive = false;
			});
		}

		public override void OnRunLose() { }

		public override void OnRunStartSwitchLevel() { }

		public override void OnRunEndSwitchLevel() { }
	}
}

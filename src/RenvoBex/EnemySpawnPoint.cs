/*
 * A timed spawn slot inside an EnemyWave. After InitiateSpawn it waits `time` seconds, then asks
 * the parent wave to create its enemy. Run pauses stop and resume the wait by recording when the
 * Invoke started and subtracting the time already elapsed.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemySpawnPoint : TTBehaviour
	{
		/// <summary>
		/// Chooses how EnemyWave orients the spawned enemy.
		/// </summary>
		public enum StartingRotationMode {Random, TowardsPlayer, SpawnPointRotation};
		public GameObject enemyPrefab;
		public float time;
		public StartingRotationMode startingRotationMode = StartingRotationMode.Random;

		private float timeLeft;
		private float timeInvokeStarted;

		public void InitiateSpawn ()
		{
			CancelInvoke ();
			timeLeft = time;
			ResumeInvoke ();
		}

		public void PauseInvoke()
		{
			// A timeLeft of zero means the enemy was already spawned or the timer never started,
			// so nothing is rescheduled.
			if (timeLeft <= 0f) {
				return;
			}
			// For example, with a time of 2 started at 10 and paused at 11.5, 0.5 s remains.
			timeLeft -= Time.time - timeInvokeStarted;
			CancelInvoke ();
		}

		public void ResumeInvoke()
		{
			if (timeLeft <= 0f) {
				return;
			}
			timeInvokeStarted = Time.time;
			Invoke ("CreateEnemy", timeLeft);
		}

		private void CreateEnemy()
		{
			// Zeroed so that later pauses and resumes skip this slot.
			timeLeft = 0f;
			GetComponentInParent<EnemyWave> ().CreateEnemy (this);
		}

		private void OnDisable ()
		{
			CancelInvoke ();
		}

		private void Update ()
		{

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
			PauseInvoke ();
		}

		public override void OnRunPause ()
		{
			PauseInvoke ();
		}

		public override void OnRunResume ()
		{
			ResumeInvoke ();
		}

		public override void OnRunContinue ()
		{
			ResumeInvoke ();
		}

		public override void OnRunLose ()
		{
			PauseInvoke ();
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

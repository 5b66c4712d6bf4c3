/*
 * Tracks living enemies and decides when the next wave spawns. Enemies join the list through
 * EnemyWave.EnemyBirth and leave through EnemyCollideBehaviour.EnemyDeath, and each death triggers
 * UpdateEnemies. A wave timer built on Invoke spawns further waves after a random interval taken
 * from the level data. The timer pauses when too many enemies are on screen or the run pauses, and
 * it keeps the time left so it can pick up where it stopped. After a revive, Update shows a
 * seconds countdown before spawning resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObroVik;

namespace RenvoBex
{
	public class EnemyManager : TTBehaviour
	{
		public List<GameObject> activeEnemies = new List<GameObject> ();
		public GameObject lastEnemyKilled;
		public float enemyWaveInterval = 1f;
		public bool levelIsWon;

		public bool waveTimerPaused = true;

		public float nextWaveTime;
		private bool newGame;
		private bool isFirstRun = true;

		private float waveStartTime;
		private float remainingTimeInWave;
		private bool waveTimerStoppedByPause;

		public int maxEnemies = 3;

		public Text reviveCountdownText;
		private bool isDelayAfterRevive;
		private int reviveCountdown;
		private System.DateTime nextReviveCountdownUpdate;
	
		public GameObject activeWave;

		public GameObject firstWavePrefab;

		void Start()
		{
			// A persisted flag; the very first run gets firstWavePrefab instead of a level wave.
			isFirstRun = TTPlayerPrefs.GetBool("IsFirstRun", true);
			EnemyCollideBehaviour.EnemyDeath += EnemyCollideBehaviour_EnemyDeath;
			EnemyWave.EnemyBirth += EnemyWave_EnemyBirth;
			reviveCountdownText.gameObject.SetActive (false);
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			EnemyCollideBehaviour.EnemyDeath -= EnemyCollideBehaviour_EnemyDeath;
			EnemyWave.EnemyBirth -= EnemyWave_EnemyBirth;
		}

		void EnemyWave_EnemyBirth (GameObject obj)
		{
			activeEnemies.Add (obj);
		}

		void EnemyCollideBehaviour_EnemyDeath (GameObject obj)
		{
			activeEnemies.Remove (obj);
			UpdateEnemies ();
		}

		public void Update()
		{
			// The countdown steps once per wall-clock second. For enemyDelayAfterRevive = 3 it
			// shows 3, 2 and 1, then at the fourth second hides the text and calls UpdateEnemies.
			if (isDelayAfterRevive && System.DateTime.Now >= nextReviveCountdownUpdate) {
				if (reviveCountdown > 0) {
					reviveCountdownText.text = reviveCountdown.ToString();
					reviveCountdownText.gameObject.SetActive (true);
					reviveCountdown--;
					nextReviveCountdownUpdate = nextReviveCountdownUpdate.AddSeconds (1);
				} else {
					reviveCountdownText.gameObject.SetActive (false);
					isDelayAfterRevive = false;
					UpdateEnemies ();
				}
			}
		}

		private void UpdateEnemies()
		{
			// No spawning happens outside play or during the revive delay.
			if (!IsPlaying () || isDelayAfterRevive) {
				return;
			}
			// Waits while a wave object is still active and creating enemies; EnemyWave despawns
			// itself after its last enemy.
			if (activeWave != null && activeWave.activeSelf) {
				return;
			}
			if (activeEnemies.Count <= 0) {
				// time to create a new batch of enemies!
				if (levelIsWon) {
					levelIsWon = false;
					gameFlow.StartSwitchLevel ();
				} else {
					CreateNewEnemyWave ();
				}
			}
			// The timer restarts from remainingTimeInWave once the count is at or below the
			// level's cap.
			if (waveTimerPaused && activeEnemies.Count <= dataHolder.currentLevel.maxEnemiesOnScreen) {
				SetWaveTimer ();
			}
		}

		private void CreateNewEnemyWave()
		{
			CancelInvoke ();
			var waveToSpawn = dataHolder.currentLevel.GetNewEnemyWavePrefab ();
			var trials = 0;
			if (waveToSpawn == null) {
				Debug.LogError ("CreateNewEnemyWave - wave missing from level");
			}
			// Up to ten more attempts are made, and firstWavePrefab is used if all of them fail.
			while (waveToSpawn == null && trials < 10) {
				trials++;
				waveToSpawn = dataHolder.currentLevel.GetNewEnemyWavePrefab ();
			}
			if (waveToSpawn == null) {
				waveToSpawn = firstWavePrefab;
			}
			Debug.Log (waveToSpawn);
			// Only the first wave of a new run is checked. On the first run ever, it is replaced
			// with firstWavePrefab and the flag is stored as false.
			if (newGame) {
				Debug.Log (isFirstRun);
				if (isFirstRun) {
					waveToSpawn = firstWavePrefab;
					TTPlayerPrefs.SetBool ("IsFirstRun", false);
					isFirstRun = false;
				}
				newGame = false;
			}
			var wave = SimplePool.Spawn (waveToSpawn, Vector3.zero, Quaternion.identity);
			wave.transform.SetParent (null);

			wave.GetComponent<EnemyWave>().InitiateWave();
			PlaySound ("MonsterPop");

			activeWave = wave;
			waveStartTime = Time.time;
			// Draws a fresh random interval for the next wave. If the screen is already over the
			// cap, the timer is paused immediately after it starts.
			remainingTimeInWave = Random.Range (dataHolder.currentLevel.timeBetweenWavesMin, dataHolder.currentLevel.timeBetweenWavesMax);
			SetWaveTimer ();
			if (activeEnemies.Count > dataHolder.currentLevel.maxEnemiesOnScreen) {
				PauseWaveTimer ();
			}
		}

		public void SetWaveTimer ()
		{
			waveStartTime = Time.time;
			waveTimerPaused = false;
			Invoke ("CreateNewEnemyWave", remainingTimeInWave);
		}

		public void PauseWaveTimer ()
		{
			if (waveTimerPaused) {
				return;
			}
			waveTimerPaused = true;
			// For example, 8 s remaining, started at 100 and paused at 103, leaves 5 s.
			remainingTimeInWave = remainingTimeInWave - (Time.time - waveStartTime);
			// CancelInvoke removes every Invoke on this component, which here is the scheduled
			// CreateNewEnemyWave.
			CancelInvoke ();
		}

		#region implemented abstract members of TTBehaviour

		public override void OnRunEnter ()
		{
			levelIsWon = false;
			reviveCountdownText.gameObject.SetActive (false);
		}

		public override void OnRunExit ()
		{

		}

		public override void OnRunStart ()
		{
			newGame = true;
			UpdateEnemies ();
		}

		public override void OnRunEnd ()
		{
			PauseWaveTimer ();
		}

		public override void OnRunPause ()
		{
			// Records whether the timer was running, so that resuming restarts it only in that
			// case.
			waveTimerStoppedByPause = !waveTimerPaused;
			PauseWaveTimer ();
		}

		public override void OnRunResume ()
		{
			// UpdateEnemies returns early while a wave is still spawning, so the timer that the pause
			// stopped restarts here.
			if (waveTimerStoppedByPause) {
				SetWaveTimer ();
			}
			UpdateEnemies ();
		}

		public override void OnRunContinue ()
		{
			isDelayAfterRevive = true;
			// Count of seconds to show before enemies return.
			reviveCountdown = dataHolder.currentGeneralData.enemyDelayAfterRevive;
			nextReviveCountdownUpdate = System.DateTime.Now.AddSeconds (1);
		}

		public override void OnRunLose ()
		{
			CancelInvoke ();
		}

		public override void OnRunStartSwitchLevel ()
		{
			PauseWaveTimer ();
		}

		public override void OnRunEndSwitchLevel ()
		{
			levelIsWon = false;
			UpdateEnemies ();
		}

		#endregion
	}
}

/*
 * A pooled wave object whose direct children each carry an EnemySpawnPoint. InitiateWave starts
 * every child's timer, and each slot calls back CreateEnemy. CreateEnemy takes an enemy from
 * SimplePool, orients it and announces it through EnemyBirth. Once as many enemies as there are
 * children have been created, the wave returns itself to the pool, and EnemyManager treats that as
 * the end of spawning.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemyWave : TTBehaviour
	{
		public static event System.Action<GameObject> EnemyBirth = go => {};
		public bool waveActive = false;
		private int enemiesCreated;
		public float waveTime = 10f;


		private void OnEnable ()
		{
			
		}

		private void Update ()
		{

		}

		public void InitiateWave()
		{
			enemiesCreated = 0;
			waveActive = true;
			// Every direct child must have an EnemySpawnPoint, or this loop fails.
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).GetComponent<EnemySpawnPoint> ().InitiateSpawn ();
			}
		}

		public void CreateEnemy(EnemySpawnPoint enemySpawnPoint)
		{
			// The default random z rotation stays as-is for Random mode.
			var enemy = SimplePool.Spawn (enemySpawnPoint.enemyPrefab, enemySpawnPoint.transform.position, Quaternion.Euler(0f, 0f, Random.value * 360f));
			if (enemySpawnPoint.GetComponent<EnemySpawnPoint> ().startingRotationMode == EnemySpawnPoint.StartingRotationMode.TowardsPlayer) {
				// Rotates from the random start so that the enemy's up direction points at the
				// spinner.
				var relativeAngle = Quaternion.FromToRotation (enemy.transform.up, playerState.spinner.transform.position - enemy.transform.position).eulerAngles;
				enemy.transform.Rotate (relativeAngle);
			} else if (enemySpawnPoint.GetComponent<EnemySpawnPoint> ().startingRotationMode == EnemySpawnPoint.StartingRotationMode.SpawnPointRotation) {
				enemy.transform.rotation = enemySpawnPoint.transform.rotation;
			}
			// Detached from any parent so it moves on its own.
			enemy.transform.SetParent (null);

			enemiesCreated++;

			EnemyBirth (enemy.gameObject);

			UpdateEnemies ();
		}

		private void UpdateEnemies()
		{
			// For example, a wave with 3 children ends after the third CreateEnemy call.
			if (enemiesCreated >= transform.childCount) {
				EndWave ();
			}
		}

		private void EndWave()
		{
			waveActive = false;
			SimplePool.Despawn (gameObject);
		}

		private void OnDisable ()
		{

		}

		#region implemented abstract members of TTBehaviour

		public override void OnRunEnter ()
		{
		}

		public override void OnRunExit ()
		{
			EndWave ();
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

/*
 * Spawns lootAmount pooled pickups at this object's position, using the energy prefab or the coin
 * prefab depending on the type of each reward that rewardsData selects. It passes each pickup its
 * reward value, then returns this generator to the pool.
 */
using UnityEngine;

namespace ObroVik
{
	public class RewardGenerator : TTBehaviour
	{
		public GameObject coinPrefab;
		public GameObject energyPrefab;

		public ScriptableRewards rewardsData;

		/// <summary>
		/// A lootAmount of zero or less spawns nothing, but the generator is still despawned.
		/// </summary>
		public void Activate(int lootAmount = 1)
		{
			for (int i = 0; i < lootAmount; i++)
			{
				ScriptableReward scriptableReward = rewardsData.SelectReward();

				bool isEnergyReward = scriptableReward.type == ScriptableReward.Type.Energy;

				GameObject rewardGO = SimplePool.Spawn((isEnergyReward ? energyPrefab : coinPrefab), transform.position, Quaternion.identity);
				// The position is assigned again after Spawn, in case a reused pooled object kept
				// an old position.
				rewardGO.transform.position = transform.position;
				rewardGO.GetComponent<RewardHolder>().Activate(scriptableReward.value);
			}
			SimplePool.Despawn(gameObject);
		}
		public void FixedUpdate() { }

		public override void OnRunEnter() { }

		public override void OnRunExit() { }

		public override void OnRunStart() { }

		public override void OnRunPause() { }

		public override void OnRunResume() { }

		public override void OnRunEnd() { }

		public override void OnRunLose() { }

		public override void OnRunContinue() { }

		public override void OnRunStartSwitchLevel() { }

		public override void OnRunEndSwitchLevel() { }
	}
}

/*
 * Holds explosion damage and duration as inspector fields. Its Unity callbacks and every run-state
 * hook have empty bodies, so the component does nothing on its own and only carries these values.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class ExplosionBehaviour : TTBehaviour
	{
		public float explosionDamage = 20f;
		public float explosionTime = 0.25f;

		private void OnEnable ()
		{
			
		}

		private void RemoveExplosion()
		{
			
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

/*
 * Applies the velocity that other enemy components add during a frame, then clamps the position to
 * the playfield bounds from playerState and zeroes the velocity.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemyMover : TTBehaviour
	{
		
		public Vector3 velocity;

		public float margin = 0.1f;

		void Start ()
		{
			
		}

		void Update ()
		{
			if (!IsPlaying ()) {
				return;
			}

			// Velocity is applied as a displacement per frame, without scaling by frame time.
			transform.position += velocity;
			// Keeps the enemy margin units inside each edge and forces z to 0.
			transform.position = new Vector3 (Mathf.Clamp (transform.position.x, playerState.minX + margin, playerState.maxX - margin),
				Mathf.Clamp (transform.position.y, playerState.minY + margin, playerState.maxY - margin), 0f);
			// Because velocity is zeroed here, every contributor must add its share again each
			// frame.
			velocity = Vector3.zero;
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

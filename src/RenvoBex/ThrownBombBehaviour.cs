/*
 * Moves a pooled thrown bomb forward with a speed tweened from maxBombSpeed down to zero. The
 * bombObject spins as it moves, and the bomb is clamped to the playerState bounds. When the tween
 * ends, the bomb arms and explodes bombTimer seconds later, or at once if it hits the player.
 * Exploding spawns a pooled explosion carrying bombDamage and despawns the bomb. Pausing cancels
 * the fuse Invoke, so resuming an armed bomb restarts the full fuse.
 */
namespace RenvoBex
{
    using ObroVik;
    using UnityEngine;

    /// <summary>Moves the thrown bomb forward while slowing it down,
    /// arms it when it stops and explodes it after a timer.
    /// To be attached to prefabs</summary>
    public class ThrownBombBehaviour : TTBehaviour
    {
        #region Public members
        public float BombThrownTime = 0.5f;
        public float maxBombSpeed;
        public float currentBombSpeed;
        public float bombDamage = 20;
        public float bombTimer = 1f;
        public AnimationCurve bombThrowTime;
        public GameObject bombObject;
        public GameObject explosionPrefab;
        public float bombSpinSpeed=5;
        public float bombSpinDirection=-1;
        #endregion


        #region Private members




        private bool bombActive;
        private bool bombArmed;

        #endregion

        #region MonoBehaviour Methods

        private void OnEnable()
        {


            // Pooled bombs are re-enabled for reuse, so the flags, tweens and spin are reset here.
            bombArmed = false;
            bombActive = false;
            LeanTween.cancel(gameObject);
            bombSpinDirection=-1;
            bombObject.transform.localRotation=Quaternion.identity;
            // Picks the spin direction at random, with an equal chance of each way.
            if (Random.value<0.5f)
            {
                bombSpinDirection = 1;

            }
        }

        #endregion

        #region Bomb behaviour

        public void ThrowBomb()
        {
            bombActive = true;
            LeanTween.value(gameObject, UpdateBombSpeed, maxBombSpeed, 0, BombThrownTime).setEase(bombThrowTime).setOnComplete(ArmBomb);

        }
        public void UpdateBombSpeed(float speed)
        {
            // Rotation and movement are applied once per tween update with no time scaling, so
            // each step is a fixed amount.
            bombObject.transform.Rotate(new Vector3(0, 0, bombSpinSpeed * bombSpinDirection));
            currentBombSpeed = speed;
            transform.position += transform.up * currentBombSpeed;
            // Clamping keeps the bomb inside the playerState rectangle, and z is flattened to 0.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerState.minX, playerState.maxX), Mathf.Clamp(transform.position.y, playerState.minY, playerState.maxY), 0);
        }

        private void ArmBomb()
        {
            PlaySound("BombFuze");
            bombArmed = true;
            Invoke("Explode", bombTimer);
        }

        public void Explode()
        {
            // The call is ignored while not playing, so a hit outside play leaves the bomb where
            // it is.
            if (!IsPlaying())
            {
                return;
            }
            PlaySound("BombExplosion");

            // Clears the pending fuse, which matters when a hit triggers the explosion before the
            // timer runs out.
            CancelInvoke();
            LeanTween.cancel(gameObject);

            var go = SimplePool.Spawn(explosionPrefab, transform.position, Quaternion.identity);
            go.GetComponent<ExplosionBehaviour>().explosionDamage = bombDamage;
            go.transform.SetParent(null);
            bombArmed = false;
            bombActive = false;
            // The bomb is despawned last, after the explosion has taken its position.
            SimplePool.Despawn(gameObject);
            statisticsManager.ReportEvent("Explosion", 1);
        }

        public void OnHitPlayer()
        {
            Explode();
        }

        public void OnDisable()
        {
            CancelInvoke();
            bombActive = false;
        }

        private void PauseSelf()
        {
            CancelInvoke();
            LeanTween.pause(gameObject);
        }

        private void ResumeSelf()
        {
            LeanTween.resume(gameObject);
            // Only an armed bomb has a fuse to restart, and it restarts from the full bombTimer.
            // For example, 0.7 s left at pause becomes 1 s after resume.
            if (bombArmed)
            {
                ArmBomb();
            }
        }

        #endregion

        #region TTBehaviour Block

        public override void OnRunEnter()
        {
            CancelInvoke();
        }

        public override void OnRunExit()
        {
            CancelInvoke();
            // Leaving a run returns this bomb to the pool.
            SimplePool.Despawn(gameObject);
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunPause()
        {
            PauseSelf();
        }

        public override void OnRunResume()
        {
            ResumeSelf();

        }

        public override void OnRunContinue()
        {
            ResumeSelf();
        }

        public override void OnRunLose()
        {
            PauseSelf();
        }

        public override void OnRunStartSwitchLevel()
        {
            // Level switches pause and resume the bomb in the same way as a run pause and resume.
            PauseSelf();
        }

        public override void OnRunEndSwitchLevel()
        {
            ResumeSelf();

        }

        #endregion
    }
}

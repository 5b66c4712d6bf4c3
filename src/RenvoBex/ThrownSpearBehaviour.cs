/*
 * Moves a pooled spear along its up direction in Update while playing. ThrowSpear activates it and
 * tweens its per-frame step from maxSpearSpeed to minSpearSpeed, after which the last value holds.
 * Hitting the player, exiting a wall or leaving the run despawns it back to the pool.
 */
namespace RenvoBex
{
    using ObroVik;
    using UnityEngine;

    /// <summary>Moves the thrown spear in a straight line
    /// until it hits the player or exits a wall.
    /// To be attached to prefabs</summary>
    public class ThrownSpearBehaviour : TTBehaviour
    {
        #region Public members
        public float spearChangeSpeedTime = 0.5f;
        public float maxSpearSpeed;
        public float minSpearSpeed;
        public float currentSpearSpeed;
        public float spearDamage = 20;
        public AnimationCurve spearChangeSpeedtimeCurve;
        #endregion

        #region Private members
        private bool spearActive;
        #endregion

        #region MonoBehaviour Methods

        private void OnEnable()
        {
            // A re-enabled pooled spear stays still until ThrowSpear is called again.
            spearActive = false;
            LeanTween.cancel(gameObject);
        }
        #endregion

        #region Spear behaviour

        public void ThrowSpear()
        {
            spearActive = true;
            // There is no completion callback, so once the tween ends currentSpearSpeed stays at
            // minSpearSpeed.
            LeanTween.value(gameObject, UpdateSpearSpeed, maxSpearSpeed, minSpearSpeed, spearChangeSpeedTime).setEase(spearChangeSpeedtimeCurve);

        }

        public void UpdateSpearSpeed(float speed)
        {
            currentSpearSpeed = speed;
        }
        private void Update()
        {
            // Movement halts whenever the game is not playing, independently of the tween pause.
            if (!IsPlaying())
            {
                return;
            }
            if (spearActive)
            {
                // Each frame moves the spear a fixed distance, with no Time.deltaTime factor.
                transform.position += transform.up * currentSpearSpeed;
            }
        }

        public void OnHitPlayer()
        {
            SimplePool.Despawn(gameObject);
        }

        public void OnExitWall()
        {
            SimplePool.Despawn(gameObject);
        }

        private void PauseSelf()
        {
            // Pausing freezes only the speed tween; the movement itself is stopped by the
            // IsPlaying check in Update.
            LeanTween.pause(gameObject);
        }

        private void ResumeSelf()
        {
            LeanTween.resume(gameObject);
        }

        #endregion

        #region TTBehaviour Block

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
            // Despawning on run exit clears any spear that is still flying.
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
        }

        public override void OnRunEndSwitchLevel()
        {
        }

        #endregion
    }
}

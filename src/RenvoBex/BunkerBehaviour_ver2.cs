/*
 * The same shield-cycling enemy with a different order of steps. The rotation leads to an
 * unshielded advance, and the advance ends with the armor-on animation. The next ArmorOver raises
 * the shield and holds it for bunkerTime before armor-off. The ArmorOver after that drops the
 * shield and chooses a new heading. Unlike BunkerBehaviour, no speed is added while the shield is
 * up.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class BunkerBehaviour_ver2 : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public AnimationCurve advanceCurve;

        public GameObject shieldObject;

        public float randomAngleRange = 30;
        public float rotateTime = 0.5f;
        public float bunkerTime = 0.5f;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;

        protected override void ChooseAction()
        {
            Vector3 angle = GetRelativeAngle(quarry);
            // Adds a uniform random offset of ±randomAngleRange/2 to the quarry angle, for example
            // ±15 degrees with the default 30.
            angle = new Vector3(0, 0, angle.z - randomAngleRange * 0.5f + Random.value * randomAngleRange);
            if (angle.z < 180)
            {
                RotateToChosen(angle.z, System.Math.Abs(rotateTime * angle.z / 180f));
            }
            else
            {
                RotateToChosen(angle.z - 360, System.Math.Abs(rotateTime * (angle.z - 360) / 180f));
            }
        }

        /// <summary>
        /// Cancels pending invokes and tweens, including a running bunker hold, hides the shield
        /// and plays armor-on.
        /// </summary>
        protected override void Reset()
        {
            CancelInvoke();
            LeanTween.cancel(gameObject);
            shieldObject.SetActive(false);
            ActivateBunker();
        }

        void ActivateBunker()
        {
            PlaySound("ShieldOn");
            animator.SetTrigger("ArmorOn");
        }
        void DeactivateBunker()
        {
            PlaySound("ShieldOff");
            animator.SetTrigger("ArmorOff");
        }

        protected override void ArmorOver()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (shieldObject.activeSelf)
            {
                shieldObject.SetActive(false);
                ChooseAction();
            }
            else
            {
                shieldObject.SetActive(true);
                SetBunkerTween();
            }
        }

        protected override void EnemyCollideBehaviour_ShieldHit(GameObject obj)
        { 
        }

        /// <summary>
        /// UpdateBunker is empty, so this tween only delays armor-off by bunkerTime (0.5 s by
        /// default).
        /// </summary>
        private void SetBunkerTween()
        {
            tween = LeanTween.value(gameObject, UpdateBunker, 0, 1, bunkerTime)
                .setOnComplete(() => DeactivateBunker());
        }

        void RotateToChosen(float angle, float time)
        {
            tween = LeanTween.rotateAround(gameObject, Vector3.forward, angle, time);
            // When the turn finishes, the advance begins; the shield is still off at this point.
            tween.setEase(rotateCurve).setOnComplete(() => SetAdvance());
        }

        private void SetAdvance()
        {
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(() => ActivateBunker());
        }

        /// <summary>
        /// Each tween update adds the current value along the facing direction to the mover's
        /// velocity.
        /// </summary>
        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += (Vector3)(Vector2)transform.up * speed;
        }

        private void UpdateBunker(float value) {
        }
    }
}

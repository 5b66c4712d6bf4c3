/*
 * Enemy AI that alternates between turning and advancing behind a shield. ChooseAction aims at the
 * quarry plus a random offset and rotates the shorter way; when the turn ends, the armor-on
 * animation plays. ArmorOver switches the shield: if it is off, the shield comes on and an advance
 * tween runs that ends with the armor-off animation. If the shield is on, it goes off and a new
 * heading is chosen.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class BunkerBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public AnimationCurve advanceCurve;
        public float armoredMoveSpeed;

        public GameObject shieldObject;

        public float randomAngleRange = 30;
        public float rotateTime = 0.5f;
        public float bunkerTime = 0.5f;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;

        protected override void ChooseAction()
        {
            Vector3 angle = GetRelativeAngle(quarry);
            // The offset is uniform within ±randomAngleRange/2. With range 30, a quarry angle of
            // 100 and Random.value 0.2, the target is 100 - 15 + 6 = 91. A result below 0 goes to
            // the first branch and turns by that negative angle.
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
        /// Cancels pending invokes and tweens, hides the shield and plays armor-on, so the cycle
        /// restarts from the shield-raising step.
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

            // Which branch runs depends only on the shield's current state, so each ArmorOver call
            // moves the cycle one step.
            if (shieldObject.activeSelf)
            {
                shieldObject.SetActive(false);
                ChooseAction();
            }
            else
            {
                shieldObject.SetActive(true);
                SetAdvance();
            }
        }

        /// <summary>
        /// Empty override, so shield hits cause no reaction in this enemy.
        /// </summary>
        protected override void EnemyCollideBehaviour_ShieldHit(GameObject obj)
        {
        }

        void RotateToChosen(float angle, float time)
        {
            tween = LeanTween.rotateAround(gameObject, Vector3.forward, angle, time);
            tween.setEase(rotateCurve).setOnComplete(() => ActivateBunker());
        }

       

        /// <summary>
        /// Speed is added along the facing direction while the shield is up; the armor-off
        /// animation follows.
        /// </summary>
        private void SetAdvance()
        {
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(() => DeactivateBunker());
        }

        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += (Vector3)(Vector2)transform.up * speed;
        }
    }
}

/*
 * Enemy AI that turns toward its quarry and charges. ChooseAction returns at once when IsPlaying()
 * is false. If the quarry is more than chargeAngleRange off the facing direction, it rotates the
 * shorter way and decides again. Otherwise it creates dust and runs a speed tween, whose
 * completion also decides again.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class ChargeBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public AnimationCurve chargeCurve;

        float chargeStartTime;

        public float chargeAngleRange = 15;
        public float rotateTime = 0.5f;
        public float chargeTime = 0.5f;
        public float chargeMaxSpeed = 1;

        public float secondDustTime = 0.1f;


        protected override void ChooseAction()
        {
            if (!IsPlaying())
            {
                return;
            }

            Vector3 angle = GetRelativeAngle(quarry);
            // With range 15 and angle 200, the turn is 200 - 360 = -160 degrees, taking 0.5 × 160
            // / 180 ≈ 0.44 s with the default rotateTime.
            if ((angle.z > chargeAngleRange) && (angle.z < (360 - chargeAngleRange)))
            {
                if (angle.z < 180)
                {
                    RotateToQuarry(angle.z, System.Math.Abs(rotateTime * angle.z / 180f));
                }
                else
                {
                    RotateToQuarry(angle.z - 360, System.Math.Abs(rotateTime * (angle.z - 360) / 180f));
                }
            }
            else
            {
                SetChargeQuarry();
            }
        }

        void RotateToQuarry(float angle, float time)
        {
            tween = LeanTween.rotateAround(gameObject, Vector3.forward, angle, time);
            tween.setEase(rotateCurve).setOnComplete(() => ChooseAction());
        }

        private void SetChargeQuarry()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            enemyCollideBehaviour.CreateDust();
            chargeStartTime = Time.time;
            // Tweens from 0 to chargeMaxSpeed. Each update adds the current value along the facing
            // direction to velocity.
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, chargeMaxSpeed, chargeTime);
            tween.setEase(chargeCurve).setOnComplete(() => ChooseAction());
        }

        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += (Vector3)(Vector2)transform.up * speed;
        }
    }
}

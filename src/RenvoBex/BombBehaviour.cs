/*
 * Enemy AI that turns toward its quarry, keeps within a throwing distance band, throws a pooled
 * bomb and then reloads. ChooseAction makes the decision, and each rotation or movement tween
 * calls it again on completion. While the quarry lies more than advanceAngleRange off its facing,
 * it rotates the shorter way. When facing with a bomb, it retreats if too close, advances if too
 * far, and otherwise starts the throw animation. Without a bomb it retreats. ReleaseItem throws
 * the bomb, and GetNewBomb, run after bombReloadTime, triggers the animation that leads to
 * ItemReloaded.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class BombBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        
        public float maxbombSpeed;

        public AnimationCurve advanceCurve;

        public GameObject bombPrefab;

        public GameObject mybomb;


        public float advanceAngleRange = 15;
        public float rotateTime = 0.5f;
        public float bombReloadTime = 2f;

        public float bombMinRange = 0.5f;
        public float bombMaxRange = 1.25f;

        public float bombDamage = 20;

        /// <summary>
        /// False from a throw until ItemReloaded. OnEnable sets it true again, so a re-enabled
        /// enemy starts with a bomb.
        /// </summary>
        bool hasBomb = true;

        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;

        protected override void OnEnable()
        {
            base.OnEnable();
            mybomb.GetComponent<SpriteRenderer>().enabled = true;
            hasBomb = true;
        }

        protected override void ResumeSelf()
        {
            base.ResumeSelf();

            // If resumed without a bomb, the reload is scheduled again from the full
            // bombReloadTime.
            if (!hasBomb)
            {
                Invoke("GetNewBomb", bombReloadTime);
            }
        }

        protected override void ChooseAction()
        {
            Vector3 angle = GetRelativeAngle(quarry);
            // With range 15, angles between 15 and 345 cause a turn. An angle of 90 with
            // rotateTime 0.5 turns +90 in 0.25 s. An angle of 350 turns -10 in about 0.028 s.
            if ((angle.z > advanceAngleRange) && (angle.z < (360 - advanceAngleRange)))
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
                float distFromPlayer = (transform.position - quarry.transform.position).magnitude;
                // The distance is measured to the edge of the quarry. A centre distance of 2 minus
                // a radius of 0.5 times a factor of 1 gives 1.5, which is above the default 1.25,
                // so the enemy advances.
                distFromPlayer -= playerState.spinnerRadius * dataHolder.currentGeneralData.spinnerSizeFactor;

                if (hasBomb)
                {
                    if (distFromPlayer < bombMinRange)
                    {
                        SetRetreat();
                    }
                    else if (distFromPlayer > bombMaxRange)
                    {
                        SetAdvance();
                    }
                    else
                    {
                        StartThrowAnimation();
                    }
                }
                else
                {
                    SetRetreat();
                }
            }
        }

        void RotateToQuarry(float angle, float time)
        {
            // The angle is relative to the current rotation; when the turn ends, the decision runs
            // again.
            LTDescr rot = LeanTween.rotateAround(gameObject, Vector3.forward, angle, time);
            rot.setEase(rotateCurve).setOnComplete(() => ChooseAction());
        }

        public void StartThrowAnimation()
        {
            PlaySound("BombThrow");
            animator.SetTrigger("Throw");
        }

        protected override void ReleaseItem()
        {
            ThrowBomb();
        }

        protected override void ItemReloaded()
        {
            mybomb.GetComponent<SpriteRenderer>().enabled = true;
            hasBomb = true;
        }

        void GetNewBomb()
        {
            animator.SetTrigger("NewItem");
        }

        /// <summary>
        /// Does nothing if the object is inactive. Otherwise it spawns the bomb from the pool at
        /// the held bomb's position and rotation, detaches it, passes on damage and speed, hides
        /// the held bomb and schedules the reload. The follow-up decision then retreats, because
        /// hasBomb is false.
        /// </summary>
        void ThrowBomb()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            GameObject bomb = SimplePool.Spawn(bombPrefab, mybomb.transform.position, mybomb.transform.rotation);
            bomb.transform.SetParent(null);

            ThrownBombBehaviour thrownBomb = bomb.GetComponent<ThrownBombBehaviour>();
            thrownBomb.bombDamage = bombDamage;
            thrownBomb.maxBombSpeed = maxbombSpeed;
           
            thrownBomb.ThrowBomb();

            mybomb.GetComponent<SpriteRenderer>().enabled = false;

            hasBomb = false;
            Invoke("GetNewBomb", bombReloadTime);
           
            ChooseAction();
        }

        private void SetRetreat()
        {
            // Tweens from 0 to -advanceMaxSpeed. Each update adds the current value along the
            // facing direction, so velocity builds up over the tween rather than being set.
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, -advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(() => ChooseAction());
        }

        private void SetAdvance()
        {
            tween = LeanTween.value(gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
            tween.setEase(advanceCurve).setOnComplete(() => ChooseAction());
        }

        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += (Vector3)(Vector2)transform.up * speed;
        }


        private void UpdateSideSpeed(float speed)
        {
            enemyMover.velocity += (Vector3)(Vector2)transform.right * speed;
        }
    }
}

/*
 * Controls the player spinner's animation speed from its health. The animator's Speed float scales
 * linearly between minBlendSpeed and maxBlendSpeed with the health fraction. It ramps up from zero
 * on touch, run resume and continue, and drops to zeroBlendSpeed on release, pause, end or lose.
 * Damage lowers health and briefly dips the speed, while pickups restore health up to maxHealth.
 * Death pushes the spinner away from its killer and then calls LoseRun. It also shows either
 * yannyGO or laurelGO according to a vote read from TTHudManager or from the saved player prefs.
 */
namespace RenvoBex
{
    using System;
    using ObroVik;
    using UnityEngine;

    /// <summary>
    /// This behaviour:
    /// 1. Updates spinning speed according to health
    /// 2. Starts start-spin animation
    /// 3. Starts hit animation (decreased speed)
    /// 4. Manages Spin tween
    /// 6. Starts death animation
    /// </summary>
    public class SpinAbility : TTBehaviour
    {
        #region Public members
        public float menuSize = 2;
        public float spinAccelSpeed = 0.1f;
        public float spinMaxSpeed = 120;
        public float spinSpeed;
        public float maxBlendSpeed = 6;
        public float minBlendSpeed = 2;
        public float zeroBlendSpeed = 1;
        public float startSpinTime = 0.25f;
        public float hitTime = 0.2f;
        public float dieTime = 0.5f;
        public float dieDistance = 2f;
        /// <summary>
        /// Re-fetched whenever the cached animator is missing or inactive, so the first active
        /// child Animator takes over once the cached one is deactivated.
        /// </summary>
        public Animator spinAnimator
        {
            get
            {
                if (_animator == null || !_animator.gameObject.activeInHierarchy)
                {
                    _animator = GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }

        public AnimationCurve hitCurve;
        public AnimationCurve startspinCurve;
        public AnimationCurve dieCurve;

        public GameObject yannyGO;
        public GameObject laurelGO;
        #endregion

        #region Private members

        private Animator _animator;
        private bool voteTaken;
        private bool voteForYanny;
        private LTDescr _spinTween;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // The spinner starts idle at zeroBlendSpeed with full health. Spinning begins only
            // from a touch or a run callback.
            PauseSpinning();
            playerState.Health = dataHolder.currentGeneralData.maxHealth;
            AddListeners();
            voteTaken = TTHudManager.voteWasTaken;
            if (voteTaken)
            {
                voteForYanny=TTHudManager.voteForYanny;
                laurelGO.SetActive(!voteForYanny);
                yannyGO.SetActive(voteForYanny);
            }


        }

        private void Update()
        {
            // Picks up a vote taken after Start, and voteTaken ensures it is applied only once.
            if (!voteTaken && TTHudManager.voteWasTaken)
            {
                voteTaken = true;
                voteForYanny = TTHudManager.voteForYanny;
                laurelGO.SetActive(!voteForYanny);
                yannyGO.SetActive(voteForYanny);
            }
            if (IsPlaying())
            {
                // Health drains continuously while isLosingHealth is set, at
                // spinnerLoseHealthAmount per second because of Time.deltaTime.
                if (playerState.isLosingHealth)
                {
                    DecreaseHealth(dataHolder.currentGeneralData.spinnerLoseHealthAmount * Time.deltaTime);
                }
            }
        }



        private void AddListeners()
        {
            MoveDragAbility.ReleaseSpinner += MoveDragAbility_ReleaseSpinner;
            MoveDragAbility.TouchSpinner += MoveDragAbility_TouchSpinner;
        }

        private void MoveDragAbility_TouchSpinner()
        {
            // Touch and release only affect spinning while playing, so drags at any other time
            // leave the animator alone.
            if (IsPlaying())
            {
                ResumeSpinning();
            }
        }

        private void MoveDragAbility_ReleaseSpinner()
        {
            if (IsPlaying())
            {
                PauseSpinning();
            }
        }

        private void RemoveListeners()
        {
            MoveDragAbility.ReleaseSpinner -= MoveDragAbility_ReleaseSpinner;
            MoveDragAbility.TouchSpinner -= MoveDragAbility_TouchSpinner;
        }

        #endregion

        #region Spin ability

        /// <summary>
        /// Shared by run start, which stays idle, and continue, which spins up. It clears the
        /// drain, straightens the rotation and refills health.
        /// </summary>
        private void Reset(bool resumeSpinning)
        {

            playerState.isLosingHealth = false;
            transform.rotation = Quaternion.identity;
            playerState.Health = dataHolder.currentGeneralData.maxHealth;
            if (resumeSpinning)
            {
                ResumeSpinning();
            }
        }

        public void ResumeSpinning()
        {

            PlaySound("StartSpin");
            // Ramps speedFactor from 0 to 1 over startSpinTime, then SetSpinBlend sets the final
            // health-based value. The tween is stored so that PauseSpinning can cancel just this
            // one.
            _spinTween = LeanTween.value(gameObject, ChangeSpeedWithoutHealth, 0, 1, startSpinTime).setEase(startspinCurve).setOnComplete(SetSpinBlend);
        }

        private void PauseSpinning()
        {
            if (_spinTween != null)
            {
                // Cancelling by uniqueId leaves any other tweens on this object running.
                LeanTween.cancel(gameObject, _spinTween.uniqueId);
            }
            spinAnimator.SetFloat("Speed", zeroBlendSpeed);
        }

        public void StartDeathAnimation(GameObject killer)
        {
            PlaySound("StopSpin");
            PauseSpinning();
            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360);
            if (killer != null)
            {
                // Knocks the spinner back dieDistance along the line from the killer to the
                // spinner. With no killer, LoseRun is called at once.
                var pos = transform.position + (transform.position - killer.transform.position).normalized * dieDistance;
                LeanTween.move(gameObject, pos, dieTime).setEase(dieCurve).setOnComplete(DeathAnimationOver);

            }
            else
            {
                DeathAnimationOver();
            }


        }

        private void DeathAnimationOver()
        {
            gameFlow.LoseRun();
        }

        /// <summary>
        /// Decreases the health on damages.
        /// </summary>
        /// <param name="decreaseAmount">Decrease amount.</param>
        public void DecreaseHealth(float decreaseAmount)
        {
            // Invincible mode skips both the health loss and the hit dip.
            if (dataHolder.currentGeneralData.invincibleMode)
            {
                return;
            }
            playerState.DescreaseHealth(decreaseAmount);
            SetSpinBlend();
            // Cancels every tween on this object, including a spin ramp or an earlier hit dip,
            // before starting a new one.
            LeanTween.cancel(gameObject);
            // The hit dip plays only above 10% health. For example, 8 of 100 health leaves Speed
            // at the value SetSpinBlend has just set.
            if (playerState.Health / dataHolder.currentGeneralData.maxHealth > 0.1f)
            {
                // Tweening the factor from 1 to 0 drops Speed from the health blend toward
                // minBlendSpeed, and SetSpinBlend then restores it.
                LeanTween.value(gameObject, ChangeSpeedWithoutHealth, 1, 0, hitTime).setEase(hitCurve).setOnComplete(SetSpinBlend);
            }
        }

        public void IncreaseHealth(float increaseAmount)
        {

            if (playerState.Health < dataHolder.currentGeneralData.maxHealth)
            {
				var healthBefore = playerState.Health;
                playerState.Health = Mathf.Min(playerState.Health + increaseAmount, dataHolder.currentGeneralData.maxHealth);
				// Reports only the health actually gained, truncated to an int, so 95 of 100 plus
				// 10 reports 5.
				statisticsManager.ReportEvent("CollectEnergy", (int)(playerState.Health - healthBefore));
            }
            SetSpinBlend();
        }

        private void SetSpinBlend()
        {
            // With the default blend speeds of 2 and 6, half health gives 2 + 4 × 0.5 = 4.
            float val = minBlendSpeed + (maxBlendSpeed - minBlendSpeed) * (playerState.Health / dataHolder.currentGeneralData.maxHealth);
            spinAnimator.SetFloat("Speed", val);
        }

        private void ChangeSpeedWithoutHealth(float speedFactor)
        {
            // speedFactor scales only the health part, so a factor of 0 gives minBlendSpeed rather
            // than zero.
            float speed = minBlendSpeed + (maxBlendSpeed - minBlendSpeed) * (playerState.Health / dataHolder.currentGeneralData.maxHealth) * speedFactor;
            spinAnimator.SetFloat("Speed", speed);
        }
        #endregion

        #region TTBehaviour block

        public override void OnRunEnter()
        {
            if (!voteTaken)
            {
                voteTaken = true;
                // If no vote has arrived from the HUD, the stored VoteForYanny preference decides,
                // with false as the default.
                voteForYanny = TTPlayerPrefs.GetBool("VoteForYanny", false);
                laurelGO.SetActive(!voteForYanny);
                yannyGO.SetActive(voteForYanny);
            }
        }

        public override void OnRunExit()
        {
            PauseSpinning();
            transform.rotation = Quaternion.identity;
            // Every active transform in the hierarchy, including this one, has its local rotation
            // cleared.
            var transforms = GetComponentsInChildren<Transform>();
            foreach (var t in transforms)
            {
                t.transform.localRotation = Quaternion.identity;
            }
        }

        public override void OnDestroy()
        {
            // Unsubscribes from the static drag events so they no longer hold this destroyed
            // instance.
            RemoveListeners();
            base.OnDestroy();
        }

        public override void OnRunStart()
        {
            Reset(false);
        }

        public override void OnRunEnd()
        {
            PauseSpinning();
        }

        public override void OnRunPause()
        {
            PauseSpinning();
        }

        public override void OnRunResume()
        {
            ResumeSpinning();
        }

        public override void OnRunContinue()
        {
            Reset(true);
        }

        public override void OnRunLose()
        {
            PauseSpinning();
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

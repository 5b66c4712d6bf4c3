/*
 * Plays an appear sequence each time the object is enabled. The enemy child is hidden, and the
 * Shadow child grows from minScale to full size while its sprite fades in. When the scale tween
 * finishes, the shadow is hidden and the enemy is shown. The child lookups and the AppearOver
 * subscription happen once, on the first enable. Run pause and lose freeze the shadow's tweens,
 * while resume and continue let them run again. The enemyAnimator's AppearOver event is relayed as
 * ShadowOver with this object.
 */
namespace RenvoBex
{
    using System;
    using ObroVik;
    using UnityEngine;

    /// <summary>
    /// This behaviour:
    /// Shows a growing, fading-in shadow when the enemy is enabled,
    /// then hides the shadow and activates the enemy object.
    /// </summary>
    public class ShadowAppearBehaviour : TTBehaviour
    {
        #region Public members
#pragma warning disable

        public float appearTime = 0.5f;
        public float minScale = 0.01f;
        public AnimationCurve appearEase;
        /// <summary>
        /// Starts with an empty delegate, so it can be raised with no null check even when there
        /// are no subscribers.
        /// </summary>
        public event Action<GameObject> ShadowOver = delegate { };
        public EnemyAnimator enemyAnimator;
		public Animator animator;
		#endregion
		#region Private members

		private GameObject shadow;
        private GameObject enemyObject;
        /// <summary>
        /// Guards Initialize, so the lookups and the AppearOver subscription happen once rather
        /// than on every re-enable.
        /// </summary>
        private bool initialized;
        #endregion

        private void Initialize()
        {
            shadow = transform.Find("Shadow").gameObject;
            enemyObject = transform.Find("EnemyObject").gameObject;
            initialized = true;
            enemyAnimator.AppearOver += EnemyAnimator_AppearOver;
            if (shadow != null)
            {
                _sprShadow = shadow.GetComponentInChildren<SpriteRenderer>();
            }
        }

        private void EnemyAnimator_AppearOver(GameObject obj)
        {
            ShadowOver(gameObject);
        }


        private void OnEnable()
        {
            if (!initialized)
            {
                Initialize();
            }
            // Cancels any tweens left on the shadow from an earlier enable before restarting. This
            // stops an old scale tween's completion from showing the enemy early.
            LeanTween.cancel(shadow.gameObject);
            enemyObject.SetActive(false);
            shadow.SetActive(true);
            shadow.transform.localScale = Vector3.one*minScale;
            StartAppearTween();
        }

        private void StartAppearTween()
        {
            // The scale and alpha tweens share appearTime and appearEase, so they finish together.
            // Only the scale tween calls EndAppearTween.
            LeanTween.scale(shadow.gameObject, Vector3.one, appearTime).setEase(appearEase).setOnComplete(EndAppearTween);
            // Alpha runs from 0 to 0.8, so the shadow never reaches full opacity.
            LeanTween.value(shadow.gameObject, UpdateAlpha, 0, 0.8f, appearTime).setEase(appearEase);
        }

        private SpriteRenderer _sprShadow;
        private void UpdateAlpha(float a)
        {
            _sprShadow.SetAlpha(a);
        }

        private void EndAppearTween()
        {
            shadow.SetActive(false);
            enemyObject.SetActive(true);
        }

        private void Update()
        {
        }

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunPause()
        {
            LeanTween.pause(shadow.gameObject);
        }

        public override void OnRunResume()
        {
            LeanTween.resume(shadow.gameObject);
        }

        public override void OnRunContinue()
        {
            LeanTween.resume(shadow.gameObject);
        }

        public override void OnRunLose()
        {
            LeanTween.pause(shadow.gameObject);
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}

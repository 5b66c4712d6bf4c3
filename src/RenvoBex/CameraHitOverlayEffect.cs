/*
 * Drives a UI image that tints the camera view in response to health changes. It listens to the
 * static PlayerState.OnHealthUpdated event. Low health holds the image at a steady alpha, a health
 * drop plays a short fade-in-and-out flash, and any other update hides it. Run lifecycle callbacks
 * reset or set the alpha at run start, end, loss, continue and exit.
 */
using ObroVik;
using UnityEngine;
using UnityEngine.UI;

namespace RenvoBex
{
    public class CameraHitOverlayEffect : TTBehaviour
    {
        public Image img;
        /// <summary>
        /// Set in 0–255 units in the Inspector. Start divides both alpha values by 255 once, so 150
        /// becomes about 0.59.
        /// </summary>
        public float lowHealthAlphaValue = 150;
        public float hitAlphaValue = 104;
        public float hitAnimTime = .08f;

        /// <summary>
        /// Handle of the running flash. While it is non-null, a new flash cannot start until the
        /// tween completes.
        /// </summary>
        LTDescr _alphaTween = null;
        
        void Start()
        {
            AddListeners();
            lowHealthAlphaValue /= 255f;
            hitAlphaValue /= 255f;
            ResetAlpha();
        }

        void AddListeners()
        {
            PlayerState.OnHealthUpdated += PlayerState_OnHealthUpdated;
        }

        void MoveDragAbility_TouchSpinner()
        {
            if (IsPlaying() && !playerState.IsLowHealth())
            {
                img.SetAlpha(0);
            }
        }

        void MoveDragAbility_ReleaseSpinner()
        {
            if (IsPlaying())
            {
                img.SetAlpha(lowHealthAlphaValue);
            }
                
        }

        void PlayerState_OnHealthUpdated(float healthBefore, float healthAfter)
        {
            // Amounts to returning when not playing or when playerState.isLosingHealth is set, so
            // updates in either state leave the image as it is.
            if (!IsPlaying() || ( IsPlaying() && playerState.isLosingHealth)) return;
            
            if (playerState.IsLowHealth())
            {
                img.SetAlpha(lowHealthAlphaValue);
            }
            else if (healthAfter < healthBefore)
            {
                if(_alphaTween != null) return;
                
                img.SetAlpha(0);
                // setLoopPingPong(1) fades the image to hitAlphaValue and back once. The
                // completion callback clears the handle so the next hit can flash.
                _alphaTween = LeanTween.alpha(img.rectTransform, hitAlphaValue, hitAnimTime).setLoopPingPong(1).setOnComplete(() =>
                {
                    _alphaTween = null;
                });
            }
            else
            {
                img.SetAlpha(0);
            }
        }

        void ResetAlpha()
        {
            _alphaTween = null;
            img.SetAlpha(0);
        }

        void RemoveListeners()
        {
            PlayerState.OnHealthUpdated -= PlayerState_OnHealthUpdated;
        }

        /// <summary>
        /// Unsubscribes from the static event so a destroyed overlay is no longer called back.
        /// </summary>
        public override void OnDestroy()
        {
            RemoveListeners();
            base.OnDestroy();
        }
        
        public override void OnRunEnter() { }

        public override void OnRunStart()
        {
            ResetAlpha();
        }

        public override void OnRunPause() {}

        public override void OnRunResume() {}

        public override void OnRunEnd()
        {
            img.SetAlpha(lowHealthAlphaValue);
        }

        public override void OnRunLose()
        {
            img.SetAlpha(lowHealthAlphaValue);
        }

        public override void OnRunContinue()
        {
            ResetAlpha();
        }

        public override void OnRunExit()
        {
            ResetAlpha();
        }

        public override void OnRunStartSwitchLevel() { }

        public override void OnRunEndSwitchLevel() { }
    }
}

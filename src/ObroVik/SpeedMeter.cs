/*
 * Shows the player's health as a rotating dial needle plus a rounded percentage, and flashes and
 * pulses the meter when health changes. It subscribes to the static PlayerState.OnHealthUpdated
 * event in Start and unsubscribes in OnDestroy. At run start and on continue, ReadHealth redraws
 * from the current health without a flash. A single stored tween handle lets only one flash run at
 * a time, so rapid hits don't stack effects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class SpeedMeter : TTBehaviour
    {
        public float minAngle;
        public float maxAngle;

        public float currentAngle;

        public GameObject dialCenter;

        public Text speedText;
        public Image bg;

        public Color loseHealthColor = Color.red;
        public Color gainHealthColor = Color.green;

        public float scaleTime = 0.15f;
        public float scaleAmount = 1.3f;

        public AnimationCurve scaleCurve;

        private Vector3 _orgScale;
        /// <summary>
        /// Non-null while a background flash tween is running. It is cleared by that tween's
        /// completion callback and by ReadHealth.
        /// </summary>
        private LTDescr _alphaDesc;

        void Start()
        {
            AddListeners();
            _orgScale = transform.localScale;
        }

        void AddListeners()
        {
            PlayerState.OnHealthUpdated += PlayerState_OnHealthUpdated;
        }

        void PlayerState_OnHealthUpdated(float oldHealth, float newHealth)
        {
	        // Health changes outside play and the lose dialog are ignored, so the dial keeps its
	        // last drawn value.
	        if (!IsPlaying() && !IsInLoseDialog())
		        return;
            // Health is turned into a fraction of max health and nothing clamps it. For example,
            // 75 of 100 gives 0.75, the text "75", and a needle angle three quarters of the way
            // from minAngle to maxAngle.
            float lerpValue = newHealth / dataHolder.currentGeneralData.maxHealth;
            speedText.text = Mathf.Round( (lerpValue * 100)).ToString();

            currentAngle = minAngle + (maxAngle - minAngle) * lerpValue;
            
            dialCenter.transform.localEulerAngles = new Vector3(0,0, currentAngle);


            // Only a real change flashes. ReadHealth passes the same value twice, so it only
            // redraws.
            if (newHealth != oldHealth)
            {
                ShowHitEffect(newHealth > oldHealth);
            }
        }

        void ReadHealth()
        {
            // Clearing the handle allows the next hit to flash, and the background starts fully
            // transparent.
            _alphaDesc = null;
            SetBGAlpha(0);
            PlayerState_OnHealthUpdated(playerState.Health, playerState.Health);
        }


        void ShowHitEffect(bool increase)
        {
            // While a flash is running, a new hit triggers neither the color flash nor the scale
            // pulse.
            if (_alphaDesc != null)
            {
                return;
            }
            Color targetColor = (increase) ? gainHealthColor : loseHealthColor;
            SetBGColor(targetColor);
            SetBGAlpha(0);

            // Alpha fades 0 to 1 over 0.15 s and back once through ping-pong. Alongside it, the
            // whole meter grows to scaleAmount times the size captured in Start over scaleTime and
            // returns.
            _alphaDesc = LeanTween.alpha(bg.rectTransform, 1, 0.15f).
                setEaseInOutSine().
                setLoopPingPong(1).
                setOnComplete(() =>
                {
                    _alphaDesc = null;
                });
            LeanTween.scale(gameObject, _orgScale * scaleAmount, scaleTime).setEaseInOutSine().setLoopPingPong(1);
        }


        void TweenAngleChange(float oldAngle, float newAngle)
        {
        }

        void SetBGAlpha(float a)
        {
            Color c = bg.color;
            c.a = a;
            bg.color = c;
        }

        void SetBGColor(Color newColor)
        {
            // Only RGB is copied, so the alpha driven by SetBGAlpha and the tween is kept.
            Color c = bg.color;
            c.r = newColor.r;
            c.b = newColor.b;
            c.g = newColor.g;
            bg.color = c;
        }

        void RemoveListeners()
        {
            PlayerState.OnHealthUpdated -= PlayerState_OnHealthUpdated;

        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            RemoveListeners();
        }


        public override void OnRunEnter()
        {

        }

        public override void OnRunExit()
        {

        }

        public override void OnRunStart()
        {
            ReadHealth();
        }

        public override void OnRunPause()
        {

        }

        public override void OnRunResume()
        {

        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunLose()
        {

        }

        public override void OnRunContinue()
        {
            ReadHealth();
        }

        public override void OnRunStartSwitchLevel()
        {

        }

        public override void OnRunEndSwitchLevel()
        {

        }
    }
}

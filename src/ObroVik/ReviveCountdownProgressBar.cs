/*
 * Runs a revive countdown against wall-clock time and draws it as a shrinking bar, a seconds label
 * and a spinning object. StartCount reads the configured duration, records the start and end
 * DateTime and turns the countdown on. On each physics step, FixedUpdate works out the time left,
 * redraws the bar and the label, and turns the spinner. When the end time passes, it turns itself
 * off and calls gameFlow.ExitRun. StopCount and the enter, exit and continue hooks stop the
 * countdown without exiting.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

namespace ObroVik
{
    public class ReviveCountdownProgressBar : TTBehaviour
    {
        private bool isActive = false;

        private DateTime timeStart;
        /// <summary>
        /// Wall-clock deadline from DateTime.Now, so the remaining time keeps shrinking even while
        /// FixedUpdate is not being called.
        /// </summary>
        private DateTime timeEnd;
        private float counterSeconds;
        /// <summary>
        /// Total duration in milliseconds, the denominator of the fill fraction.
        /// </summary>
        private float counterMiliseconds;

        private Text timeLeftText;
        private Image bar;

        /// <summary>
        /// Starts at -1 so the first active FixedUpdate always rewrites the label.
        /// </summary>
        private int lastSeconds = -1;

        //------------------------------------------------------------------ 
        public GameObject spinnerCenter;
        /// <summary>
        /// Accumulated spinner angle in degrees; StartCount resets it to 0.
        /// </summary>
        private float rotateZ;

        void Start() {
            timeLeftText = transform.Find("Text").GetComponent<Text>();
            bar = transform.Find("Front").GetComponent<Image>();
            // counterSeconds stays 0 until StartCount sets it, so before that the label shows 0.
            timeLeftText.text = Mathf.CeilToInt(counterSeconds).ToString();
            bar.fillAmount = 1;
        }
        //------------------------------------------------------------------
        override public void OnRunEnter() {
            

            isActive = false;
        }

        override public void OnRunExit() {
            isActive = false;
        }

        public void StartCount() {
            // FixedUpdate is not called while Time.timeScale is 0, so normal speed is restored
            // before the countdown starts.
            Time.timeScale = 1f;
            
            counterSeconds = dataHolder.currentGeneralData.reviveCounterSeconds;
            // Example: 5 seconds gives 5000 ms.
            counterMiliseconds = counterSeconds * 1000;
            timeStart = System.DateTime.Now;
            timeEnd = timeStart.AddSeconds(counterSeconds);
            rotateZ = 0;

            isActive = true;

        }

        public void StopCount() {
            isActive = false;
        }

        void FixedUpdate() {


            if (!isActive) {
                return;
            }

            var timeLeft = timeEnd - System.DateTime.Now;
            // Once past the deadline, stop and exit the run, and return before the bar is written
            // with a negative fraction.
            if (timeLeft.TotalMilliseconds < 0) {
                isActive = false;
                gameFlow.ExitRun();
                return;
            }

            // Uses only the Seconds and Milliseconds parts, so it matches the true remaining
            // fraction only while under a minute is left. Example: 3.25 s left of 5 gives (250 +
            // 3000) / 5000 = 0.65.
            float value = ((timeLeft.Milliseconds + timeLeft.Seconds * 1000f) / counterMiliseconds) ;
            bar.fillAmount = value;
            
            // Rewrites the label only when the whole-second part changes, not on every step.
            if (lastSeconds != timeLeft.Seconds) {
                // Shows Seconds + 1, so 3.25 s left reads "4" and the last partial second reads
                // "1".
                timeLeftText.text = Mathf.Ceil(timeLeft.Seconds+1).ToString();
                lastSeconds = timeLeft.Seconds;
            }

            // Spin speed scales with the fraction left: at 1.0 and a 0.02 s step, that is 14.4
            // degrees a step, or 720 degrees a second, slowing to zero at the end.
            float angle = 720 * value * Time.fixedDeltaTime;
            rotateZ += angle;

            // Keeps the spinner's x and y angles and replaces only z.
            Vector3 currentEulerAngles = spinnerCenter.transform.localEulerAngles;
            spinnerCenter.transform.localEulerAngles = new Vector3(currentEulerAngles.x, currentEulerAngles.y, rotateZ);
             
        } 

        //------------------------------------------------------------------
        override public void OnRunStart(){
            
        }
        //------------------------------------------------------------------
        override public void OnRunPause(){
           
        }
        //------------------------------------------------------------------
        override public void OnRunResume(){
            
        }
        //------------------------------------------------------------------
        override public void OnRunEnd() {
            
        }
        //------------------------------------------------------------------
        override public void OnRunLose() {
            
        }

        override public void OnRunContinue() {
            
            isActive = false;
        }

        //------------------------------------------------------------------
        override public void OnRunStartSwitchLevel() {
            
        }
        //------------------------------------------------------------------
        override public void OnRunEndSwitchLevel() {
            
        }
    }
}

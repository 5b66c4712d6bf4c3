/*
 * Sets the object's scale for menu and game. At Start and on run exit it snaps to
 * spinnerSizeInMenu from the current general data. ScaleToGame instead tweens to spinnerSizeFactor
 * over spinnerResizeTime along scaleCurve. Only x and y take the size, and z stays 1.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class ScaleOnStartAbility : TTBehaviour
    {
        public AnimationCurve scaleCurve;

        public void ScaleToGame()
        {
            // Animated through LeanTween with the inspector curve as easing, unlike the instant
            // menu resize.
            LeanTween.scale(gameObject, new Vector3(dataHolder.currentGeneralData.spinnerSizeFactor, dataHolder.currentGeneralData.spinnerSizeFactor, 1f), dataHolder.currentGeneralData.spinnerResizeTime)
                    .setEase(scaleCurve);
        }

        public void ScaleToMenu()
        {
            // Sets localScale directly, with no tween.
            transform.localScale = new Vector3(dataHolder.currentGeneralData.spinnerSizeInMenu, dataHolder.currentGeneralData.spinnerSizeInMenu, 1f);
        }

        private void Start()
        {
            ScaleToMenu();
        }

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
            ScaleToMenu();
        }
        public override void OnRunStart()
        {
        }
        public override void OnRunEnd()
        {
        }
        public override void OnRunPause()
        {
        }
        public override void OnRunResume()
        {
        }
        public override void OnRunContinue()
        {
        }
        public override void OnRunLose()
        {
        }
        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}

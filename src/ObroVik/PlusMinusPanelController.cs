/*
 * Debug-menu panel whose plus and minus buttons step a parameter up or down through debugManager.
 * The parameter is named after this GameObject, and the run-state callbacks are empty.
 */
namespace ObroVik
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlusMinusPanelController : TTBehaviour
    {
        #region TTBehaviour methods

        public override void OnRunEnter()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunExit()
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

        #endregion

        public void PlusButtonClicked()
        {
            // The key is the object name with "PlusMinusPanel" removed, so "HealthPlusMinusPanel"
            // steps "Health". The step size is decided by IncreaseParam.
            var paramName = name.Replace("PlusMinusPanel", string.Empty);
            debugManager.IncreaseParam(paramName);
        }

        public void MinusButtonClicked()
        {
            // Uses the same key derivation as the plus button, so both buttons always act on the
            // same parameter.
            var paramName = name.Replace("PlusMinusPanel", string.Empty);
            debugManager.DecreaseParam(paramName);
        }
    }
}

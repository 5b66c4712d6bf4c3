/*
 * Debug-menu text-entry panel that passes the entered string straight to debugManager as the value
 * of a parameter named after this object. Its run-state callbacks do nothing.
 */
namespace ObroVik
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class FreeParamPanelController : TTBehaviour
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

        public void ValueChanged(string value)
        {
            // The key is the object name with "FreeParamPanel" removed, so "GravityFreeParamPanel"
            // maps to "Gravity". The value is passed on unchanged, including an empty string.
            var paramName = name.Replace("FreeParamPanel", string.Empty);
            debugManager.SetParam(paramName, value);
        }
    }
}

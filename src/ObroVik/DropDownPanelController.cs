/*
 * Debug-menu dropdown panel that passes the chosen option's text to debugManager as a parameter
 * named after this object. All of its run-state callbacks are empty.
 */
namespace ObroVik
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class DropDownPanelController : TTBehaviour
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

        public void ValueChanged(int index)
        {
            // The parameter key is the GameObject name with "DropListPanel" removed, so
            // "SpeedDropListPanel" gives "Speed".
            var paramName = name.Replace("DropListPanel", string.Empty);
            // Each change makes two SetParam calls: the parameter is set to an empty string first
            // and then to the option text.
            debugManager.SetParam(paramName, string.Empty);
            Dropdown ddl = transform.Find("Dropdown").gameObject.GetComponent<Dropdown>();
            debugManager.SetParam(paramName, ddl.options[index].text);
        }
    }
}

/*
 * Debug-menu panel whose Load passes a setup string straight to debugManager.Load. None of its
 * run-state callbacks do anything.
 */
namespace ObroVik
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LoadPanelControl : TTBehaviour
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

        /// <summary>
        /// The setup string is forwarded unchanged, and nothing here checks it for null or empty.
        /// </summary>
        public void Load(string setup)
        {
            debugManager.Load(setup);
        }
    }
}

/*
 * Shows the target only while a run is entered. It is hidden at Start, shown by OnRunEnter and
 * hidden again by OnRunExit, and the other run callbacks leave it alone.
 */
namespace ObroVik
{
    using UnityEngine;

    /// <summary>
    /// This behaviour is intended to get "hiding" functionality of its GameObject without creating new behaviours.
    /// </summary>
    public class HideInMenu : TTBehaviour
    {
        #region Public members
        /// <summary>
        /// Must be assigned, because Start and both run callbacks dereference it directly.
        /// </summary>
        public GameObject target;
        #endregion


        /// <summary>
        /// Start hides the target unconditionally, so a show that happened before Start is undone.
        /// </summary>
        private void Start()
        {
            target.SetActive(false);
        }

        #region TTBehaviour block

        public override void OnRunEnter()
        {
            target.SetActive(true);
        }

        public override void OnRunExit()
        {
            target.SetActive(false);
        }

        public override void OnRunStart()
        {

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

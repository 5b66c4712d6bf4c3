/*
 * Shows the target outside runs and hides it inside them. It is active at Start, hidden by
 * OnRunEnter and shown again by OnRunExit, and all other run callbacks are empty.
 */
namespace ObroVik
{
    using UnityEngine;

    /// <summary>
    /// This behaviour is intended to get "hiding" functionality of its GameObject without creating new behaviours.
    /// </summary>
    public class HideInRun : TTBehaviour
    {
        #region Public members
        /// <summary>
        /// Must be assigned, because Start, OnRunEnter and OnRunExit dereference it directly.
        /// </summary>
        public GameObject target;
        #endregion


        private void Start()
        {
            // Start forces the target active, which undoes any OnRunEnter that reached this object
            // earlier.
            target.SetActive(true);
        }

        #region TTBehaviour block

        public override void OnRunEnter()
        {
            target.SetActive(false);
        }

        public override void OnRunExit()
        {
            target.SetActive(true  );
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

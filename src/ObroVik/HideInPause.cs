/*
 * Hides the target at Start and while a run is paused, and shows it when the run resumes.
 * Entering, exiting, losing or continuing a run does not change it.
 */
namespace ObroVik
{
    using UnityEngine;

    /// <summary>
    /// This behaviour is intended to get "hiding" functionality of its GameObject without creating new behaviours.
    /// </summary>
    public class HideInPause : TTBehaviour
    {
        #region Public members
        /// <summary>
        /// Must be assigned, because Start, OnRunPause and OnRunResume all use it directly.
        /// </summary>
        public GameObject target;
        #endregion


        private void Start()
        {
            target.SetActive(false);
        }

        #region TTBehaviour block

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {

        }

        public override void OnRunStart()
        {

        }

        public override void OnRunPause()
        {
            target.SetActive(false);
        }

        public override void OnRunResume()
        {
            // OnRunResume is the only place the target is shown, so after Start it stays hidden
            // until a resume arrives.
            target.SetActive(true);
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

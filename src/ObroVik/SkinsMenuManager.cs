/*
 * Menu component that holds scene references for skin items and their select, purchase and
 * selected-background objects, plus a static skin-update event. Every run lifecycle override is
 * empty, so no run phase changes its state.
 */
using System;
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace ObroVik
{
    public class SkinsMenuManager : TTBehaviour
    {

        public GameObject selectButton;
        public GameObject purchaseButton;
        public GameObject selectedBG;
        public List<GameObject> skinItems;

        /// <summary>
        /// Starts with an empty delegate, so raising the event with no subscribers does not throw.
        /// </summary>
        public static event Action OnSkinUpdated = delegate () { };

        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        private int selectedIndex = 1;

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
    }

}

/*
 * Holds the powerup purchase entry points and the run lifecycle hooks. Only PurchaseMagnet changes
 * anything: it sets the magnet boost flag on the shared player state. OpenDialog,
 * PurchaseExtraLife, PurcahseDoubleCoins and every lifecycle override have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{    
    /// <summary>
    /// Derives from TTBehaviour, which supplies playerState and the run lifecycle callbacks that
    /// this class overrides with empty bodies.
    /// </summary>
    public class PowerupManager : TTBehaviour
    {  
        private void Start() {
            
        }

        public void OpenDialog() { 
            
        }

        /// <summary>
        /// Only sets the flag; coin cost and any later reset of the flag are not handled in this
        /// class.
        /// </summary>
        public void PurchaseMagnet() {
            playerState.isMagnetBoostActive = true;
             
        }

        public void PurchaseExtraLife() { 

        }

        public void PurcahseDoubleCoins() { 
        }

        override public void OnRunEnter() { 
            
        }

        //------------------------------------------------------------------
        override public void OnRunStart() { 
            
        }

        //------------------------------------------------------------------
        override public void OnRunEnd() {
            
        }

        //------------------------------------------------------------------
        override public void OnRunExit() { 
        }

        //------------------------------------------------------------------
        override public void OnRunPause() { 
        }

        //------------------------------------------------------------------
        override public void OnRunResume() { 
        }

        //------------------------------------------------------------------
        override public void OnRunContinue() { 
        }

        //------------------------------------------------------------------
        override public void OnRunLose() { 
        }

        //------------------------------------------------------------------
        override public void OnRunStartSwitchLevel() { 
        }

        //------------------------------------------------------------------
        override public void OnRunEndSwitchLevel() {
            
        }
    }
}

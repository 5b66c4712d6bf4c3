/*
 * Scales the magnet object and switches its particle effect according to whether the player's
 * magnet boost is active when a run is entered. With the boost, x and y scale become the
 * configured multiplier (z stays 1) and the particles show. Without it, scale returns to one and
 * the particles stay hidden. Particles are also hidden at startup and on run exit.
 */
using UnityEngine;

namespace ObroVik
{
    public class MagnetHolder : TTBehaviour
    {

        public GameObject magnetParticles;
        void Start()
        {
            magnetParticles.SetActive(false);
        }

        public override void OnRunEnter()
        {
            Vector3 scale = Vector3.one;
            if (playerState.isMagnetBoostActive)
            {
                scale = new Vector3(dataHolder.currentGeneralData.boostMagnetScaleMultiplier, dataHolder.currentGeneralData.boostMagnetScaleMultiplier, 1);
                magnetParticles.SetActive(true);
            }
            else
            {
                magnetParticles.SetActive(false);
            }

            transform.localScale = scale;

        }

        public override void OnRunExit()
        {
            magnetParticles.SetActive(false);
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
    }
}

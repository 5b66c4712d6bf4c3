/*
 * Shows the level background and animates a change to a randomly chosen prefab on each level
 * switch. Two slots, bg1 and bg2, take turns, and isCurrentBg1 tells which slot is visible.
 * SelectBackground instantiates the new prefab in the free slot at one of four anchor positions
 * and records the opposite anchor as the exit. SwitchLevel then tweens the old background to the
 * exit and the new one to the origin. SwitchLevelStep2 flips the slot flag, destroys the old
 * background and calls gameFlow.EndSwitchLevel. A timer started by SwitchLevel runs the same step
 * if IsLevelSwitch() still holds after twice the tween time.
 */
using System.Collections.Generic;
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class Background : TTBehaviour
    {
        /// <summary>
        /// The side the new background enters from; it leaves toward the opposite side.
        /// </summary>
        private enum PositionIndex
        {
            Left,
            Right,
            Up,
            Down
        }
        public GameObject bg1;
        public GameObject bg2;
        /// <summary>
        /// Holds the outgoing background until SwitchLevelStep2 destroys it.
        /// </summary>
        public GameObject prevbg;

        public float bgWidth = 14;
        public float bgHeight = 30;

        public GameObject positionLeft;
        public GameObject positionRight;
        public GameObject positionUp;
        public GameObject positionDown;

        /// <summary>
        /// Flipped only in SwitchLevelStep2 and reset in OnRunExit. While a switch tween runs, it
        /// still points at the outgoing background.
        /// </summary>
        bool isCurrentBg1 = true;
        int currentIndex = 0;

        public List<GameObject> backgroundPrefabs;

        /// <summary>
        /// Tween duration in seconds, replaced from general data in OnRunEnter. The fallback timer
        /// waits twice this long.
        /// </summary>
        float changeBgTime = 2;

        
        Vector3 nextPosition;
        Vector3 nextExitPosition;
        public AnimationCurve wipeCurve;
        private bool _isSwitchLevel;
        PositionIndex positionIndex;

        void Start()
        {
            // Restores normal time speed so the scene starts unpaused.
            Time.timeScale = 1;
            transform.localPosition = Vector3.zero;

            SelectBackground(true);

        }
        public void SelectBackground(bool isFirstTime = false)
        {
            // The first background always uses the fixed index 5, so backgroundPrefabs needs at
            // least six entries. Later calls pick at random.
            int newBg = isFirstTime ? 5 : Random.Range(0, backgroundPrefabs.Count);

            // A repeat of the current index is bumped by one and wrapped to 0 at the end. With 4
            // prefabs and current 3, a roll of 3 becomes 4 and then 0. With a single prefab the
            // same one is reused.
            if (!isFirstTime && newBg == currentIndex)
            {
                newBg += 1;
            }
            if (newBg == backgroundPrefabs.Count)
            {
                newBg = 0;
            }

            // The integer Random.Range excludes the upper bound, so this yields 0 to 3, covering
            // all four sides.
            positionIndex = (PositionIndex)Random.Range(0, 4);

           
            switch (positionIndex)
            {
                case PositionIndex.Left: 
                    nextPosition = positionLeft.transform.position;
                    nextExitPosition = positionRight.transform.position; 
                    break;
                case PositionIndex.Right:
                    nextPosition = positionRight.transform.position;
                    nextExitPosition = positionLeft.transform.position;
                    break;
                case PositionIndex.Up:
                    nextPosition = positionUp.transform.position;
                    nextExitPosition = positionDown.transform.position;
                    break;
                default:
                    nextPosition = positionDown.transform.position;
                    nextExitPosition = positionUp.transform.position;
                    break;
            }
                                   
            // The first background is placed at the origin in bg1. Later ones go into the slot
            // that is not visible, at the entry anchor.
            if (isFirstTime)
            {
                bg1 = Instantiate(backgroundPrefabs[newBg], Vector3.zero, Quaternion.identity);
            }
            else if (isCurrentBg1)
            {
                bg2 = Instantiate(backgroundPrefabs[newBg], nextPosition, Quaternion.identity);
            }
            else
            {
                bg1 = Instantiate(backgroundPrefabs[newBg], nextPosition, Quaternion.identity);
            }

            // Parents the object just created: bg1 on the first call or when bg2 is current,
            // otherwise bg2.
            if (isFirstTime ||!isCurrentBg1)
            {
                bg1.transform.SetParent(transform);
            }
            else
            {
                bg2.transform.SetParent(transform);
            }
            
            isFirstTime = false;
            currentIndex = newBg;
        }

        /// <summary>
        /// For example, with changeBgTime 2 both tweens take 2 s and the fallback fires after 4 s.
        /// Only the exit tween carries the completion callback. If anything throws, the catch runs
        /// SwitchLevelStep2 directly so the switch still ends.
        /// </summary>
        public void SwitchLevel()
        {
            try
            {


                Invoke("TestSwitchLevelComplete" , changeBgTime * 2);

                
                SelectBackground(false);

                // The flag has not been flipped yet, so the visible slot is still the old
                // background and the other slot holds the one just spawned.
                GameObject currentGo = isCurrentBg1 ? bg1 : bg2;
                GameObject nextGo = isCurrentBg1 ? bg2 : bg1;

                prevbg = currentGo;

                switch (positionIndex)
                {
                    case PositionIndex.Left:
                    case PositionIndex.Right:
                        LTDescr horizontalExit = LeanTween.moveX(currentGo, nextExitPosition.x, changeBgTime).setEase(wipeCurve);
                        // Only x is tweened, so the new background keeps the y of its entry
                        // anchor; the vertical case likewise keeps x.
                        LeanTween.moveX(nextGo, 0, changeBgTime);
                        horizontalExit.setOnComplete(() => SwitchLevelStep2());

                        break;
                    case PositionIndex.Up:
                    case PositionIndex.Down:
                       
                        LTDescr verticalExit = LeanTween.moveY(currentGo, nextExitPosition.y, changeBgTime).setEase(wipeCurve);
                       
                        LeanTween.moveY(nextGo, 0, changeBgTime);
                        verticalExit.setOnComplete(() => SwitchLevelStep2());

                        break;
                }

            }
            catch (System.Exception e)
            {
                SwitchLevelStep2();
            }


        }

        /// <summary>
        /// Flipping the flag makes the new background current. Cancelling the timer stops the
        /// fallback from running this step a second time.
        /// </summary>
        private void SwitchLevelStep2()
        {            

            isCurrentBg1 = !isCurrentBg1;

            if (prevbg != null)
            {
                Destroy(prevbg);
            }

            CancelInvoke("TestSwitchLevelComplete");

            gameFlow.EndSwitchLevel();
        }

        /// <summary>
        /// The fallback acts only while IsLevelSwitch() is true, so a switch that has already ended
        /// is not ended again.
        /// </summary>
        private void TestSwitchLevelComplete()
        {
            if(IsLevelSwitch())
                SwitchLevelStep2();
        }

       
        #region Run Event Methods

        public override void OnRunEnter()
        {
            changeBgTime = dataHolder.currentGeneralData.bgSwitchTime;
        }

        /// <summary>
        /// Destroys the visible background, returns to slot bg1 and spawns the first background
        /// again at the origin, ready for the next run.
        /// </summary>
        public override void OnRunExit()
        {
            Destroy(isCurrentBg1 ? bg1 : bg2);
            isCurrentBg1 = true;
            SelectBackground(true);          
        }
        
        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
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
            SwitchLevel();
        }

        public override void OnRunEndSwitchLevel()
        {
            
        }

        #endregion
    }
}

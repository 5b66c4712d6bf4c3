/*
 * A state machine for one run. Each public method sets State to a GameState value, logs it, and
 * raises the matching static event that every TTBehaviour subscribes to. A typical path is Menu,
 * EnterRun (StartPlay), StartRun (Play), EndRun (EndPlay), LoseRun (LoseDialog), then ContinueRun
 * (Play) or ExitRun (Menu). Pausing and level switching branch off Play. The flowData flags let
 * EnterRun and EndRun chain straight into the next step. Apart from StartSwitchLevel, no method
 * checks the current state before changing it.
 */
using System;
using UnityEngine;

namespace ObroVik
{
    public class TTGameFlow : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check. Being
        /// static, it lets any object subscribe without a reference to this component.
        /// </summary>
        public static event Action OnRunEnter = () => { };
        public static event Action OnRunStart = () => { };
        public static event Action OnRunPause = () => { };
        public static event Action OnRunResume = () => { };
        public static event Action OnRunEnd = () => { };
        public static event Action OnRunLose = () => { };
        public static event Action OnRunContinue = () => { };
        public static event Action OnRunExit = () => { };
        public static event Action OnRunStartSwitchLevel = () => { };
        public static event Action OnRunEndSwitchLevel = () => { };

        public enum GameState
        {
            Menu,
            StartPlay,
            Play,
            SwichLevel,
            Pause,
            LoseDialog,
            EndPlay
        }

        /// <summary>
        /// Holds Menu, the enum's first value, even before Start runs.
        /// </summary>
        GameState state;
        public ScriptableFlow flowData;
        public GameState State
        {
            get
            {
                return state;
            }
        }

        void Update()
        {
            // Using Esc key for actions in order to make Pause and resume easier
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape toggles only between Play and Pause; every other state ignores it.
                if (state == GameState.Play)
                {
                    PauseRun();
                }
                else if (state == GameState.Pause)
                {
                    ResumeRun();
                }
            }
        }

        void Log(string log)
        {
            Debug.Log("Flow: " + log);
        }

        // Use this for initialization
        void Start()
        {
            state = GameState.Menu;
        }

        public void EnterRun()
        {
            Log("START RUN");
            // The state is set before the event is raised, so handlers that call IsPlayStart see
            // the new state. When skipStartSequence is set, handlers get OnRunEnter then
            // OnRunStart in the same call, and the state ends at Play.
            state = GameState.StartPlay;
            OnRunEnter();
            if (flowData.skipStartSequence)
            {
                StartRun();
            }
        }
        public void StartRun()
        {
            Log("START RUN PLAY");
            state = GameState.Play;
            OnRunStart();
        }
        public void EndRun()
        {
            Log("END RUN");
            state = GameState.EndPlay;
            OnRunEnd();

            
            // When skipEndSequence is set, the run goes straight from EndPlay to LoseDialog in
            // this call.
            if (flowData.skipEndSequence)
            {
                LoseRun();                
            }
        }
        public void ExitRun()
        {
            Log("EXIT RUN");
            state = GameState.Menu;
            OnRunExit();
        }
        public void PauseRun()
        {
            Log("PAUSE RUN");
            state = GameState.Pause;
            OnRunPause();
        }
        public void ResumeRun()
        {
            Log("RESUME RUN");
            state = GameState.Play;
            OnRunResume();
        }
        public void LoseRun()
        {
            Log("LOSE RUN");
            state = GameState.LoseDialog;
            OnRunLose();
        }
        public void ContinueRun()
        {            
            Log("CONTINUE RUN");
            state = GameState.Play;
            OnRunContinue();
        }

        public void StartSwitchLevel()
        {
            // Repeated calls during a switch raise OnRunStartSwitchLevel only once.
            if (state == GameState.SwichLevel)
            {
                return;
            }
            Log("START SWITCH LEVEL");
            state = GameState.SwichLevel;
            OnRunStartSwitchLevel();
        }

        public void EndSwitchLevel()
        {
            Log("END SWITCH LEVEL");
            // Returns to Play whatever the current state is.
            state = GameState.Play;
            OnRunEndSwitchLevel();
        }
    }
}

/*
 * Abstract base for scene scripts that react to the run lifecycle. The first instance to wake
 * looks up the shared managers and caches them in static fields. Every instance then subscribes
 * its ten abstract handlers to the matching static events on TTGameFlow. OnDestroy removes those
 * subscriptions and any debug-parameter watches added through WatchParam. The protected helpers
 * read the flow state, forward score and currency calls to the cached managers and play sounds, so
 * subclasses can use them only after a base Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    public abstract class TTBehaviour : MonoBehaviour
    {

        /// <summary>
        /// These statics are shared by every subclass instance and are filled once by
        /// InitializeReferences.
        /// </summary>
        protected static TTGameFlow gameFlow;
        static GameObject gameManager;
        protected static PublishingService psdkSupport;
        protected static TTScoreManager scoreManager;
        protected static TTDataHolder dataHolder;
        static TTCurrencyManager currencyManager;
        protected static TTAudioManager audioManager;
        protected static TTSkinsManager skinsManager;
        protected static TTStatisticsManager statisticsManager;
        protected static PlayerState playerState;

        abstract public void OnRunEnter();
        abstract public void OnRunStart();
        abstract public void OnRunPause();
        abstract public void OnRunResume();
        abstract public void OnRunEnd();
        abstract public void OnRunLose();
        abstract public void OnRunContinue();
        abstract public void OnRunExit();
        abstract public void OnRunStartSwitchLevel();
        abstract public void OnRunEndSwitchLevel();
        
        
        /// <summary>
        /// Keyed by parameter name. Watching the same name twice keeps only the latest action here,
        /// so only that one is unwatched in OnDestroy.
        /// </summary>
        Dictionary<string, Action> watches = new Dictionary<string, Action>();
        /// <summary>
        /// Once true it stays true for the life of the static field, including later scene loads,
        /// so the references are not looked up again.
        /// </summary>
        static bool initializedReferences;

        protected static TTDebugManager debugManager = null;
       

        /// <summary>
        /// These data properties read through the static dataHolder, so they are only valid after
        /// some TTBehaviour's Awake has run InitializeReferences.
        /// </summary>
        public ScriptableHud hudData
        {
            get
            {
                return dataHolder.hudData;
            }
        }
        public ScriptableFlow flowData
        {
            get
            {
                return dataHolder.flowData;
            }
        }

        public ScriptableSkins skinsData
        {
            get
            {
                return dataHolder.skinsData;
            }
        }

        public ScriptableAchivements achievemtnsData
        {
            get
            {
                return dataHolder.achivementsData;
            }
        }

        public ScriptableSounds soundsData
        {
            get
            {
                return dataHolder.soundsData;
            }
        }

        /// <summary>
        /// Components that must sit on the game manager come from the object named by
        /// TTags.TTGameManager. PublishingService, TTAudioManager and TTDebugManager are searched
        /// for anywhere in the scene. If that object is not found, the first GetComponent throws,
        /// the flag stays false, and the next Awake tries again. It also copies generalData into
        /// currentGeneralData, so runtime edits go to the working copy.
        /// </summary>
        void InitializeReferences()
        {
            gameManager = GameObject.Find(TTags.TTGameManager);
            gameFlow = gameManager.GetComponent<TTGameFlow>();
            psdkSupport = FindObjectOfType<PublishingService>();
            scoreManager = gameManager.GetComponent<TTScoreManager>();
            dataHolder = gameManager.GetComponent<TTDataHolder>();
            currencyManager = gameManager.GetComponent<TTCurrencyManager>();
            audioManager = FindObjectOfType<TTAudioManager>();
            debugManager = FindObjectOfType<TTDebugManager>();
            skinsManager = gameManager.GetComponent<TTSkinsManager>();
            dataHolder.currentGeneralData.CopyFrom(dataHolder.generalData);
            playerState = gameManager.GetComponent<PlayerState>();
            statisticsManager = gameManager.GetComponent<TTStatisticsManager>();
            initializedReferences = true;
        }

        /// <summary>
        /// A subclass that overrides Awake must call base.Awake, or it gets neither the references
        /// nor the event subscriptions. An object created mid-run receives only the events raised
        /// after it woke.
        /// </summary>
        public virtual void Awake()
        {
            if (!initializedReferences)
            {
                InitializeReferences();
            }
            TTGameFlow.OnRunEnter += OnRunEnter;
            TTGameFlow.OnRunStart += OnRunStart;
            TTGameFlow.OnRunEnd += OnRunEnd;
            TTGameFlow.OnRunExit += OnRunExit;
            TTGameFlow.OnRunPause += OnRunPause;
            TTGameFlow.OnRunResume += OnRunResume;
            TTGameFlow.OnRunLose += OnRunLose;
            TTGameFlow.OnRunContinue += OnRunContinue;
            TTGameFlow.OnRunStartSwitchLevel += OnRunStartSwitchLevel;
            TTGameFlow.OnRunEndSwitchLevel += OnRunEndSwitchLevel;
        }

        // Public support fUnctions
        protected void FindChildrenByTag(GameObject baseObject, string tag, List<GameObject> childrenList)
        {
            for (int i = 0; i < baseObject.transform.childCount; i++)
            {
                GameObject child = baseObject.transform.GetChild(i).gameObject;
                if (child.CompareTag(tag))
                {
                    childrenList.Add(child);
                }
                if (child.transform.childCount > 0)
                {
                    FindChildrenByTag(child, tag, childrenList);
                }
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made in Awake. Subclass overrides must call base.OnDestroy, as
        /// TTLevelManager does, or the static events keep references to this destroyed object.
        /// </summary>
        public virtual void OnDestroy()
        {
            // Called also on Quit game

            TTGameFlow.OnRunEnter -= OnRunEnter;
            TTGameFlow.OnRunStart -= OnRunStart;
            TTGameFlow.OnRunEnd -= OnRunEnd;
            TTGameFlow.OnRunExit -= OnRunExit;
            TTGameFlow.OnRunPause -= OnRunPause;
            TTGameFlow.OnRunResume -= OnRunResume;
            TTGameFlow.OnRunLose -= OnRunLose;
            TTGameFlow.OnRunContinue -= OnRunContinue;
            TTGameFlow.OnRunStartSwitchLevel -= OnRunStartSwitchLevel;
            TTGameFlow.OnRunEndSwitchLevel -= OnRunEndSwitchLevel;

            foreach (string name in watches.Keys)
            {
                debugManager.RequestUnwatchParam(name, watches[name]);
            }
            watches.Clear();
        }

        /// <summary>
        /// Registers the watcher with the debug manager and remembers it so OnDestroy can
        /// unregister it.
        /// </summary>
        protected void WatchParam(string name, Action watcher)
        {
            debugManager.RequestWatchParam(name, watcher);
            watches[name] = watcher;
        }

        protected bool IsPlayStart()
        {
            // Each state check returns false when gameFlow is unset or its object has been
            // destroyed, because UnityEngine.Object converts to false in both cases.
            return gameFlow && gameFlow.State == TTGameFlow.GameState.StartPlay;
        }

        protected bool IsPlayEnd()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.EndPlay;
        }

        protected bool IsInLoseDialog()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.LoseDialog;
        }

        protected bool IsPlaying()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.Play;
        }

        protected bool IsLevelSwitch()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.SwichLevel;
        }


        protected bool IsPaused()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.Pause;
        }

        protected bool IsInMenu()
        {
            return gameFlow && gameFlow.State == TTGameFlow.GameState.Menu;
        }

        /// <summary>
        /// Points given outside the Play state are dropped. That includes StartPlay, Pause,
        /// LoseDialog and level switching.
        /// </summary>
        protected void GiveScore(int value = 1)
        {
            if (IsPlaying())
            {
                scoreManager.GiveScore(value);
            }
        }

        // Multiple Currency
        protected bool UseCurrency()
        {
            return (currencyManager.UseCurrency());
        }
        protected void EarnCurrency(string name, int value)
        {
            currencyManager.Earn(name, value);
        }

        protected bool PayCurrency(string name, int value)
        {
            return (currencyManager.Pay(name, value));
        }

        protected bool CanAffordCurrency(string name, int value)
        {
            return (currencyManager.CanAfford(name, value));
        }

        protected int HowMuchCurrnecy(string name)
        {
            return (currencyManager.HowMuch(name));
        }

        // Single Currency
        protected void EarnCurrency(int value)
        {
            currencyManager.Earn(value);
        }

        protected bool PayCurrency(int value)
        {
            return (currencyManager.Pay(value));
        }

        protected bool CanAffordCurrency(int value)
        {
            return (currencyManager.CanAfford(value));
        }

        protected int HowMuchCurrnecy()
        {
            return (currencyManager.HowMuch());
        }

        protected void PlaySound(string soundId)
        {
            audioManager.PlaySound(soundId);
        }
    }
}

/*
 * Relays animation completion to other code. Each public method ending in AnimationOver raises the
 * matching event with this component's GameObject, so listeners can tell which enemy finished. The
 * Animator is fetched once, on the first enable.
 */
using System;
using ObroVik;
using UnityEngine;


namespace RenvoBex
{
    public class EnemyAnimator : TTBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public event Action<GameObject> ThrowOver = (go) => { };
        public event Action<GameObject> AppearOver = (go) => { };
        public event Action<GameObject> DeathOver = (go) => { };
        public event Action<GameObject> ReloadOver = (go) => { };
        public event Action<GameObject> ArmorOver = (go) => { };

        /// <summary>
        /// Set by Init so that OnEnable fetches the Animator only on the first enable, not on later
        /// re-enables.
        /// </summary>
        bool initialized = false;
        float _orgAnimSpeed = 1.0f;
    
        Animator _animator;

        void Init()
        {
            initialized = true;
            _animator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            if (!initialized)
                Init();
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Raises ThrowOver with this GameObject. The other four ...Over methods do the same for
        /// their own events.
        /// </summary>
        public void ThrowAnimationOver()
        {
            ThrowOver(gameObject);
        }

        public void AppearAnimationOver()
        {
            AppearOver(gameObject);
        }

        public void DeathAnimationOver()
        {
            DeathOver(gameObject);
        }

        public void ReloadAnimationOver()
        {
            ReloadOver(gameObject);
        }

        public void ArmorAnimationOver()
        {
            ArmorOver(gameObject);
        }

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunPause()
        {
            if (_animator != null)
            {
            }
        }

        public override void OnRunResume()
        {
            if (_animator != null)
            {
            }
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

/*
 * Lists possible rewards, each with a type (coins or energy), an amount and a chance, and picks
 * one of them on request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableReward
    {
        public enum Type
        {
            Undefined,
            Coins,
            Energy,
        }
        
        public Type type;
        public int value;
        public int chance;
    }
    
    [CreateAssetMenu(fileName = "RewardsData", menuName = "ObroVik/Rewards Data")]
    public class ScriptableRewards : ScriptableObject
    {
        [SerializeField] public List<ScriptableReward> items;

        /// <summary>
        /// Delegates to SelectOneWeighted over items, using each reward's chance as the weight key.
        /// </summary>
        public ScriptableReward SelectReward()
        {
            return EnumerableExtensions.SelectOneWeighted<ScriptableReward>(items, r => r.chance);
        }
    }
}

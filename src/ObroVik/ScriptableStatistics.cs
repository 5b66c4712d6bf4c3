/*
 * Defines statistics and achievement rules as data. Stat categories hold stats flagged for
 * accumulated, per-run, in-a-row or timed counting. Achievement categories hold achievements, and
 * each achievement is met through a list of conditions. A condition has an id, a comparison, a
 * threshold and in-run, in-row or accumulated flags. CheckCond tests one counted number against
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableStat
    {
        public string id;
        public bool countAccumulate;
        public bool countPerRun;
        public bool countInRow;
        public bool countTimed;
    }

    
    [Serializable]
    public class ScriptableStatCategory
    {
        public string id;
        [SerializeField] public List<ScriptableStat> stats;

    }

    
    [Serializable]
    public class ScriptableCondition
    {
        /// <summary>
        /// The comparisons as CheckCond applies them: equal, not equal, less than, less or equal,
        /// greater than, greater or equal.
        /// </summary>
        public enum Condition
        {
            EQ,
            NE,
            LT,
            LTE,
            GT,
            GTE,
        }
        
        public string id;
        public Condition condition;
        public int value;
        public bool inRun;
        public bool inRow;
        public bool accumulated;

        /// <summary>
        /// Puts the tested number on the left and the configured value on the right. For example,
        /// with GTE and value 10, 12 passes and 9 fails. A condition value outside the enum falls
        /// to default and returns false.
        /// </summary>
        public bool CheckCond(int checkValue)
        {
            switch (condition)
            {
                case Condition.EQ:
                    return checkValue == value;
                case Condition.NE:
                    return checkValue != value;
                case Condition.GT:
                    return checkValue > value;
                case Condition.GTE:
                    return checkValue >= value;
                case Condition.LT:
                    return checkValue < value;
                case Condition.LTE:
                    return checkValue <= value;
                default:
                    return false;
            }
        }
    }
    
    [Serializable]
    public class ScriptableAchiv
    {
        public string id;
        [SerializeField] public List<ScriptableCondition> conditions;
    }
    
    [Serializable]
    public class ScriptableAchivCategory
    {
        public string id;
        [SerializeField] public List<ScriptableAchiv> achivs;

    }



    [CreateAssetMenu(fileName = "StatisticsData", menuName = "ObroVik/Statistics Data")]
    public class ScriptableStatistics : ScriptableObject
    {
        [SerializeField] public List<ScriptableStatCategory> statCategories;
        [SerializeField] public List<ScriptableAchivCategory> achivCategories;

    }
}

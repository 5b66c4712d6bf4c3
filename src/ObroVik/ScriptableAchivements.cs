/*
 * Holds serializable data for achievements. A ScriptableAchivements asset keeps a list of events,
 * and each event id owns a list of achievement entries. Each entry has a target value, a level
 * number, and in-a-row and in-run flags. StoreId and StoreUrl each pair one string for iOS with
 * one for Google.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class StoreId
    {
        public string ios;
        public string google;
        
        /// <summary>
        /// Sets both platform strings at once. Either argument may be null, and it is stored as is.
        /// </summary>
        public StoreId(string iosValue, string googleValue)
        {
            ios = iosValue;
            google = googleValue;
        }
    }

    [Serializable]
    public class StoreUrl
    {
        public string ios;
        public string google;
        
        public StoreUrl(string iosValue, string googleValue)
        {
            ios = iosValue;
            google = googleValue;
        }
    }

    [Serializable]
    public class ScriptableAchivement
    {
        public string id;
        public string description;
        public int value;
        public int inLevel;
        public bool inARow;

        [Header("Other")]
        public bool inRun;
    }


    [Serializable]
    public class ScriptableAchivementEvent
    {
        public string id;
        [SerializeField] public List<ScriptableAchivement> achivements;
    }

    [CreateAssetMenu(fileName = "AchivementsData", menuName = "ObroVik/Achivements Data")]
    public class ScriptableAchivements : ScriptableObject
    {
        [SerializeField] public List<ScriptableAchivementEvent> events;
    }
}

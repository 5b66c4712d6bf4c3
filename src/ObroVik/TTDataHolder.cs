/*
 * Holds the inspector-assigned data assets and debug prefabs on the game manager. TTBehaviour
 * subclasses reach them through the static dataHolder reference and its data properties.
 */
using UnityEngine;

namespace ObroVik
{
    public class TTDataHolder : MonoBehaviour
    {
        [Header("Game Data")]
        public ScriptableHud hudData;
        public ScriptableFlow flowData;
        public ScriptableSkins skinsData;
        public ScriptableAchivements achivementsData;
        public ScriptableStatistics statisticsData;
        public ScriptableGeneralData generalData;
        /// <summary>
        /// TTBehaviour.InitializeReferences overwrites this from generalData, so it serves as the
        /// runtime copy.
        /// </summary>
        public ScriptableGeneralData currentGeneralData;
        public ScriptableSounds soundsData;
        public ScriptableLevels levelsData;
        /// <summary>
        /// TTLevelManager swaps this as levels are passed and resets it to the first level on exit.
        /// </summary>
        public ScriptableLevel currentLevel;



        [Header("Prefabs for debug")]
        public GameObject headerPrefab;
        public GameObject paramFreePrefab;
        public GameObject paramTogglePrefab;

        public void Start()
        {

        }

        protected virtual void Update()
        {
            // NOOP
        }
    }
}

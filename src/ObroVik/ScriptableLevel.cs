/*
 * Describes one level as a pass score, the time range between waves, an enemy cap and groups of
 * wave prefabs. GetNewEnemyWavePrefab chooses a group and then one prefab inside it. The two copy
 * methods overwrite this level's settings from another level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableWave
    {
        [SerializeField] public List<GameObject> wavePrefabs;
        public int chance;
    }

    [Serializable]
    [CreateAssetMenu(fileName = "LevelData", menuName = "ObroVik/Level Data", order = 1)]
    public class ScriptableLevel : ScriptableObject
    {
        public int maxEnemiesOnScreen = 3;
        public int scoreToPass;
        public float timeBetweenWavesMin;
        public float timeBetweenWavesMax;
        [SerializeField] public List<ScriptableWave> weightedWaves;
        
        /// <summary>
        /// Chooses a wave group through SelectOneWeighted, keyed on each group's chance. It then
        /// returns the first item of SelectRandom(1) over that group's prefabs.
        /// </summary>
        public GameObject GetNewEnemyWavePrefab()
        {
            var prefabs = weightedWaves.SelectOneWeighted(w => w.chance).wavePrefabs;
            return prefabs.SelectRandom(1).First();
        }

        /// <summary>
        /// Reuses this level's own list and adds the other level's ScriptableWave references to it.
        /// Both levels then share the same wave objects.
        /// </summary>
        public void CopyFrom(ScriptableLevel otherLevel)
        {
            CopyFromPartial(otherLevel);
            maxEnemiesOnScreen = otherLevel.maxEnemiesOnScreen;
            weightedWaves.Clear();
            foreach (ScriptableWave wave in otherLevel.weightedWaves)
            {
                weightedWaves.Add(wave);
            }
        }

        /// <summary>
        /// Copies only the pass score and wave timing. The enemy cap and the waves stay unchanged.
        /// </summary>
        public void CopyFromPartial(ScriptableLevel otherLevel)
        {
            scoreToPass = otherLevel.scoreToPass;
            timeBetweenWavesMax = otherLevel.timeBetweenWavesMax;
            timeBetweenWavesMin = otherLevel.timeBetweenWavesMin;
        }
    }
}

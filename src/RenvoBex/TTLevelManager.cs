/*
 * Moves through the levels in levelsData as score comes in. It listens to OnScoreUpdated and adds
 * each score change to a per-level counter. When the counter reaches currentLevel.scoreToPass, it
 * points dataHolder.currentLevel at the next level and sets enemyManager.levelIsWon. After the
 * last listed level it plays finalLevel, which is copied from that last level. Each further pass
 * makes finalLevel harder and speeds up Time.timeScale. ExitRun restores the first level, the
 * counters and normal time.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class TTLevelManager : TTBehaviour
    {
        public ScriptableLevel finalLevel;
        public EnemyManager enemyManager;

        int currentLevelScore = 0;
        int prevScore = 0;

        int levelIndex = 0;
        int finalLevelIndex = 0;

        bool isFinalLevel = false;

        void Start()
        {
            TTScoreManager.OnScoreUpdated += ScoreUpdated;
            finalLevelIndex = TTBehaviour.dataHolder.levelsData.levels.Count;
            // levelsData.levels must hold at least one entry, because index finalLevelIndex-1 is
            // read here.
            finalLevel.CopyFrom(TTBehaviour.dataHolder.levelsData.levels[finalLevelIndex-1]);
            ResetLevelData();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TTScoreManager.OnScoreUpdated -= ScoreUpdated;
        }


        public void ScoreUpdated()
        {
            // The counter follows score changes, including drops: a score reset from 40 to 0 adds
            // -40.
            int scoreDiff = TTBehaviour.scoreManager.Score- prevScore;
            prevScore = TTBehaviour.scoreManager.Score;
            currentLevelScore += scoreDiff;            

            if (currentLevelScore >= TTBehaviour.dataHolder.currentLevel.scoreToPass)
            {
                levelIndex++;
                TTBehaviour.statisticsManager.ReportEvent("EnterLevel",1);
                if (levelIndex < finalLevelIndex)
                    TTBehaviour.dataHolder.currentLevel = TTBehaviour.dataHolder.levelsData.levels[levelIndex];
                else if (levelIndex == finalLevelIndex)
                    TTBehaviour.dataHolder.currentLevel = finalLevel;
                else
                {
                    // The target roughly doubles: 15 becomes 15 + ceil(16.5) = 32. Wave gaps
                    // shrink by 5% and game speed rises by 10% on each pass.
                    finalLevel.scoreToPass += Mathf.CeilToInt(finalLevel.scoreToPass * 1.1f);
                    finalLevel.timeBetweenWavesMin *= 0.95f;
                    finalLevel.timeBetweenWavesMax *= 0.95f;
                    Time.timeScale *= 1.1f;
                }

                // Points past the threshold are dropped. For example, with a target of 10 and a
                // counter at 8, a gain of 5 advances the level and the counter restarts at 0, not
                // 3.
                currentLevelScore = 0;
                enemyManager.levelIsWon = true;
            }            
        }

        void ResetLevelData()
        {
            levelIndex = 0;
            currentLevelScore = 0;
            prevScore = 0;
            TTBehaviour.dataHolder.currentLevel = TTBehaviour.dataHolder.levelsData.levels[0];
            // Undoes the speed-ups applied on final-level passes, and re-copies values from the
            // last level into finalLevel.
            Time.timeScale = 1.0f;
            finalLevel.CopyFromPartial(TTBehaviour.dataHolder.levelsData.levels[finalLevelIndex-1]);
        }

        public override void OnRunEnter()
        {

        }

        public override void OnRunStart()
        {

        }

        public override void OnRunEnd()
        {

        }
        public override void OnRunExit()
        {
            ResetLevelData();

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

        }

        public override void OnRunEndSwitchLevel()
        {

        }

    }


}

/*
 * Tracks the current run's score, plus a per-level best and accumulated total stored in
 * PlayerPrefs under keys prefixed "Level<n>_". SetLevel switches the prefix and reloads those
 * totals. GiveScore adds points, saves the accumulated total on every call, and on a new best also
 * saves it and posts it to the leaderboard through PublishingService. Each change raises the
 * static OnScoreUpdated event, which TTLevelManager listens to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class TTScoreManager : MonoBehaviour
    {
        public static event Action OnScoreUpdated = () => { };

        int score = 0;
        int bestScore = 0;
        int accumulatedScore = 0;
        /// <summary>
        /// Not loaded from or saved to PlayerPrefs: it sums points across all levels for this
        /// session only.
        /// </summary>
        int totalAccumulatedScore = 0;
        int previousScore = 0;

        string prefix = "Level1_";
        int level = 1;

        PublishingService gsdkSupport;

        public int Score
        {
            get
            {
                return score;
            }
        }

        public int BestScore
        {
            get
            {
                return bestScore;
            }
        }

        public int AccumulatedScore
        {
            get
            {
                return accumulatedScore;
            }
        }

        public int TotalAccumulatedScore
        {
            get
            {
                return totalAccumulatedScore;
            }
        }
        public int PreviousScore
        {
            get
            {
                return previousScore;
            }
        }
        void Awake()
        {
            // Looks up the object named "PSDKSupport"; if it is missing, this line throws.
            gsdkSupport = GameObject.Find("PSDKSupport").GetComponent<PublishingService>();
        }

        // Use this for initialization
        void Start()
        {
            bestScore = TTPlayerPrefs.GetInt(prefix + "BestScore", 0);
            accumulatedScore = TTPlayerPrefs.GetInt(prefix + "AccumulatedScore", 0);
            OnScoreUpdated();
        }

        public void StartGame()
        {
            score = 0;
            OnScoreUpdated();
        }

        public void EndGame()
        {
            // NOOP
        }


        /// <summary>
        /// SetLevel(3) sets the prefix to "Level3_" and reads previousScore from
        /// "Level2_AccumulatedScore". Level 1 has no earlier level, so its previousScore is 0.
        /// </summary>
        public void SetLevel(int newLevel = 1)
        {
            level = newLevel;
            prefix = "Level" + level.ToString() + "_";
            string prevPrefix = "Level" + (level - 1).ToString() + "_";
            bestScore = TTPlayerPrefs.GetInt(prefix + "BestScore", 0);
            accumulatedScore = TTPlayerPrefs.GetInt(prefix + "AccumulatedScore", 0);

            if (level == 1)
            {
                previousScore = 0;
            }
            else
            {
                previousScore = TTPlayerPrefs.GetInt(prevPrefix + "AccumulatedScore", 0);
            }
            OnScoreUpdated();
        }

        public int GetLevelAccumulatedScore(int index)
        {
            // Only levels 1 to 6 are accepted; any other index returns -1 without reading
            // PlayerPrefs.
            if (index < 1 || index > 6)
            {
                return -1;
            }
            string indexPrefix = "Level" + index.ToString() + "_";
            return TTPlayerPrefs.GetInt(indexPrefix + "AccumulatedScore", 0);
        }

        /// <summary>
        /// Example: with score 8 and best 10, GiveScore(5) makes the score 13, and 13 becomes the
        /// saved best and is posted to the leaderboard.
        /// </summary>
        public void GiveScore(int value = 1)
        {

            score += value;
            accumulatedScore += value;
            totalAccumulatedScore += value;
            TTPlayerPrefs.SetInt(prefix + "AccumulatedScore", accumulatedScore);
            if (score > bestScore)
            {
                bestScore = score;
                TTPlayerPrefs.SetInt(prefix + "BestScore", bestScore);
                gsdkSupport.UpdateLeaderboard(score);
            }
            OnScoreUpdated();
        }

        public bool IsAboveReviveThreshold(int minScore, float minBestScoreRatio)
        {
            // With score 30 and best 60, the ratio is 0.5. When bestScore is 0, the float division
            // gives infinity, which passes the ratio test, or NaN when score is also 0, which
            // fails it.
            float currentRatioInScore = (float)score / bestScore;
            return currentRatioInScore >= minBestScoreRatio && score >= minScore;
        }

    }
}

/*
 * Tracks achievement progress and reports each achievement once through psdkSupport, keeping the
 * reported state in TTPlayerPrefs across sessions. Start builds one AchivementData per achievement
 * from every event group in achievemtnsData and subscribes to score updates, which OnDestroy
 * undoes. Score changes drive ReportEvent and ReportResetEvent by event name. Run callbacks clear
 * in-run progress on entry, reset the streak on continue, and check non-run achievements when a
 * run ends.
 */
using System;
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace ObroVik
{
    public class AchivementData
    {
        public string id;
        public string description;
        public Type type;
        public string eventName;
        public int value;
        public bool inARow;
        public bool inRun;
        public bool isReported;

        public int currentValue;

        /// <summary>
        /// Leaves eventName empty and isReported false; Start fills both in after construction.
        /// </summary>
        public AchivementData(ScriptableAchivement achiv)
        {
            id = achiv.id;
            description = achiv.description;
            eventName = string.Empty;
            value = achiv.value;
            inARow = achiv.inARow;
            inRun = achiv.inRun;
            currentValue = 0;
        }

        /// <summary>
        /// Only achievements whose inRun flag matches the caller's mode can report. For example,
        /// with value 10, a currentValue of 10 or more returns true unless the achievement was
        /// already reported.
        /// </summary>
        public bool ShouldReport(bool isInRun)
        {
            if (isReported || isInRun != inRun)
            {
                return false;
            }

            return currentValue >= value;
        }
    }

    public class TTAchivementsManager : TTBehaviour {

        private List<AchivementData> achivements = new List<AchivementData>();

        void Start()
        {
            // Each achievement takes the id of its event group as eventName, which is the key
            // ReportEvent matches on.
            foreach (ScriptableAchivementEvent achivEvent in achievemtnsData.events)
            {
                foreach (ScriptableAchivement achiv in achivEvent.achivements)
                {
                    AchivementData item = new AchivementData(achiv);
                    item.eventName = achivEvent.id;
                    // Restores the saved reported flag, so achievements already granted in earlier
                    // sessions are never reported again.
                    item.isReported = TTPlayerPrefs.GetBool("IsAchivReported_" + achiv.id, false);
                    achivements.Add(item);
                }
            }
            TTScoreManager.OnScoreUpdated += OnScoreUpdated;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TTScoreManager.OnScoreUpdated -= OnScoreUpdated;
        }

        /// <summary>
        /// Updates every achievement tied to eventName. A streak achievement (inARow) adds value;
        /// any other achievement replaces its progress with value. For example, an inARow target of
        /// 3 fed 1 three times reaches 3 and reports on the third call.
        /// </summary>
        public void ReportEvent(string eventName, int value, bool isInRun = true)
        {
            foreach (AchivementData item in achivements)
            {
                if (item.eventName == eventName)
                {
                    if (item.inARow)
                    {
                        item.currentValue += value;
                    }
                    else
                    {
                        item.currentValue = value;
                    }

                    if (item.ShouldReport(isInRun))
                    {
                        psdkSupport.ReportAchievement(item.id);
                        string key = "IsAchivReported_" + item.id;
                        TTPlayerPrefs.SetBool(key, true);
                        // Saved, so ShouldReport refuses this item for the rest of the session and
                        // in later ones.
                        item.isReported = true;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites progress whether or not the achievement is a streak.
        /// </summary>
        public void ReportResetEvent(string eventName, int value = 0)
        {
            foreach (AchivementData item in achivements)
            {
                if (item.eventName == eventName)
                {
                    item.currentValue = value;
                }
            }
        }

        /// <summary>
        /// Only in-run achievements lose their progress when a run begins; the others keep it.
        /// </summary>
        public override void OnRunEnter()
        {
            foreach (AchivementData item in achivements)
            {
                if (item.inRun)
                {
                    item.currentValue = 0;
                }
            }
        }
        public override void OnRunStart()
        {
        }
        public override void OnRunEnd()
        {
            foreach (AchivementData item in achivements)
            {
                // Passing false means only achievements with inRun false can be reported here.
                if (item.ShouldReport(false))
                {
                    psdkSupport.ReportAchievement(item.id);
                    TTPlayerPrefs.SetBool("IsAchivReported_" + item.id, true);
                    item.isReported = true;
                }
            }
        }

        public override void OnRunExit()
        {
        }
        public override void OnRunPause()
        {
        }
        public override void OnRunResume()
        {
        }
        /// <summary>
        /// Continuing a run breaks the score streak.
        /// </summary>
        public override void OnRunContinue()
        {
            ReportResetEvent("ScoreInRow", 0);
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

        public void OnScoreUpdated()
        {
            // A score of 0 resets the streak and skips every other report.
            if (scoreManager.Score == 0)
            {
                ReportResetEvent("ScoreInRow", 0);
                return;
            }

            ReportEvent("Score", scoreManager.Score);
            // Each nonzero score update adds one to the streak.
            ReportEvent("ScoreInRow", 1);
            ReportEvent("AccumulatedScore", scoreManager.AccumulatedScore);
        }
    }
}

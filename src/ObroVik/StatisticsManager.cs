/*
 * Tracks named gameplay statistics and unlocks achievements from them. Start builds one StatData
 * per configured stat and one AchivData per configured achievement, and restores accumulated
 * totals and reported flags from TTPlayerPrefs. ReportEvent adds a value to every stat whose id
 * matches, in each counter that stat's flags enable. It then has CheckAchivements test each
 * unreported achievement that has a condition on that stat. When all of an achievement's
 * conditions pass, ReportAchiv marks it, saves the flag and passes its id to the publishing
 * service. OnRunEnter zeroes the per-run and in-row counters, while accumulated totals carry over
 * between runs and sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik
{
    /// <summary>
    /// Runtime counters for one configured stat. The flags are copied from its ScriptableStat and
    /// decide which counters ReportEvent updates.
    /// </summary>
    public class StatData
    {
        public string id;
        
        public bool countAccumulate;
        public bool countPerRun;
        public bool countInRow;
        public bool countTimed;

        /// <summary>
        /// runValue counts within the current run and runInRowValue counts a streak.
        /// accumulatedValue is the only counter saved, under "Stat_Accumulated_" + id.
        /// </summary>
        public int runValue;
        public int runInRowValue;
        public int accumulatedValue;

        public StatData(ScriptableStat stat)
        {
            id = stat.id;
            countAccumulate = stat.countAccumulate;
            countPerRun = stat.countPerRun;
            countInRow = stat.countInRow;
            countTimed = stat.countTimed;
        }

    }

    public class AchivData
    {
        public string id;
        public ScriptableAchiv scriptableAchiv;
        
        /// <summary>
        /// Once true, CheckAchivements skips this achievement. The flag is restored from prefs in
        /// Start, so it also stays skipped in later sessions.
        /// </summary>
        public bool isReported = false;
        

        public AchivData(ScriptableAchiv achiv)
        {
            id = achiv.id;
            scriptableAchiv = achiv;
        }        

    }

    public class TTStatisticsManager : TTBehaviour
    {
        /// <summary>
        /// Filled in Start. Before Start runs the list is empty, so ReportEvent matches nothing and
        /// checks no achievements.
        /// </summary>
        private List<StatData> stats = new List<StatData>();
        private List<AchivData> achivs = new List<AchivData>();

        /// <summary>
        /// Looked up once in Start; ReportAchiv forwards unlocked achievement ids to it.
        /// </summary>
        private PublishingService gsdkSupport;

        private void Start()
        {
            gsdkSupport = FindObjectOfType<PublishingService>();

            foreach (var cat in TTBehaviour.dataHolder.statisticsData.statCategories)
            {              
                foreach (var stat in cat.stats)
                {
                    StatData statData = new StatData(stat);
                    if (statData.countAccumulate)
                    {
                        // Only accumulating stats restore a saved value; the run and in-row
                        // counters always start at zero.
                        statData.accumulatedValue = TTPlayerPrefs.GetInt("Stat_Accumulated_" + statData.id, 0);
                    }
                    stats.Add(statData);
                }
            }

            foreach (var cat in TTBehaviour.dataHolder.statisticsData.achivCategories)
            {              
                foreach (var achiv in cat.achivs)
                {
                    AchivData achivData = new AchivData(achiv);
                    // The key has no separator, so an id "Win10" is stored as
                    // "Achiv_ReportedWin10".
                    achivData.isReported = TTPlayerPrefs.GetBool("Achiv_Reported" + achivData.id, false);
                    achivs.Add(achivData);
                }
            }
        }

        /// <summary>
        /// Every stat entry whose id equals eventName is updated. For a stat with countAccumulate
        /// and countPerRun, accumulatedValue 7 and runValue 2, ReportEvent(id, 3) saves 10 and
        /// leaves runValue at 5. An unknown eventName changes nothing and checks no achievements.
        /// </summary>
        public void ReportEvent(string eventName, int value)
        {
            bool statMatched = false;

            foreach (var stat in stats)
            {
                if (stat.id == eventName)
                {
                    if (stat.countAccumulate)
                    {
                        stat.accumulatedValue += value;
                        TTPlayerPrefs.SetInt("Stat_Accumulated_" + stat.id, stat.accumulatedValue);
                    }

                    if (stat.countTimed)
                    {
                    }

                    if (stat.countInRow)
                    {
                        stat.runInRowValue += value;
                    }

                    if (stat.countPerRun)
                    {
                        stat.runValue += value;
                    }

                    statMatched = true;

                    Debug.Log("Report Stat " + eventName + ": InRun=" + stat.runValue + " InRow=" + stat.runInRowValue + " Accumulative=" + stat.accumulatedValue);
                }
            }
            // Achievements are checked once per call, and only if at least one stat matched.
            if (statMatched)
            {
                CheckAchivements(eventName);
            }
        }

        void CheckAchivements(string eventName)
        {
            foreach (var achiv in achivs)
            {
                if (achiv.isReported)
                {
                    continue;
                }

                // An achievement is re-evaluated only when one of its own conditions names the
                // reported event.
                if (achiv.scriptableAchiv.conditions.Count(c => c.id == eventName) == 0)
                {
                    continue;
                }

                // cond is the AND of every condition. A condition naming an unknown stat forces
                // false. A condition with several of the inRun, inRow and accumulated flags must
                // pass each one, and a condition with none of them adds no test.
                bool cond = true;
                foreach (var condition in achiv.scriptableAchiv.conditions)
                {
                    if (stats.Count(s => s.id == condition.id) > 0)
                    {
                        // If several stats share an id, only the first one's counters are tested.
                        StatData st = stats.First(s => s.id == condition.id);
                        if (condition.inRun)
                        {
                            cond &= condition.CheckCond(st.runValue);
                        }
                        if (condition.inRow)
                        {
                            cond &= condition.CheckCond(st.runInRowValue);
                        }
                        if (condition.accumulated)
                        {
                            cond &= condition.CheckCond(st.accumulatedValue);
                        }
                    }
                    else
                    {
                        cond = false;
                    }
                }

                if (cond)
                {
                    ReportAchiv(achiv);
                }
            }
        }

        /// <summary>
        /// The flag is set and saved before the id is handed to the publishing service, so later
        /// checks in this and future sessions skip the achievement.
        /// </summary>
        void ReportAchiv(AchivData achiv)
        {
            
            achiv.isReported = true;
            TTPlayerPrefs.SetBool("Achiv_Reported" + achiv.id, true);
            gsdkSupport.ReportAchievement(achiv.id);
        }


        /// <summary>
        /// Sets the in-row counter of each matching countInRow stat to value (0 by default), for
        /// example to restart a streak. Unlike ReportEvent, it triggers no achievement check.
        /// </summary>
        public void ReportResetEventInRow(string eventName, int value = 0)
        {
            Debug.Log("Report reset Stat " + eventName);
            foreach (var stat in stats)
            {
                if (stat.id == eventName)
                {
                    if (stat.countInRow)
                    {
                        stat.runInRowValue = value;
                    }

                    if (stat.countTimed)
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Like ReportResetEventInRow, but always sets the counter to zero.
        /// </summary>
        public void ReportStopEventInRow(string eventName)
        {

            foreach (var stat in stats)
            {
                if (stat.id == eventName)
                {
                    if (stat.countInRow)
                    {
                        stat.runInRowValue = 0;
                    }

                    if (stat.countTimed)
                    {
                    }
                }
            }
        }

        public void OnScoreUpdated()
        {
        }

        #region Run Event Methods

        /// <summary>
        /// Clears the run and in-row counters of every stat at the start of each run;
        /// accumulatedValue is left untouched.
        /// </summary>
        public override void OnRunEnter()
        {
            foreach (var stat in stats)
            {
                    stat.runValue = 0;
                    stat.runInRowValue = 0;
            }

        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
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

        #endregion
    }
}

/*
 * Holds one combat result as read from JSON: fighters, rounds, rewards, task progress and package
 * changes. The two computed flags below are kept out of serialization.
 */
using System;
using Newtonsoft.Json;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Combat.Data
{
    public class CombatLog
    {
        /// <summary>
        /// Derived only from completeTaskId. Any positive id counts as a finished task.
        /// </summary>
        [JsonIgnore]
        public bool HasCompleteTask
        {
            get { return completeTaskId > 0; }
        }

        /// <summary>
        /// Only a win value of exactly 1 counts. Any other number reads as not won.
        /// </summary>
        [JsonIgnore]
        public bool IsWin
        {
            get { return win == 1; }
        }

        public int completeTaskId;
        public int currTaskId;
        public int killMonsterNum;
        public int nextTaskId;
        public string[] taskBekilled;
        public int win;

        public UnitInfo[] playerList;
        public RewardInfo taskAward;
        public RewardInfo award;
        public int stageId;
        public string currId;
        public ActionInfo[] rounds;
        public PackageChangeVO packageChange;
        public String senceName;
    }
}

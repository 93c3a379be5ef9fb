/*
 * Serializable set of player counters: currencies, popularity, score, visitor figures and the
 * progress counters that quests read. The golds property adds every increase to goldAddCount,
 * operator + merges two sets field by field, and GetProgress maps a quest type number to its
 * counter.
 */
using System;
using UnityEngine;

namespace MilkTea
{
    [Serializable]
    public class Statistics
    {
        public int gems;
        /// <summary>
        /// Public and serialized; assigning _golds directly skips the goldAddCount update done by
        /// golds.
        /// </summary>
        public int _golds;
        public int popularity;
        public int score;
        public int crowds;
        public int crowdsIncrease;
        public int visitRate;
        public int visits;
        public int visitsIncrease;

        /// <summary>
        /// leafLetCount is not read by GetProgress or QuestSystem.IsMeet; the other four counters
        /// here are.
        /// </summary>
        public int leafLetCount;
        public int machineUpgrageCount;
        public int staffCount;
        public int travelCount;
        public int goldAddCount;

        public int golds
        {
            get { return _golds; }
            set
            {
                // Only increases count: from 100, setting 150 adds 50 to goldAddCount, and then
                // setting 120 leaves it unchanged, so spending never lowers quest progress.
                if (value > _golds)
                {
                    goldAddCount += value - _golds;
                }
                _golds = value;
            }
        }

        /// <summary>
        /// A new object holding the field-by-field sums; goldAddCount is summed after golds, whose
        /// setter would otherwise count the summed gold as gained.
        /// </summary>
        public static Statistics operator +(Statistics a, Statistics b)
        {
            Statistics n = new Statistics();
            n.crowds = a.crowds + b.crowds;
            n.gems = a.gems + b.gems;
            n.golds = a.golds + b.golds;
            n.popularity = a.popularity + b.popularity;
            n.score = a.score + b.score;
            n.visitRate = a.visitRate + b.visitRate;
            n.visits = a.visits + b.visits;
            n.crowdsIncrease = a.crowdsIncrease + b.crowdsIncrease;
            n.visitsIncrease = a.visitsIncrease + b.visitsIncrease;
            n.leafLetCount = a.leafLetCount + b.leafLetCount;
            n.machineUpgrageCount = a.machineUpgrageCount + b.machineUpgrageCount;
            n.staffCount = a.staffCount + b.staffCount;
            n.travelCount = a.travelCount + b.travelCount;
            n.goldAddCount = a.goldAddCount + b.goldAddCount;
            return n;
        }

        /// <summary>
        /// Type numbers match IsMeet, so type 1 shows goldAddCount as IsMeet checks it.
        /// </summary>
        public int GetProgress(int type)
        {
            // Type numbers outside 1 to 4 show 0 progress.
            switch (type)
            {
                case 1:
                    return goldAddCount;
                case 2:
                    return machineUpgrageCount;

                case 3:
                    return staffCount;

                case 4:
                    return travelCount;

                default:
                    return 0;
            }
        }
    }
}

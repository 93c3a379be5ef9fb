/*
 * Static helpers that grant gold and ingredients for offline time, timed rewards and traveler
 * visits. Each one updates GameManager's statistics or MilkTeaManager's inventory directly. An ad
 * flag doubles the granted amounts.
 */
using System;
using UnityEngine;

namespace MilkTea
{
    public class Reward
    {
        public enum RewardType
        {
            Online, OfflineTime
        }

        public static void GetOffReward(TimeSpan ts, bool ad, float tip)
        {
            float offlineTime = 0;
            float reward = 0; //应得奖励

            // Offline time counts for at most 240 minutes. For example, 100 minutes with tip 1.5
            // gives 150, and 300 minutes is capped at 240 × 1.5 = 360.
            if (ts.TotalMinutes <= 240)
            {
                offlineTime = (int)(ts.TotalMinutes * tip);//计算离线挂机奖励
                reward = Const.GetRateOfflineReward(GameManager.Instance.Statistics.score,offlineTime);//计算离线积分奖励
                // Gold is the truncated sum of the time value and the score-based reward, doubled
                // when an ad was watched. The popup shows the amounts before doubling.
                GameManager.Instance.Statistics.golds += (ad ? 2 : 1) * (int)(offlineTime + reward);
            }
            else
            {
                offlineTime = (int)(240 * tip);

                reward = Const.GetRateOfflineReward(GameManager.Instance.Statistics.score, offlineTime);

                GameManager.Instance.Statistics.golds += (ad ? 2 : 1) * (int)(offlineTime + reward);
            }

            UIManager.Instance.ShowView<UIOfflineRewardPopup>().Init(offlineTime.ToString(), reward.ToString());
        }

        public static void GetTimeReward(bool big, TimeRewardData timeRewardData)
        {
            if (big)
            {
                foreach (var mat in timeRewardData.bigIngredient)
                {
                    MilkTeaManager.Instance.Inventory.AddIngredient(mat.Item1, mat.Item2);
                }
            }
            // The chosen reward is scaled by Const.GetTip() and truncated. Ingredients are added
            // only for the big reward.
            GameManager.Instance.Statistics.golds += (int)(Const.GetTip() * (big ? timeRewardData.bigRard : timeRewardData.normalRard));//更改金币
        }

        public static int GetOffRewardStr(TimeSpan ts, float tip)
        {
            // Gives the same capped, truncated time value as GetOffReward without granting
            // anything.
            return ts.TotalMinutes <= 240 ? (int)(ts.TotalMinutes * tip) : (int)(240 * tip);
        }

        public static void GetTravelReward(TravelerData t, bool ad, int goodCount)
        {
            // For example, goldReward 5, goodCount 4 and an ad give 2 × 5 × 4 = 40 gold.
            GameManager.Instance.Statistics.golds += (ad ? 2 : 1) * t.goldReward * goodCount;
            // Only a goodCount of exactly 10 gives the perfect ingredient set; every other count
            // gives the basic set.
            if (goodCount != 10)
            {
                foreach (var mat in t.basicsIngre)
                    MilkTeaManager.Instance.Inventory.AddIngredient(mat.Item1, mat.Item2 * (ad ? 2 : 1));
            }
            else
            {
                foreach (var mat in t.perfectIngre)
                    MilkTeaManager.Instance.Inventory.AddIngredient(mat.Item1, mat.Item2 * (ad ? 2 : 1));
            }
        }
    }
}

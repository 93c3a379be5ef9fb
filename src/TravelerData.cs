/*
 * Config asset for one traveler: popularity needed, customer ids with counts, gold reward, core
 * and perfect material rewards, and car skin name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class TravelerData : SerializedScriptableObject
    {
        public int id;                                      // ID
        public int popularity;                              // 名望需求
        /// <summary>
        /// Tuple element names such as customer and num exist only at compile time, so the data is
        /// stored as a plain pair.
        /// </summary>
        public (int customer, int num)[] customerId;                    // 顾客Id（和爱心数量）
        public int goldReward;                              // 金币奖励
        public (int id, int count)[] basicsIngre;                 // 核心材料奖励
        public (int, int)[] perfectIngre;                   // 完美奖励材料
        public string carSkin;                              // 车皮肤
    }
}

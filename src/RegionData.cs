/*
 * Config asset for one map region: owning map id, name, order, and reward arrays for the half-way,
 * complete and x, y, z milestones. It also holds the customer unlocked, the points required and an
 * image.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class RegionData : SerializedScriptableObject
    {
        public int id;                      // 区域ID
        public int belongingMap;            // 所属地图
        public string name;                 // 区域名字
        public int order;                   // 顺序：主干道，副干道
        /// <summary>
        /// The reward fields are flat int arrays, so material ids and counts can only be paired by
        /// their position.
        /// </summary>
        public int[] halfReward;            // 半进度奖励（材料Id，数量8）（材料Id，数量1）
        public int[] completeReward;        // 完成奖励（材料Id，数量）（材料Id，数量1）
        public int[] xReward;               // x奖励（材料Id，数量）（材料Id，数量1）
        public int[] yReward;               // y奖励（材料Id，数量）（材料Id，数量1）
        public int[] zReward;               // z奖励（材料Id，数量）（材料Id，数量1）
        public int unlockCustomer;          // 解锁顾客
        public int needPoint;               // 所需积分
        public string image;                // 资源文件
    }
}

/*
 * Starting-state preset listing currency ids and the initial maps, staff, ingredient stock,
 * products, machine levels, caps and customers.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace MilkTea
{
    public class PresetData : SerializedScriptableObject
    {
        public int id;                          // id
    
        public int[] pCurrency;                 // 游戏币Id（gold， leafletc， goldDiamond， popularity）

        /// <summary>
        /// This and the other int[] fields are flat, so any id and state pairing is by position,
        /// unlike pIngredient's tuples.
        /// </summary>
        public int[] pMap;                      // 预制地图信息(地图Id，解锁情况)

        public int[] pStaff;                    // 预制员工信息(员工Id，解锁情况)

        public (int, int)[] pIngredient;        // 材料信息(材料Id，库存量)
    
        public int[] pCommodity;                // 预制成品信息(成品Id，解锁情况)

        public int[] machineLv;                 // 预制机械信息(机械Lv，解锁情况)

        public int[] pCap;                      // 预制帽子信息（帽子Id，解锁情况）

        public int[] pCustomer;                 // 预制顾客信息（顾客Id，解锁情况）
    }
}

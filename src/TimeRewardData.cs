/*
 * Config asset for a timed draw: description, total draws, seconds between draws, normal and big
 * prize types, big-prize count and big-prize materials.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class TimeRewardData : SerializedScriptableObject
    {
        public int id;                    // id

        public string map; 					// 描述

        public int allTimes;                // 总次数

        public int second;                  // 再次抽取的时间间隔

        public int normalRard;             // 普通奖励类型[是游戏币，材料种类，材料，顾客]

        public int bigTimes;                //大奖次数

        public int bigRard;                // 大奖品类型[是游戏币，材料种类，材料，顾客]

        public (int, int)[] bigIngredient;      //大奖品材料

    }
}

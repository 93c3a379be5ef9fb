using Sirenix.OdinInspector;

namespace MilkTea
{
    /// <summary>
    /// Decoration level; nextLvId chains to the next level's record.
    /// </summary>
    public class DollData : SerializedScriptableObject
    {
        public int id;                      // id
        public int type;                    // 种类（1招财，2日式，3灯）
        public int level;                   // 等级
        public int costGold;                // 金币消耗量
        /// <summary>
        /// Each pair is (ingredient id, count), paid on top of costGold.
        /// </summary>
        public (int, int)[] costIngre;      // 其他成本 (Id, Num)
        public int[] effect;                // 提高属性Id [tip, reputaion]
        public int[] effectUpgrade;         // 提高升级属性Id [tip, reputaion]
        public int getEnergy;               // 魅力值
        public int nextLvId;                // 下一农场主装饰等级id
        public string image;                // 装饰素材文件
    }
}

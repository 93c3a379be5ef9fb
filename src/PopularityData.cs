using Sirenix.OdinInspector;

namespace MilkTea
{
    /// <summary>
    /// Fame level record; type 0 main, 1 secondary.
    /// </summary>
    public class PopularityData : SerializedScriptableObject
    {
        public int id;                      // 名望等级
        public int type;                    // 0主 1副

        public int goldReward;              // 金币奖励
        public (int, int)[] itemReward;     // 材料奖励
        public string function;             // 功能区
        public string reword;               // 效果
        /// <summary>
        /// Despite the bool, true means a manual popup and false an automatic one.
        /// </summary>
        public bool ejectUi;                // ui弹窗 1手动 0自动
        public int uiReword;                // ui奖励
    }
}

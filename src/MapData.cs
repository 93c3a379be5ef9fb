using Sirenix.OdinInspector;

namespace MilkTea
{
    /// <summary>
    /// Map config. The presetMt fields hold PresetData ids chosen by spending tier.
    /// </summary>
    public class MapData : SerializedScriptableObject
    {
        public int id;                          // MapId
    
        public int type;                        // 地图类型 1本地图 2地图
    
        public string name;                     // 地图名称

        public int needPopularity;              // 解锁需求名望

        public int presetMt_2;                  // 2档金额对应的预设Id

        public int presetMt_3;                  // 3档金额对应的预设Id

        public int presetMt_4;                  // 4档金额对应的预设Id

        public int presetMt_21;                 // 2堆转3堆所需金额对应的预设Id（- 温度）

        public int presetMt_41;                 // 4堆转5堆所需金额对应的预设id（+ Logo）

        /// <summary>
        /// Tips are paid in order per completed round until the max, then stop.
        /// </summary>
        public int tip;                         // 单次流程完成之后的小费（按顺序 Max之后结束）

        public int nomalHirePrice;              // 普通员工招聘金额

        /// <summary>
        /// Hire lists hold StaffData ids, bought at the matching price.
        /// </summary>
        public int[] nomalHireList;             // 普通员工Id

        public int seniorHirePrice;             // 高级员工招聘金额

        public int[] seniorHireList;            // 高级员工Id

        public int[] travelerList;              // 旅人Id

        public int[] customerList;              // 客户Id

        public int[] dollList;                  // 装饰Id

        public string music;                    // 音乐
    }
}

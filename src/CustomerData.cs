/*
 * Config asset for one customer: kind, name, image and icon, patience time, flavor and temperature
 * options with a flavor chance, required quality level, and a tip kept as a string.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class CustomerData : SerializedScriptableObject
    {
        public int id;                          // 顾客ID
        public int type;                        // 角色类型：1普通，2特色，3名人，4特殊
        public string name;                     // 名称
        public string image;                    // 资源文件名字
        public int waitingTime;                 // 耐心时间
        public int[] flavor;                    // 风味选项
        public int flavorProbability;           // 风味出现概率
        public int[] temperature;               // 温度选项（无，冷，热）
        public string icon;                     // 头像路径
        public int needQuality;                 // 需求品质（1普通，2优质，3大师）
        public string tip;                      // 小费
    }
}

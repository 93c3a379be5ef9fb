/*
 * Config asset for one hireable staff member: rarity, name, skill and quality tag arrays, and
 * liked and disliked ids. It also holds skill and story text, the popularity needed, the purchase
 * price, the salary and the image.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class StaffData : SerializedScriptableObject
    {
        public int id;                          // 配置ID
        public int star;                        // 稀有度
        public string name;                     // 名称
        public int[] skilled;                   // 职能标签，（活动开始时间，耐力消耗，广宣收益，口头服务奖励，神秘单子奖励，成品奖励）
        public int[] quality;                   // 品质标签，（开片，拿勺的好速，挤酱效率,调配效率，加热调温效率，按动速度，温度偏移区间区，铲子制作速度，碾磨，选择时间，抬起压下时间，轮数，混合时间，出料速度，蜂鸣持续时间，装配偏移，滚动速度）
        public int[] beGood;                    // 喜欢物品，（顾客Id，行商Id）
        public int[] notGood;                   // 不喜欢物品，（顾客Id，行商Id）
        public string skill;                    // 技能表述
        public string story;                    // 展示故事
        public int popularity;                  // 名望需求
        public int price;                       // 购买价格
        public int salary;                      // 雇佣价格
        /// <summary>
        /// Unlike the string image names in the other config assets, this image is stored as an
        /// int.
        /// </summary>
        public int image;                       // 立绘
    }
}

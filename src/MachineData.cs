/*
 * Config asset for one machine at one level. It holds the machine's type, name and level, and the
 * id of the next entry through upId. It also sets stock limits and restock time, make speed,
 * quality decay, tip, popularity gained, patience time and recommendation. Several of these values
 * carry a per-level increment beside their base value. The asset also lists one-time product and
 * material rewards and its model, icon and UI reward.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class MachineData : SerializedScriptableObject
    {
        public int id;                      // id

        public int type;                    // 机器类型

        public string name;                 // 名称

        public int level;                   // 等级

        public int upgrade;                 // 重复升级所需材料

        public int upId;                    // 下一序号

        public int stock;                   // 初始库存上限

        public int stockUp;                 // 每升级到1级，库存上限提高值

        public int stockCall;               // 补货需要的时间s/1个
        
        public int makeSpeed;               // 制作速度：s/1个

        public int decline;                 // 成品品质自然衰退（秒/1个品质）

        public float tip;                   // 小费(每次加)

        public float tipUp;                 // 每升级到1级，小费提高值

        public int popularity;              // 名望（买此机械累加一次）

        public int commodityReward;         // 产品奖励，成品类型（开始指定“0代表无奖励”）

        /// <summary>
        /// Each tuple pairs a material id with a count, and Odin serialization stores the array.
        /// </summary>
        public ( int, int)[] materialReward;// 一次性材料奖励（材料Id，数量）

        public int waitingTime;             // 耐心时间

        public int waitingTimeUp;           // 每升级到1级，耐心时间提高值

        public int recommend;               // 推荐度基础值

        public int recommendUp;            // 推荐度每升级1级提高值基础值+（机械等级xN）

        public string model;                    // 模型

        public string icon;

        public int uiReword;                    // ui奖励
    }
}

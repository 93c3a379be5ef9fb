/*
 * Config asset for one quest: type array, gold and material rewards, effect text, target count,
 * quest category and reward display text.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class TaskData : SerializedScriptableObject
    {
        public int id;                          // 任务ID
        public int[] type;                      // 任务类型(客户,制作，完成，地图进度，招募，升级，高级员工，完成任务，金币，获得)
        public int goldReward;                  // 金币
        public (int, int)[] itemReward;         // 材料奖励
        public string reword;                   // 效果
        public int num;                         // 数量
        public int questType;                   // 0主线， 1紧急， 2活动
        public string rewardText;               // 奖励显示
    }
}

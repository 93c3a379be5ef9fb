using Sirenix.OdinInspector;

namespace MilkTea
{
    /// <summary>
    /// Dialogue line; type selects the group, such as the tutorial.
    /// </summary>
    public class TalkData : SerializedScriptableObject
    {
        public int id;				//ID

        public int type;			//类型: demo(新手引导)

        public int subType;			//子描述

        public string say;			//对象说话内容
    }
}

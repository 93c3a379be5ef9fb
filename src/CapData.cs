/*
 * Config asset for one wearable item: id, name, numeric type category and image resource name.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class CapData : SerializedScriptableObject
    {
        public int id;                  // ID
        public string name;             // 名称
        public int type;                // 类型：1帽子，2眼镜，3围巾，4胸花，5，戒指，6口罩，7气球
        public string image;            // 图片资源
    }
}

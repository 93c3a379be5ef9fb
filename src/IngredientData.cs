/*
 * Config asset for one material: id, name, numeric type and icon resource name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class IngredientData : SerializedScriptableObject
    {
        public int id;          // id

        public string name;     // 名称

        public int type;        // 类型

        public string icon;     // 材料资源
    }
}

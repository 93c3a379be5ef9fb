/*
 * Board entry config asset with an id, a follow-up id, remarks, a text string and a picture
 * resource name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class BoardData : SerializedScriptableObject
    {
        public int id;                      // id
        public int followId;                // 后带ID
        public string remarks;              // 备注
        public string text;                 // 文本
        public string picture;              // 配图
    }

}

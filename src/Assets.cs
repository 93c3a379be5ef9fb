using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace MilkTea
{
    /// <summary>
    /// The game's assets by id, label, address or name, read from Resources.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// One record of a data table: Data/&lt;type name&gt;/&lt;id&gt;.
        /// </summary>
        public static T LoadData<T>(int id) where T : ScriptableObject
        {
            return Resources.Load<T>($"Data/{typeof(T).Name}/{id}");
        }

        public static List<T> LoadDatas<T>() where T : ScriptableObject
        {
            return Resources.LoadAll<T>($"Data/{typeof(T).Name}").ToList();
        }

        public static IList<T> LoadAssets<T>(string label) where T : Object
        {
            return Resources.LoadAll<T>(label);
        }

        /// <summary>
        /// An address such as Assets/Prefabs/Regions/MapModel_100.prefab is the Resources path
        /// Prefabs/Regions/MapModel_100.
        /// </summary>
        public static T LoadAsset<T>(string address) where T : Object
        {
            string path = address.StartsWith("Assets/") ? address.Substring("Assets/".Length) : address;
            return Resources.Load<T>(Path.ChangeExtension(path, null));
        }

        public static Sprite GetSprite(string name)
        {
            return Resources.Load<Sprite>("Sprites/" + name);
        }

        public static T InstantiateGameObject<T>(string name, Transform parent) where T : Component
        {
            return Object.Instantiate(Resources.Load<T>("Prefabs/" + name), parent);
        }
    }
}

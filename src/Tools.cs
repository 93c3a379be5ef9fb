using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MilkTea
{
    public static class Tools
    {
        /// <summary>
        /// True with the given chance in percent; 0 or less is never, 100 or more always.
        /// </summary>
        public static bool RandomTrue(int percent)
        {
            return UnityEngine.Random.Range(0, 100) < percent;
        }

        public static bool RandomTrue()
        {
            return RandomTrue(50);
        }

        /// <summary>
        /// Any one element; the sequence must not be empty.
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source)
        {
            var list = source as IList<T> ?? source.ToList();
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            T found = component.GetComponent<T>();
            return found != null ? found : component.gameObject.AddComponent<T>();
        }
    }
}

/*
 * One flyer option with its wording, leaflet, gold and time costs, and a multiplier. The staff
 * panel passes timeCost and multipe to MapManager.StartAnnounce.
 */
using Sirenix.OdinInspector;

namespace MilkTea
{
    public class FlyersData : SerializedScriptableObject
    {
        public int id;
        public string word;                     // 文案
        public int leafletsCost;                // 传单消耗
        public int goldsCost;                   // 金币消耗
        public int timeCost;                    // 时间消耗
        public int multipe;                     // 倾向倍率
    }
}

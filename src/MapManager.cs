/*
 * Tracks promotion points for each region of each map and runs timed promotions by staff.
 * StartAnnounce adds an AnnounceData bound to a map's MapRegionProgress, and Update ticks every
 * entry. When an entry finishes it has already added its points, so CheckAnnounceList pays a
 * popularity reward from the new total, ends the staff's promotion, drops the entry and refreshes
 * the region's head icon. OnInit builds the progress tables, and Start must have fetched the view
 * before any promotion finishes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MilkTea
{
    public class MapManager : Manager<MapManager>
    {
        #region Field
        
        /// <summary>
        /// Keyed by map id; each value holds one int per entry in that map's customerList.
        /// </summary>
        private Dictionary<int,MapRegionProgress> mapProgress = new Dictionary<int, MapRegionProgress>();
        
        private MapData curMap;

        private UIPublicity ui;

        private List<AnnounceData> curPublicity = new List<AnnounceData>();

        #endregion

        #region Method

        protected override async Task OnInit()
        {
            // ToDictionary throws ArgumentException if two MapData share an id.
            mapProgress = Assets.LoadDatas<MapData>().ToDictionary(a => a.id,
                a => new MapRegionProgress(a.id, a.customerList.Length));
        }

        private void Start()
        {
            if (ui == null)
            {
                // Shows the view once only to get a reference, then closes it, so UpdateHead has a
                // target later.
                ui = MonoSingleton<UIManager>.Instance.ShowView<UIPublicity>();
            }
            ui.Close();
        }

        private void Update()
        {
            CheckAnnounceList();
        }

        public Staff GetPublicStaff(int mapId, int index)
        {
            // Matches on region index alone and returns the first matching staff, or null.
            foreach (var i in curPublicity)
            {
                if (i.GetIndex() == index)
                {
                    return i.GetStaff();
                }
            }

            return null;
        }

        public void CompeleteSoon(Staff staff)
        {
            foreach (var i in curPublicity)
            {
                if (i.GetStaff() == staff)
                {
                    i.SetTime();
                    // Returns right after because CheckAnnounceList removes entries, and going on
                    // with this foreach over the changed list would throw.
                    CheckAnnounceList();
                    return;
                }
            }
        }

        public float GetProgress(int mapId, int index)
        {
            return mapProgress[mapId].GetProgress(index);
        }
        
        public bool IsAnnounceListMax()
        {
            // True once three or more promotions are running.
            return curPublicity.Count > 2;
        }
        
        public bool IsRegionProgressMax(int id, int regionID, int index)
        {
            return mapProgress[id].GetProgress(index) >= Assets.LoadData<RegionData>(regionID).needPoint;
        }

        public bool IsRegionProgressOver50(int id, int regionID, int index)
        {
            // Float division, so e.g. 30 of 60 points gives 0.5 and counts.
            return ((float)mapProgress[id].GetProgress(index) / Assets.LoadData<RegionData>(regionID).needPoint) >= 0.5f;
        }
        
        public void StartAnnounce(int mapId,Staff staff, float time, int index, float multi)
        {
            curPublicity.Add(new AnnounceData(staff, mapProgress[mapId], time, index,multi));
        }

        #region 私有方法

        private void CheckAnnounceList()
        {
            if (curPublicity.Count > 0)
            {
                for (int i = 0; i < curPublicity.Count; i++)
                {
                    if (!curPublicity[i].UpdateTime())
                    {
                        // 宣传完成，检查奖励
                        CompeleteAnnounce(curPublicity[i].GetIndex(),Assets.LoadData<RegionData>(GameManager.Instance.CurMapData.customerList[curPublicity[i].GetIndex()]));
                        curPublicity[i].Compelete();
                        int index = curPublicity[i].GetIndex();
                        curPublicity.RemoveAt(i);
                        // The head stays while another staff still promotes this region.
                        var staff = GetPublicStaff(GameManager.Instance.CurMapData.id, index);
                        ui.UpdateHead(index,staff !=null,staff);
                        // Steps back so the entry that slid into slot i is not skipped.
                        i--;
                    }
                }
            }
        }

        private void CompeleteAnnounce(int index, RegionData regionData)
        {
            // Thresholds are fixed at 100 and 50 points, not the region's needPoint, and only the
            // first element of each reward array is paid: e.g. 40 points plus 12 gives 52 and pays
            // halfReward[0].
            if (mapProgress[GameManager.Instance.CurMapData.id].GetProgress(index) >= 100)
            {
                GameManager.Instance.Statistics.popularity += regionData.completeReward[0];
            }
            else if (mapProgress[GameManager.Instance.CurMapData.id].GetProgress(index) >= 50)
            {
                GameManager.Instance.Statistics.popularity += regionData.halfReward[0];

            }
        }

        #endregion

        public class MapRegionProgress
        {
            private int mapId;
            /// <summary>
            /// One slot per region index; AddProgress has no upper cap.
            /// </summary>
            private int[] progress;

            public void AddProgress(int index, int value)
            {
                progress[index] += value;
            }

            public int GetProgress(int index)
            {
                return progress[index];
            }
            
            public MapRegionProgress(int mapID , int length)
            {
                mapId = mapID;
                progress = new int[length];
                for (int i = 0; i < progress.Length; i++)
                {
                    progress[i] = 0;
                }
            }
        }

        public class AnnounceData
        {
            private Staff staff;
            private MapRegionProgress mapRegionProgress;
            private float _timer;
            private float _targeTime;
            private int index;
            private float multi;

            public Staff GetStaff()
            {
                return staff;
            }

            public AnnounceData(Staff staff ,MapRegionProgress mapRegionProgress, float targeTime, int index,float multi)
            {
                this.staff = staff;
                this.mapRegionProgress = mapRegionProgress;
                _targeTime = targeTime;
                this.index = index;
                this.multi = multi;
            }

            /// <summary>
            /// Returns false once the target time is reached, after adding the staff's quality sum
            /// times the flyer's multiplier to the region. The caller must then remove the entry, or
            /// the sum is added again on every later call.
            /// </summary>
            public bool UpdateTime()
            {
                _timer += Time.deltaTime;
                if (_timer >= _targeTime)
                {
                    mapRegionProgress.AddProgress(index, (int)(staff.GetQualitySum() * multi));
                    return false;
                }
                return true;
            }

            public int GetIndex()
            {
                return index;
            }

            public void SetTime()
            {
                // Makes the next UpdateTime call finish the promotion.
                _timer = _targeTime;
            }

            public void Compelete()
            {
                staff.EndAnnounce();
            }
        }
        
        #endregion
    }
}

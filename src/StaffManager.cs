/*
 * Creates hired staff objects under a shared root and offers random hire candidates. lockedStaff
 * records every id already created, and both offer methods drop those ids along with any whose
 * popularity requirement exceeds the player's current popularity. The public AddStaff also
 * registers the staff in Staffs and raises the staffCount statistic that staff quests check. On
 * the first recruit it also shows a welcome board.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using System.Linq;
namespace MilkTea
{
    public class StaffManager : Manager<StaffManager>
    {
        private List<Staff> _staffs = new List<Staff>();
        public List<Staff> Staffs => _staffs;

        private  Transform _staffRoot;

        List<int> lockedStaff =new List<int>();

        protected override async Task OnInit()
        {
            // The root must exist before any CreateStaff call, since every staff object is
            // parented to it.
            _staffRoot = new GameObject("Staff Root").transform;
        }

       

        public void AddStaff(int id)
        {
            
            if(MonoSingleton<GameManager>.Instance.IsFirstTime("RecruitStaff"))
            {
                MonoSingleton<GameManager>.Instance.ActiveFirst("RecruitStaff");
                MonoSingleton<UIManager>.Instance.ShowView<UIWelceome>().Set(Assets.LoadData<BoardData>(11106).text,Assets.LoadData<BoardData>(11106));
            }
            var staff = CreateStaff(id);
            staff.StaffData = Assets.LoadData<StaffData>(id);
            staff.imageID = staff.StaffData.image.ToString();
            _staffs.Add(staff);
            lockedStaff.Add(id);
            MonoSingleton<GameManager>.Instance.Statistics.staffCount++;
        }

        /// <summary>
        /// Picks a random staff data entry and locks its id, but unlike AddStaff(int) it neither
        /// adds the object to Staffs nor changes staffCount.
        /// </summary>
        Staff AddStaff()
        {
            var data = Assets.LoadDatas<StaffData>().Random();

            var staff = CreateStaff(data.id);
            staff.imageID = data.image.ToString();
            staff.StaffData = data;
            lockedStaff.Add(staff.StaffData.id);
            return staff;
        }

        private Staff CreateStaff(int id)
        {
            return Assets.InstantiateGameObject<Staff>("Staff", _staffRoot);
        }

        public int[] GetRandomStaffSenior(out int count)
        {
            var staffs = new List<int>(3);
            // Candidates come from the current map's senior list, excluding locked ids and those
            // needing more popularity than the player has.
            List<int> candidates = MonoSingleton<GameManager>.Instance.CurMapData.seniorHireList.Where(a=>!lockedStaff.Contains(a)&&
            Assets.LoadData<StaffData>(a).popularity<= MonoSingleton<GameManager>.Instance.Statistics.popularity).ToList();
            // Draws up to three without repeats by removing each pick; fewer candidates give fewer
            // picks.
            for (int i = 0; i < 3; i++)
            {
                if (candidates.Count > 0)
                {
                    int random = UnityEngine.Random.Range(0, candidates.Count);
                    staffs.Add(candidates[random]);
                    candidates.RemoveAt(random);
                }
            }
            // The result always has three slots, with 0 padding unused ones; count reports the
            // real picks, so two candidates give [a, b, 0] with count 2.
            var result = new int[3];
            for (int i = 0; i < 3; i++)
            {
                if (staffs.Count > i)
                {
                    result[i] = staffs[i];
                }
                else
                {
                    result[i] = 0;
                }
            }

            count = staffs.Count;
            return result;
        }
        /// <summary>
        /// Same steps as GetRandomStaffSenior but drawing from the map's normal hire list.
        /// </summary>
        public int[] GetRandomStaffNormal(out int count)
        {
            var staffs = new List<int>(3);
            List<int> candidates = MonoSingleton<GameManager>.Instance.CurMapData.nomalHireList.Where(a => !lockedStaff.Contains(a)&&
            Assets.LoadData<StaffData>(a).popularity <= MonoSingleton<GameManager>.Instance.Statistics.popularity).ToList();
            for (int i = 0; i < 3; i++)
            {
                if (candidates.Count > 0)
                {
                    int random = UnityEngine.Random.Range(0, candidates.Count);
                    staffs.Add(candidates[random]);
                    candidates.RemoveAt(random);
                }
            }
            var result = new int[3];
            for (int i = 0; i < 3; i++)
            {
                if (staffs.Count > i)
                {
                    result[i] = staffs[i];
                }
                else
                {
                    result[i] = 0;
                }
            }

            count = staffs.Count;
            return result;
        }
    }
}

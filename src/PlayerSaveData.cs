/*
 * Saves and restores player progress in one fixed file under persistentDataPath, using
 * BinaryFormatter. Save reads state from MilkTeaManager, StaffManager and GameManager's quest and
 * doll systems into a new instance and writes it out. Load reads the file back and hands it on in
 * order: MilkTeaManager.Load, then each staff id through AddStaff, then the quest lists, then
 * GameManager.LoadData. Quest and popularity records go through RecordSurrogate, so the file
 * stores only their ids.
 */
using System.Linq;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MilkTea
{
    [System.Serializable]
    public class PlayerSaveData
    {
        public int[] unlockedMTId;//unlocked recipe
        public int[] machineID;//unlocked machine
        public int[] staffs;//staffs
        /// <summary>
        /// inventoryID and inventoryCount come from two passes over the same inventory key/value
        /// pairs, so index i of each array belongs to the same entry.
        /// </summary>
        public int[] inventoryID;
        public int[] inventoryCount;

        public int[] compeleteId;
        public TaskData[] curTaskDatas;
        public TaskData[] restTaskDatas;
        public PopularityData[] finishedPopularDatas;
        public PopularityData[] todoPopularDatas;

        public float dollRemainingTime;
        public int[] unlocked_doll_Id;
        public DollSystem.DollRuntimeData[] dolls;
        /// <summary>
        /// Stays at the int default 0 when Save finds no current doll.
        /// </summary>
        public int curDollId;

        public Statistics statistics;

        public static void Save()
        {
            BinaryFormatter bf = new BinaryFormatter { SurrogateSelector = RecordSurrogate.Selector() };
            // File.Create overwrites any earlier save in full.
            FileStream file = File.Create(Application.persistentDataPath + "/aaaa.dat");

            PlayerSaveData data = new PlayerSaveData();
            data.unlockedMTId = MilkTeaManager.Instance._unlocked.ToArray();
            data.staffs = StaffManager.Instance.Staffs.Select(a => a.StaffData.id).ToArray();
            data.inventoryID = MilkTeaManager.Instance.Inventory.inventory.Select(a => a.Key).ToArray();
            data.inventoryCount = MilkTeaManager.Instance.Inventory.inventory.Select(a => a.Value).ToArray();
            // Holds the data id of each machine, in the same order as Machines.
            data.machineID = new int[MilkTeaManager.Instance.Machines.Length];
            for (int i = 0; i < data.machineID.Length; i++)
            {
                data.machineID[i] = MilkTeaManager.Instance.Machines[i].MachineData.id;
            }
            data.statistics = GameManager.Instance.Statistics;
            data.compeleteId = GameManager.Instance.questSystem.compeleteId.ToArray();
            data.curTaskDatas = GameManager.Instance.questSystem.curTaskDatas.ToArray();
            data.restTaskDatas = GameManager.Instance.questSystem.restTaskDatas.ToArray();
            data.finishedPopularDatas = GameManager.Instance.questSystem.finishedPopularDatas.ToArray();
            data.todoPopularDatas = GameManager.Instance.questSystem.todoPopularDatas.ToArray();
            data.dollRemainingTime = GameManager.Instance.dollSystem.remainingTime;
            data.unlocked_doll_Id = GameManager.Instance.dollSystem.unlockedId.ToArray();
            data.dolls = GameManager.Instance.dollSystem.dolls.ToArray();
            if (GameManager.Instance.dollSystem.curDoll != null)
            {
                data.curDollId = GameManager.Instance.dollSystem.curDoll.id;
            }
            bf.Serialize(file, data);
            file.Flush();
            file.Close();
        }
        public static void Load()
        {
            // If no save file exists, Load does nothing and no manager is changed.
            if (File.Exists(Application.persistentDataPath + "/aaaa.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter { SurrogateSelector = RecordSurrogate.Selector() };
                using FileStream file =
                    File.Open(Application.persistentDataPath + "/aaaa.dat", FileMode.Open);

                PlayerSaveData data = bf.Deserialize(file) as PlayerSaveData;
                MilkTeaManager.Instance.Load(data);
                // Staff are rebuilt by adding each saved staff data id again, not by restoring
                // staff objects.
                foreach (var item in data.staffs)
                {
                    StaffManager.Instance.AddStaff(item);
                }
                // A quest list is replaced only when its array was saved; a null array leaves the
                // current list as it is.
                if (data.compeleteId != null)
                {
                    GameManager.Instance.questSystem.compeleteId = data.compeleteId.ToList();
                }
                if (data.curTaskDatas != null)
                {
                    GameManager.Instance.questSystem.curTaskDatas = data.curTaskDatas.ToList();
                }
                if (data.restTaskDatas != null)
                {
                    GameManager.Instance.questSystem.restTaskDatas = data.restTaskDatas.ToList();
                }
                if (data.finishedPopularDatas != null)
                {
                    GameManager.Instance.questSystem.finishedPopularDatas = data.finishedPopularDatas.ToList();
                }
                if (data.todoPopularDatas != null)
                {
                    GameManager.Instance.questSystem.todoPopularDatas = data.todoPopularDatas.ToList();
                }
                // When all five quest fields are absent, the save holds no quest progress, so the
                // quest system starts from its first state instead.
                if (data.compeleteId == null && data.curTaskDatas == null && data.restTaskDatas == null && data.finishedPopularDatas == null && data.todoPopularDatas == null)
                {
                    GameManager.Instance.questSystem.InitFirst();
                }
                    // GameManager.LoadData runs last, after the milk tea, staff and quest state
                    // have been restored.
                    GameManager.Instance.LoadData(data);
                file.Flush();
                file.Close();
            }
        }

        /// <summary>
        /// Quest and popularity records are table assets, which the formatter cannot write: the save
        /// keeps each record's id, and loading takes the record back from its table.
        /// </summary>
        class RecordSurrogate : ISerializationSurrogate
        {
            /// <summary>
            /// Registers one surrogate for both record types with the All context, so it applies to
            /// every stream this formatter writes or reads.
            /// </summary>
            public static SurrogateSelector Selector()
            {
                SurrogateSelector selector = new SurrogateSelector();
                StreamingContext context = new StreamingContext(StreamingContextStates.All);
                selector.AddSurrogate(typeof(TaskData), context, new RecordSurrogate());
                selector.AddSurrogate(typeof(PopularityData), context, new RecordSurrogate());
                return selector;
            }

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                // Only the id is written, under the key "id"; the selector sends only TaskData and
                // PopularityData here.
                info.AddValue("id", obj is TaskData task ? task.id : ((PopularityData)obj).id);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                int id = info.GetInt32("id");
                // obj is the empty instance the formatter made for the stored type, so its type
                // picks the table. The returned table record takes its place in the loaded data.
                return obj is TaskData ? Assets.LoadData<TaskData>(id) : Assets.LoadData<PopularityData>(id);
            }
        }
    }
}

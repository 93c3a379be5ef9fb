/*
 * Runs in-game tea production and unlock state. OnInit gathers the scene's machines and sorts the
 * ingredient machines by type, so index i lines up with the per-ingredient arrays of a
 * CommodityData. GetMilkTeaToMake draws from ingredient stock and marks short machines as Calling.
 * Each frame, Update pairs Calling machines with a free staff member. The unlocked id list and the
 * total commodity count feed the unlock counter, and Load restores unlocked ids, inventory and
 * machine state from a save, which relies on OnInit having already sorted Machines.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;

namespace MilkTea
{
    // 游戏内奶茶相关逻辑
    public class MilkTeaManager : Manager<MilkTeaManager>
    {
        /// <summary>
        /// Number of all CommodityData entries, set in OnInit and used as the denominator of the
        /// unlock counter.
        /// </summary>
        private int totalCount;
        public Machine[] Machines { get; private set; }
        public IngredientMachine[] IngredientMachines { get; private set; }
        public MilkTeaMachine[] MilkTeaMachines { get; private set; }

        public Storage Storage { get; private set; }
        public IngredientInventory Inventory { get; } = new IngredientInventory();
        public CommodityData DefaultMilkTea { get; set; }
        public CommodityData CurrentMilkTea { get; set; }
        public HandMakeSystem makeSystem;

        /// <summary>
        /// Ids of unlocked teas; Load replaces the whole list with the saved ids.
        /// </summary>
        public List<int> _unlocked = new List<int>();


        protected override async Task OnInit()
        {
           

            Machines = FindObjectsOfType<Machine>();
            // Sorting ascending by MachineData.type gives Machines a stable order, which Load
            // relies on when it applies saved machine ids by index.
            Array.Sort(Machines, (i, j) => i.MachineData.type - j.MachineData.type);

            IngredientMachines = FindObjectsOfType<IngredientMachine>();
            MilkTeaMachines = FindObjectsOfType<MilkTeaMachine>();
            Storage = FindObjectOfType<Storage>();

            // After this sort, IngredientMachines[i] corresponds to machineRequire[i] and
            // machineQuality[i] for i from 0 to 5.
            Array.Sort(IngredientMachines, (i, j) => i.MachineData.type - j.MachineData.type);

            this.totalCount = Assets.LoadDatas<CommodityData>().Count;
          
        }

        private void Update()
        {
            foreach (var machine in IngredientMachines)
            {
                // Each pass handles only machines in the Calling state. Once a machine is assigned
                // it becomes Waiting, so it is not assigned twice.
                DealWithCalling(machine);
            }

            foreach (var machine in MilkTeaMachines)
            {
                DealWithCalling(machine);
            }
        }

        public CommodityData GetMilkTeaToMake()//新增游戏内制作逻辑
        {
            // A pending CurrentMilkTea is served once: it is cleared after its stock is taken. If
            // its stock is short, DefaultMilkTea is tried instead, and null means neither can be
            // made now.
            if (CheckAndConsumeStock(CurrentMilkTea)) //优先检查现做单
            {
                var commodity = CurrentMilkTea;
                CurrentMilkTea = null;
                return commodity;
            }

            return CheckAndConsumeStock(DefaultMilkTea) ? DefaultMilkTea : null;//此处生成库存不足时机
        }

        // 读取并消耗库存
        private bool CheckAndConsumeStock(CommodityData commodityData)
        {
            if (commodityData == null)
            {
                return false;
            }
          
            bool canMake = true;

            // The loop checks all six machines without stopping early, so every short machine that
            // has no staff switches to Calling in one pass. For example, with requirement 2 and
            // stock 1 at index 0, machine 0 calls and the method returns false.
            for (var i = 0; i<6; i++)
            {
                if (IngredientMachines[i].CurrentStock < commodityData.machineRequire[i])
                {
                    if (IngredientMachines[i].Staff == null)
                    {
                        IngredientMachines[i].CurrentState = MachineState.Calling;
                    }

                    canMake = false;
                }
            }

            // Stock is deducted only after every machine has passed, so a failed check never takes
            // away part of the ingredients.
            if (!canMake)
            {
                return false;
            }

            // 真扣除当前奶茶需要的库存
            for (var i = 0; i < 6; i++)
            {
                IngredientMachines[i].CurrentStock -= commodityData.machineRequire[i];
            }

            return true;
        }
        private void DealWithCalling(Machine machine)
        {
            // 机器处于呼叫状态时，请求空闲员工前来工作
            if (machine.CurrentState != MachineState.Calling)
            {
                return;
            }

            // 员工WorkArea必须包含该机器工作区域，且当前是空闲状态
            var staff = StaffManager.Instance.Staffs.Find(i => !i.IsBusy && i.WorkArea.HasFlag(machine.WorkArea));
            if (staff == null)
            {
                return;
            }

            machine.Staff = staff;
            // Waiting holds the machine until the staff arrives. Marking the staff busy stops it
            // from being picked for another machine in the same frame.
            machine.CurrentState = MachineState.Waiting;

            staff.IsBusy = true;
            // machine.Work runs only when the move completes.
            staff.MoveTo(machine.InteractPosition).Complete += i => machine.Work(staff);
        }

        public void SetDefaultMilkTea(int id)// 设置默认奶茶
        {
            this.DefaultMilkTea = Assets.LoadData<CommodityData>(id);
          

        }

        public void UnlockMilkTea(int id)// 解锁奶茶
        {
            // Only the first unlock ever shows the welcome board; the flag is set before the view
            // opens.
            if (GameManager.Instance.IsFirstTime("UnlockMilkTea"))
            {
                GameManager.Instance.ActiveFirst("UnlockMilkTea");
                UIWelceome welceome = UIManager.Instance.ShowView<UIWelceome>();
                welceome.Set(Assets.LoadData<BoardData>(11210).text, Assets.LoadData<BoardData>(11210));
            }
            _unlocked.Add(id);
        }

        public bool IsUnlocked(int id)
        {
            return _unlocked.Contains(id);
        }

        public void AddMilkTea(CommodityData commodity, Staff staff)
        {
            // Teas made this way are recorded as not handmade and carry no flavor values.
            this.Storage.AddMilkTea(new MilkTea(commodity.id, GetQuality(commodity, staff), false));
        }

        public int GetQuality(CommodityData commodity, Staff staff)
        {
            //计算奶茶品级，返回匹配数
            var quilityScore = 10;

            //材料机判定
            for (int i = 0; i<6; i++)
            {
                // One point is lost for each ingredient machine whose LastLevel is below the level
                // the tea requires.
                if (commodity.machineQuality[i] > IngredientMachines[i].LastLevel)
                {
                    quilityScore -= 1;
                }
            }

            //角色技术判定
            if (commodity.machineQuality[6] > staff.StaffData.quality[6])
            {
                quilityScore -= 1;
            }

            return quilityScore;
        }

        public string GetUnlockedMes()
        {
            // Shows the unlocked count over all CommodityData entries, for example 已解锁:  3/12.
            return $"已解锁:  {_unlocked.Count}/{totalCount}";
        }

        public void Load(PlayerSaveData playerSave)
        {
            if(playerSave.unlockedMTId!=null)
            {
                _unlocked = playerSave.unlockedMTId.ToList();
            }
            if(playerSave.inventoryID!=null)
            {
                for (int i = 0; i < playerSave.inventoryID.Length; i++)
                {
                    // inventoryID and inventoryCount are parallel arrays read by the same index.
                    Inventory.inventory.Add(playerSave.inventoryID[i], playerSave.inventoryCount[i]);
                }
            }

            if (playerSave.machineID != null)
            {
                for (int i = 0; i < playerSave.machineID.Length; i++)
                {
                    // Saved machine ids are applied by position in the type-sorted Machines array.
                    Machines[i].Load(playerSave.machineID[i]);
                }
            }
         
        }
    }
}

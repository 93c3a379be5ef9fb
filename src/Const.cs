using System.Linq;

namespace MilkTea
{
    public static class Const
    {
        /// <summary>
        /// Unity's built-in UI layer.
        /// </summary>
        public const int LayerUI = 5;

        private static readonly string[] SweetStrs = { "无糖", "少糖", "正常糖", "多糖" };
        private static readonly string[] NongStrs = { "无", "淡", "正常", "浓" };
        private static readonly string[] TempStrs = { "无", "冷", "常温", "热" };

        /// <summary>
        /// The shop's tip now: every machine's tip plus the doll's.
        /// </summary>
        public static float GetTip()
        {
            return MonoSingleton<MilkTeaManager>.Instance.Machines.Sum(m => m.MachineData.tip)
                + MonoSingleton<GameManager>.Instance.dollSystem.tip;
        }

        /// <summary>
        /// The score (0 to 10) adds its tenth of the offline time: score 4 on 100 gives 40.
        /// </summary>
        public static float GetRateOfflineReward(int score, float offlineTime)
        {
            return offlineTime * score / 10;
        }

        /// <summary>
        /// The ramp time t of each hand-make slider, in seconds.
        /// </summary>
        public static float GetHandMakeSpeedTime(HandMakeSystem.MakeType makeType)
        {
            return makeType switch
            {
                HandMakeSystem.MakeType.Temperatur => 1f,
                HandMakeSystem.MakeType.Mixed => 1.5f,
                _ => 2f,
            };
        }

        /// <summary>
        /// 0 to 10 by how many of the three percents lie in the drink's bands: 0, 3, 6 or 10.
        /// </summary>
        public static int GetHandMakeStar(CommodityData commodity, float temperature, float mixed, float sugar)
        {
            int matched = 0;
            if (InBand(temperature, commodity.flavorTemperature)) matched++;
            if (InBand(mixed, commodity.flavorMixed)) matched++;
            if (InBand(sugar, commodity.flavorSugar)) matched++;
            return matched * 10 / 3;
        }

        private static bool InBand(float percent, (int, int) band)
        {
            return percent >= band.Item1 && percent <= band.Item2;
        }

        /// <summary>
        /// The doll's effects, one a line, as DollSystem.GetUIDollSimpleInfo writes them.
        /// </summary>
        public static string GetDollInfoStr(DollData dollData)
        {
            return "基础上门率" + dollData.effect[2] + "\n"
                + "宣传上门率" + dollData.effect[3] + "\n"
                + "宣传时间" + dollData.effect[4] + "\n";
        }

        /// <summary>
        /// The drink rewarded (none for 0), then one "name x count" line per material.
        /// </summary>
        public static string GetMachineRewardText(MachineData machineData)
        {
            string text = "";
            if (machineData.commodityReward != 0)
            {
                text += Assets.LoadData<CommodityData>(machineData.commodityReward).name + "\n";
            }
            if (machineData.materialReward != null)
            {
                foreach (var (id, count) in machineData.materialReward)
                {
                    text += Assets.LoadData<IngredientData>(id).name + "x" + count + "\n";
                }
            }
            return text;
        }

        /// <summary>
        /// Flavour levels 0 to 3: none, low, normal, high.
        /// </summary>
        public static string GetSweetStr(int level)
        {
            return SweetStrs[level];
        }

        public static string GetNongStr(int level)
        {
            return NongStrs[level];
        }

        /// <summary>
        /// Temperature levels 0 to 3: none, cold, normal, hot.
        /// </summary>
        public static string GetTempStr(int level)
        {
            return TempStrs[level];
        }

        public static string GetStarStr(int star)
        {
            return new string('★', star);
        }

        /// <summary>
        /// The three levels the customer wants, in the slots Customer.Rate compares.
        /// </summary>
        public static string GetCustomerTasteStr(CustomerData customerData)
        {
            return GetSweetStr(customerData.temperature[0]) + " "
                + GetNongStr(customerData.temperature[1]) + " "
                + GetTempStr(customerData.temperature[2]);
        }
    }
}

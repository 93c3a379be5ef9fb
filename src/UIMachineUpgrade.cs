/*
 * Machine upgrade panel: SetOn fills nine slots from MilkTeaManager.Machines and selects one, the
 * selected slot calls UpdateText, which stores _curIndex, and the upgrade button upgrades the
 * machine at that index. After a successful upgrade the slot and texts are refreshed, and a reward
 * view appears when the reward board has text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;

namespace MilkTea
{
    public class UIMachineUpgrade : View
    {
        #region Field

        public MachineUpgradeSlot[] upgrageSlots;
        public Button upgrageBtn;
        public TextMeshProUGUI costMoneyText;
        public TextMeshProUGUI tipText;

        public TextMeshProUGUI storgeText;
        public TextMeshProUGUI popularityText;

        public TextMeshProUGUI levelText;
        public TextMeshProUGUI rewardText;

        public Button returnBtn;

        private int _curIndex;

        private int _storgeIndex;

        #endregion

        protected override void OnInit()
        {
            upgrageBtn.onClick.AddListener(OnUpgrageBtnClick);
            returnBtn.onClick.AddListener(OnReturnBtnClick);
        }
        
        private void OnUpgrageBtnClick()
        {
            var manager = MonoSingleton<MilkTeaManager>.Instance;
            var machine = manager.Machines[_curIndex];
            // Upgrade charges the gold and swaps the data itself; reword is null unless the level
            // has a reward board.
            if (machine.Upgrade(out var reword))
            {
                upgrageSlots[_curIndex].SetData(machine.MachineData);
                UpdateText(_curIndex);
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("升级成功");
                // The reward view opens only when the board text is not empty.
                if(reword != null && !string.IsNullOrEmpty(reword.text))
                    MonoSingleton<UIManager>.Instance.ShowView<UIWelceome>().Set(reword.text, reword);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("升级失败：金币或材料不足");
            }
        }

        public void UpdateText(int index)
        {
            _curIndex = index;
            var machineData = MonoSingleton<MilkTeaManager>.Instance.Machines[_curIndex].MachineData;
            // All figures come from the current level before upgrading, e.g. level 3 shows Lv3+1.
            levelText.text = "Lv" + machineData.level+ "+1";
            costMoneyText.text = "￥" + machineData.upgrade;
            storgeText.text = machineData.stock + "+" + machineData.stockUp;
            tipText.text = "+" + machineData.tipUp;
            popularityText.text = "+" + machineData.popularity;
            rewardText.text = Const.GetMachineRewardText(machineData);
        }

        protected override void OnShow()
        {

        }
        
        private void OnReturnBtnClick()
        {
            MonoSingleton<UIManager>.Instance.FindView<UIMain>().SetOffTg(3);
        }

        public void SetOn(bool storge)
        {
            _storgeIndex = -1;
            // Assumes at least nine machines and nine slots; the last machine of type 8 sets
            // _storgeIndex.
            for (int i = 0; i < 9; i++)
            {
                if (MonoSingleton<MilkTeaManager>.Instance.Machines[i].MachineData.type == 8)
                {
                    _storgeIndex = i;
                }

                upgrageSlots[i].SetData(MonoSingleton<MilkTeaManager>.Instance.Machines[i].MachineData);
                
            }

            if (!storge)
            {
                upgrageSlots[0].GetComponent<Toggle>().isOn = true;
                // Invoked by hand because setting isOn to a value it already has raises no event,
                // and UpdateText must still run.
                upgrageSlots[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            }
            else
            {
                upgrageSlots[_storgeIndex].GetComponent<Toggle>().isOn = true;
                upgrageSlots[_storgeIndex].GetComponent<Toggle>().onValueChanged.Invoke(true);
            }
        }
            



    }
}

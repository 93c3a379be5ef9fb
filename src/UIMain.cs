using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    /// <summary>
    /// Main HUD: four toggles open their views when switched on and close them when switched off.
    /// Three buttons open the recruit, publicity and quest views. showADBtn stays hidden until
    /// ADManager calls InitReward, which stores the label strings and reveals it; clicking it
    /// passes them to UIAd and hides it again. SetOn and SetOffTg let other code set the toggles by
    /// index. Changing isOn fires onValueChanged, so the same open and close handlers run.
    /// </summary>
    public class UIMain : View
    {
        public Toggle recipeBtn;
        public Toggle materialBtn;
        public Toggle staffBtn;

        public Toggle machineBtn;

        public Button hireBtn;
        public Button publicityBtn;
        public Button questBtn;
        public Button showADBtn;

        string _rewardName;
        string _rewardStr;
        private void Awake()
        {
            InitListeners();
            // Hidden until the first offer arrives through InitReward.
            showADBtn.gameObject.SetActive(false);
        }

        void InitListeners()
        {
            recipeBtn.onValueChanged.AddListener(OnRecipeBtnClick);
            machineBtn.onValueChanged.AddListener(OnMachineClick);
            materialBtn.onValueChanged.AddListener(OnMaterialClick);
            staffBtn.onValueChanged.AddListener(OnStaffBtnClick);
            hireBtn.onClick.AddListener(OnHireBtnClick);
            publicityBtn.onClick.AddListener(OnPublicityBtnClick);
            questBtn.onClick.AddListener(OnQuestBtnClick);
            showADBtn.onClick.AddListener(OnShowADBtnClick);
        }

        public void OnRecipeBtnClick(bool isOn)
        {
            if (isOn)
                UIManager.Instance.ShowView<UIMilkTeaUpgrade>();
            else
                UIManager.Instance.FindView<UIMilkTeaUpgrade>().Close();
        }
        public void OnMaterialClick(bool isOn)
        {
            if (isOn)
                UIManager.Instance.ShowView<UIIngredientInventory>();
            else
                UIManager.Instance.FindView<UIIngredientInventory>().Close();
        }

        public void OnStaffBtnClick(bool isOn)
        {
            if (isOn)
                UIManager.Instance.ShowView<UIStaff>();
            else
                UIManager.Instance.FindView<UIStaff>().Close();
        }
        public void OnMachineClick(bool isOn)
        {
            if (isOn)
                UIManager.Instance.ShowView<UIMachineUpgrade>().SetOn(false);
            else
                UIManager.Instance.FindView<UIMachineUpgrade>().Close();
        }
        /// <summary>
        /// Only index 3, the machine toggle, is handled; other values are ignored.
        /// </summary>
        public void SetOn(int i)
        {
            if (i==3)
            {
                machineBtn.isOn = true;
            }
        }
        public void SetOffTg(int i)
        {
            // Index 0 is recipe, 1 material, 2 staff and 3 machine; other values do nothing. A
            // toggle that was on runs its handler and closes its view.
            switch (i)
            {
                default:
                    break;
                case 0:
                    recipeBtn.isOn = false;
                    break;
                case 1:
                    materialBtn.isOn = false;
                    break;
                case 2:
                    staffBtn.isOn = false;
                    break;
                case 3:
                    machineBtn.isOn = false;
                    break;
            }
        }
            void OnHireBtnClick()
        {
            UIManager.Instance.ShowView<UIRecruit>();
        }

        void OnPublicityBtnClick()
        {
            // The publicity view is given the id of the current map.
            UIManager.Instance.ShowView<UIPublicity>().InitMap(GameManager.Instance.CurMapData.id);
        }

        void OnQuestBtnClick()
        {
            UIManager.Instance.ShowView<UIQuest>();
        }

        void OnShowADBtnClick()
        {
            // Passes on the strings from the last InitReward; ADManager sends the big-reward label
            // as the first one.
            UIManager.Instance.ShowView<UIAd>().InitReward(_rewardName, _rewardStr);
            showADBtn.gameObject.SetActive(false);
        }

        public void InitReward(string rewardName, string rewardStr)
        {
            _rewardName = rewardName;
            _rewardStr = rewardStr;
            // Shows the button so the player can open the offer; it stays visible until clicked.
            showADBtn.gameObject.SetActive(true);
        }
    }
}

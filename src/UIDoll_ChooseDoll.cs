/*
 * Doll selection panel. InitSlots creates one toggle per level-1 DollData and names each toggle
 * after its doll id, so OnDollChanged can look the doll up by parsing the active toggle's name.
 * The panel shows the selected doll's effects together with either its unlock cost or its upgrade
 * cost, depending on whether it is locked. The unlock, upgrade and use buttons change dollSystem,
 * then refresh this panel and the parent UIDoll; SetUI must have supplied that parent before any
 * button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace MilkTea
{
    public class UIDoll_ChooseDoll : MonoBehaviour
    {
        public Transform dollList;
        public Toggle prefab;
        public ToggleGroup toggleGroup;
        public TextMeshProUGUI desText;

        public GameObject lockedPannel;
        public Button unlockBtn;
        public TextMeshProUGUI unlockCostText;

        public GameObject unlockedPannel;
        public Button lvUpBtn;
        public Button useBtn;
        public TextMeshProUGUI lvUpCostText;

        public Button closetBtn;

        UIDoll ui;
        DollData curDoll;
        private void Awake()
        {
            InitListeners();
        }

        void InitListeners()
        {
            unlockBtn.onClick.AddListener(OnUnlockBtnClick);
            lvUpBtn.onClick.AddListener(OnLvUpBtnClick);
            useBtn.onClick.AddListener(OnUseBtnClick);
            closetBtn.onClick.AddListener(OnCloseBtnClock);
        }

        public void SetUI(UIDoll ui)
        {
            this.ui = ui;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitSlots()
        {
            foreach (var dollData in Assets.LoadDatas<DollData>())
            {
                // Only level-1 dolls get a slot. Higher levels are reached by upgrading through
                // nextLvId.
                if (dollData.level != 1) continue;
                Toggle slot = Instantiate(prefab, dollList);
                slot.GetComponent<Toggle>().onValueChanged.AddListener(OnDollChanged);
                slot.gameObject.SetActive(true);
                slot.name = dollData.id.ToString();
                slot.transform.Find("DollImage").GetComponent<Image>().sprite = Assets.GetSprite(dollData.image + "_Icon");
                slot.transform.Find("Label").GetComponent<Text>().text = "";
            }
            // The template toggle is moved to the end and hidden, so child 0 is the first created
            // slot.
            prefab.transform.SetAsLastSibling();
            prefab.gameObject.SetActive(false);
            // Setting isOn and then invoking the handler directly fills the description even if
            // the first toggle was already on and no change event fired.
            dollList.GetChild(0).GetComponent<Toggle>().isOn = true;
            dollList.GetChild(0).GetComponent<Toggle>().onValueChanged.Invoke(true);
        }

        private void OnDollChanged(bool isOn)
        {
            if (isOn == true)
            {
                // Find out which toggle is selected
                curDoll = GameManager.Instance.dollSystem.GetDoll(int.Parse(toggleGroup.GetFirstActiveToggle().gameObject.name));
                Set(curDoll);
            }
        }

        void Set(DollData dollData)
        {
            curDoll = dollData;
            desText.text = "效果:\n" + Const.GetDollInfoStr(dollData);
            UpdateBtnState(dollData);
        }

        void UpdateBtnState(DollData dollData)
        {
            // Only an unlocked doll reaches a level past 1; unlockedId holds level 1 ids.
            bool isLocked = dollData.level == 1 && GameManager.Instance.dollSystem.IsLocked(dollData.id);

            lockedPannel.SetActive(isLocked);
            unlockedPannel.gameObject.SetActive(!isLocked);
            if (isLocked)
            {
                UpdateLockedInfo(dollData);
            }
            else
            {
                UpdateUnlockInfo(dollData);
            }
        }

        void UpdateUnlockInfo(DollData dollData)
        {
            // The cost text lists the gold amount first, then one line per ingredient as name,
            // "x", count. A null costIngre shows gold only.
            lvUpCostText.text = "升级需要:\n";
            lvUpCostText.text += dollData.costGold.ToString() + "\n";
            if (dollData.costIngre != null)
            {

                foreach (var kvp in dollData.costIngre)
                {
                    lvUpCostText.text += Assets.LoadData<IngredientData>(kvp.Item1).name + "x" + kvp.Item2.ToString() + "\n";
                }
            }
        }

        void UpdateLockedInfo(DollData dollData)
        {
            // Uses the same layout as the upgrade cost text: gold first, then one line per
            // ingredient.
            unlockCostText.text = "解锁需要:\n";
            unlockCostText.text += dollData.costGold.ToString() + "\n";
            if (dollData.costIngre != null)
            {
                foreach (var kvp in dollData.costIngre)
                {
                    unlockCostText.text += Assets.LoadData<IngredientData>(kvp.Item1).name + "x" + kvp.Item2.ToString() + "\n";
                }
            }
        }

        /// <summary>
        /// After an upgrade the panel shows the new level's effects and the next cost.
        /// </summary>
        void OnLvUpBtnClick()
        {
            if (GameManager.Instance.dollSystem.CanUpgrage(curDoll))
            {
                GameManager.Instance.dollSystem.UpGrage(curDoll);
                // After an upgrade, curDoll becomes the next level's data, while the toggle name
                // still holds the level-1 id.
                Set(Assets.LoadData<DollData>(curDoll.nextLvId));
                ui.UpdateDoll();
                UIManager.Instance.ShowView<UIWarning>().Set("升级成功");
            }
            else
            {
                UIManager.Instance.ShowView<UIWarning>().Set("升级失败：金币或材料不足");
            }
        }

        /// <summary>
        /// 装备
        /// </summary>
        void OnUseBtnClick()
        {
            // Both the current doll id and the doll object's data are updated, and then the parent
            // refreshes its image, description and slider.
            GameManager.Instance.dollSystem.SetCurDoll(curDoll.id);
            GameManager.Instance.dollSystem.doll.SetData(curDoll);
            ui.UpdateDoll();
        }

        /// <summary>
        /// 解锁
        /// </summary>
        void OnUnlockBtnClick()
        {
            if (GameManager.Instance.dollSystem.CanUnLock(curDoll))
            {
                GameManager.Instance.dollSystem.UnLock(curDoll);
                UIManager.Instance.ShowView<UIWarning>().Set("解锁成功");
            }
            else
            {
                UIManager.Instance.ShowView<UIWarning>().Set("解锁失败：金币或材料不足");
            }
            // Refreshing after either outcome keeps the locked and unlocked panels in line with
            // the doll's current lock state.
            UpdateBtnState(curDoll);
        }

        void OnCloseBtnClock()
        {
            gameObject.SetActive(false);
        }
    }
}

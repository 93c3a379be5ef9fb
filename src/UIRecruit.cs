/*
 * Handles hiring staff. The button panel offers a normal or a senior draw; each checks gold, draws
 * candidate ids from StaffManager, and charges through CostHire only if at least one candidate
 * came back. Up to three candidates fill toggle slots. The selected slot's id goes to curStaffID,
 * which drives the info panel and is the staff added when recruiting. The normal flag remembers
 * the drawn tier, so rerolls redraw and charge at the same price, and returning shows the tier
 * buttons again without a charge.
 */
using MilkTea;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIRecruit : View
    {
        public Button normalRecruit;
        public Button highRecruit;
        public Button reRandom;
        public Button recruit;
        public TextMeshProUGUI normalRecruitCost;
        public TextMeshProUGUI highRecruitCost;

        public StaffUISlot[] staffUISlots;
        public ToggleGroup toggleGroup;
        public GameObject staffPannel;
        public GameObject btnPannel;
        public TextMeshProUGUI[] text;
        public TextMeshProUGUI beGoodText;
        public Button closeBtn;
        public Button returnBtn;
        public TextMeshProUGUI reRandomCost;
        public Image staffImage;
        /// <summary>
        /// Set when a tier is chosen with enough gold: true for normal, false for senior. The
        /// reroll handler and its button state read it.
        /// </summary>
        bool normal;
        /// <summary>
        /// Zero means no candidate is chosen; OnValueChanged skips loading data for it.
        /// </summary>
        int curStaffID = 0;
        private void Awake()
        {
            InitListeners();
            foreach (var slot in staffUISlots)
            {
                // All slot toggles share one handler, which reads the group's active toggle rather
                // than the sender.
                slot.GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
            }
        }

        private void InitListeners()
        {
            normalRecruit.onClick.AddListener(OnNormalRecruitBtnClick);
            highRecruit.onClick.AddListener(OnHighRecruitBtnClick);
            reRandom.onClick.AddListener(OnReRandomBtnClick);
            recruit.onClick.AddListener(OnRecruitBtnClik);
            returnBtn.onClick.AddListener(OnReturnBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        /// <summary>
        /// Has no gold check of its own; UpadateReRandomBtnState disables the button when gold is
        /// below the tier price.
        /// </summary>
        private void OnReRandomBtnClick()
        {
            if (normal)
                InitSlots(MonoSingleton<StaffManager>.Instance.GetRandomStaffNormal(out _));
            else
                InitSlots(MonoSingleton<StaffManager>.Instance.GetRandomStaffSenior(out _));

            GameManager.Instance.CostHire(normal);
            // Selection is reapplied after the new draw so curStaffID and the info panel follow
            // slot 0.
            staffUISlots[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            staffUISlots[0].GetComponent<Toggle>().isOn = true;
            // Runs after the charge so the button reflects the gold left.
            UpadateReRandomBtnState();
        }

        void UpadateReRandomBtnState()
        {
            // Compares current gold to the tier price; e.g. 90 gold against a price of 100
            // disables reroll.
            if (normal)
                reRandom.interactable = GameManager.Instance.Statistics.golds >= GameManager.Instance.CurMapData.nomalHirePrice;
            else
                reRandom.interactable = GameManager.Instance.Statistics.golds >= GameManager.Instance.CurMapData.seniorHirePrice;


        }
        private void OnRecruitBtnClik()
        {
            // Adds whichever staff id is currently selected.
            MonoSingleton<StaffManager>.Instance.AddStaff(curStaffID);

            Close();
        }

        private void OnNormalRecruitBtnClick()
        {
            if (GameManager.Instance.Statistics.golds >= GameManager.Instance.CurMapData.nomalHirePrice)
            {
                normal = true;
                // count is the number of candidates found; zero shows a warning and charges
                // nothing.
                int[] ids = MonoSingleton<StaffManager>.Instance.GetRandomStaffNormal(out int count);
                if (count > 0)
                {
                    // The charge happens only after a non-empty draw, and the reroll state is then
                    // computed from the reduced gold.
                    GameManager.Instance.CostHire(true);
                    staffPannel.gameObject.SetActive(true);
                    InitSlots(ids);
                    UpadateReRandomBtnState();
                    reRandomCost.text = "重新招募\n￥" + GameManager.Instance.CurMapData.nomalHirePrice.ToString();
                    btnPannel.SetActive(false);
                }
                else
                {
                    MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("无可招募人员");
                }

            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("金币不足");
            }
        }

        private void OnHighRecruitBtnClick()
        {
            if (GameManager.Instance.Statistics.golds >= GameManager.Instance.CurMapData.seniorHirePrice)
            {
                normal = false;
                // Same flow as the normal draw, using the senior pool and price.
                int[] ids = MonoSingleton<StaffManager>.Instance.GetRandomStaffSenior(out int count);
                if (count > 0)
                {
                    GameManager.Instance.CostHire(false);
                    staffPannel.gameObject.SetActive(true);
                    InitSlots(ids);
                    UpadateReRandomBtnState();
                    reRandomCost.text = "重新招募\n￥" + GameManager.Instance.CurMapData.seniorHirePrice.ToString();
                    btnPannel.SetActive(false);
                }
                else
                {
                    MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("无可招募人员");
                }
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("金币不足");
            }
        }

        private void InitSlots(int[] ids)
        {
            // Reads ids[0] to ids[2]; an id of 0 or less hides its slot. e.g. {12, 0, 7} shows
            // slots 0 and 2.
            for (int i = 0; i < 3; i ++)
            {
                if (ids[i] > 0)
                {
                    staffUISlots[i].gameObject.SetActive(true);
                    staffUISlots[i].Set(null, Assets.LoadData<StaffData>(ids[i]));
                }
                else
                {
                    staffUISlots[i].gameObject.SetActive(false);
                }
            }
            staffUISlots[0].GetComponent<Toggle>().isOn = true;
            // Invoke makes the handler run even if slot 0 was already on.
            staffUISlots[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
        }

        protected override void OnShow()
        {

            // Labels are refreshed from the current map's prices on each opening, and the view
            // starts on the tier choice.
            normalRecruitCost.text = "普通招募\n￥" + GameManager.Instance.CurMapData.nomalHirePrice.ToString();
            highRecruitCost.text = "高级招募\n￥" + GameManager.Instance.CurMapData.seniorHirePrice.ToString();
            btnPannel.gameObject.SetActive(true);
            staffPannel.gameObject.SetActive(false);
        }

        private void OnValueChanged(bool isOn)
        {
            if (isOn)
            {
                print(toggleGroup.GetFirstActiveToggle());
                print(toggleGroup.GetFirstActiveToggle().GetComponent<StaffUISlot>());
                // Takes the id from the slot under the group's active toggle.
                curStaffID = toggleGroup.GetFirstActiveToggle().GetComponent<StaffUISlot>().id;
                if (curStaffID > 0)
                    UpdateInfos(Assets.LoadData<StaffData>(curStaffID));
            }
        }

        private void UpdateInfos(StaffData staffData)
        {
            // Work levels for the three areas, written into the texts in a fixed order.
            text[0].text = Staff.GetWorkLevel(WorkArea.Ingredient, staffData).ToString();
            text[1].text = Staff.GetWorkLevel(WorkArea.Process, staffData).ToString();
            text[2].text = Staff.GetWorkLevel(WorkArea.Wrap, staffData).ToString();

            beGoodText.text = "";
            // Ids of 0 or less are skipped; each named commodity goes on its own line.
            foreach (int i in staffData.beGood)
            {
                if (i > 0)
                {
                    beGoodText.text += Assets.LoadData<CommodityData>(i).name + "\n";
                }
            }

            // The sprite name is the image value followed by "_Icon".
            staffImage.sprite = Assets.GetSprite(staffData.image.ToString() + "_Icon");
        }

        private void OnCloseBtnClick()
        {
            Close();
        }

        /// <summary>
        /// Goes back to the tier choice; any earlier charge stays spent.
        /// </summary>
        private void OnReturnBtnClick()
        {
            btnPannel.SetActive(true);
            staffPannel.SetActive(false);
        }
    }
}

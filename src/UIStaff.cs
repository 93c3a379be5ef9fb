/*
 * Staff panel: on show it clones one toggle slot per StaffManager staff from the hidden prefab and
 * selects the first. It then shows that staff's work levels, work-area toggles, story, best
 * commodities and portrait. Changes to the three area toggles are written back to the selected
 * staff as a WorkArea flag set. A slot's sibling index equals its staff's index, which
 * OnStaffChanged relies on, and hiding the panel destroys the clones.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace MilkTea
{
    public class UIStaff : View
    {
        public Transform staffListTrans;
        public Toggle[] workAreaToggles;
        public TextMeshProUGUI[] text;
        public ToggleGroup staffGroup;
        public TextMeshProUGUI skillText;
        public TextMeshProUGUI beGoodText;
        public TextMeshProUGUI staffStory;
        public StaffUISlot slotPrefab;
        public Button returnBtn;
        public Image staffImage;

        private Staff _currentStaff;

        protected override void OnInit()
        {
            foreach (var toggle in workAreaToggles)
            {
                toggle.onValueChanged.AddListener(OnWorkValueChanged);
            }

            returnBtn.onClick.AddListener(OnReturnBtnClick);
        }

        public void OnWorkValueChanged(bool isOn)
        {
            if (_currentStaff == null)
            {
                return;
            }

            WorkArea workArea = WorkArea.None;
            for (int i = 0; i < workAreaToggles.Length; i++)
            {
                if (workAreaToggles[i].isOn)
                {
                    // The whole flag set is rebuilt from all three toggles on every change:
                    // Ingredient and Wrap on with Process off gives Ingredient | Wrap.
                    workArea |= i switch
                    {
                        0 => WorkArea.Ingredient,
                        1 => WorkArea.Process,
                        2 => WorkArea.Wrap,
                        _ => WorkArea.None
                    };
                }
            }

            _currentStaff.WorkArea = workArea;
        }

        //显示员工信息
        private void OnStaffChanged(bool isOn)
        {
            if (isOn)
            {
                    var toggles = staffGroup.ActiveToggles();
                    foreach (Toggle toggle in toggles) 
                    {
                        // Slots were added in Staffs order ahead of the prefab, so the sibling
                        // index is the staff's index.
                        _currentStaff = MonoSingleton<StaffManager>.Instance.Staffs[toggle.transform.GetSiblingIndex()];
                        UpdateInfo(_currentStaff);
                    }
            }
        }

        protected override void OnShow()
        {
            //更新员工列表
            InitSlots();
        }

        protected override void OnHide()
        {
            Clear();
        }

        private void UpdateInfo(Staff staff)
        {
            text[0].text = staff.GetWorkLevel(WorkArea.Ingredient).ToString();
            text[1].text = staff.GetWorkLevel(WorkArea.Process).ToString();
            text[2].text = staff.GetWorkLevel(WorkArea.Wrap).ToString();
            // Toggle order is Ingredient, Process, Wrap, as OnWorkValueChanged reads them.
            workAreaToggles[0].SetIsOnWithoutNotify(staff.WorkArea.HasFlag(WorkArea.Ingredient));
            // Setting the toggles without notify keeps loading a staff from firing
            // OnWorkValueChanged and writing the areas straight back.
            workAreaToggles[1].SetIsOnWithoutNotify(staff.WorkArea.HasFlag(WorkArea.Process));
            workAreaToggles[2].SetIsOnWithoutNotify(staff.WorkArea.HasFlag(WorkArea.Wrap));
            staffStory.text = staff.StaffData.story;
            // Cleared first, then each beGood commodity's name is appended on its own line.
            beGoodText.text = "";
            foreach (int commodityId in staff.StaffData.beGood) 
            {
                beGoodText.text += Assets.LoadData<CommodityData>(commodityId).name + "\n";
            }
            staffImage.sprite = Assets.GetSprite(staff.StaffData.image.ToString() + "_Icon");
        }

        private void InitSlots()
        {
            foreach (var staff in MonoSingleton<StaffManager>.Instance.Staffs)
            {
                var slot = Instantiate(slotPrefab, staffListTrans);
                slot.transform.GetComponent<Toggle>().onValueChanged.AddListener(OnStaffChanged);
                slot.gameObject.SetActive(true);
                slot.Set(staff, staff.StaffData);
            }
            // Moving the prefab to the end keeps the clones at indices from 0 and lets Clear skip
            // it as the last child.
            slotPrefab.transform.SetAsLastSibling();
            slotPrefab.gameObject.SetActive(false);
            staffListTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
            // Setting isOn fires nothing when the first toggle was already on, so the event is
            // raised by hand to show its staff.
            staffListTrans.GetChild(0).GetComponent<Toggle>().onValueChanged.Invoke(true);
        }

        private void Clear()
        {
            for (int i = 0; i < staffListTrans.childCount - 1; i++) 
            {
                // Destroy takes effect at the end of the frame, so child indices stay stable
                // during the loop and hiding shows the removal at once. The loop stops before the
                // last child, the prefab.
                staffListTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(staffListTrans.GetChild(i).gameObject);
            }
        }

        private void OnReturnBtnClick()
        {
            var mainView = MonoSingleton<UIManager>.Instance.FindView<UIMain>();
            mainView.SetOffTg(2);
        }
    }
}

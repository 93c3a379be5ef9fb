/*
 * Staff chooser panel, with one toggle per StaffManager staff in list order. A selection is mapped
 * back to a staff through the active toggle's sibling index, so slot order must match the order of
 * Staffs. The use button stores the chosen staff in dollSystem, refreshes the parent's staff
 * button and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIDoll_ChooseStaff : MonoBehaviour
    {
        public StaffUISlot prefab;
        public Transform staffListTrans;
        public Button useBtn;
        public ToggleGroup staffGroup;

        Staff curStaff;
        UIDoll ui;
        private void Awake()
        {            
            useBtn.onClick.AddListener(OnUseBtnClick);
        }

        public void SetUI(UIDoll ui)
        {
            this.ui = ui;
        }

        public void InitStaff()
        {
            foreach (var staff in MonoSingleton<StaffManager>.Instance.Staffs)
            {
                StaffUISlot slot = Instantiate(prefab, staffListTrans);

                slot.transform.GetComponent<Toggle>().onValueChanged.AddListener(OnStaffChanged);
                slot.gameObject.SetActive(true);
                slot.Set(staff, staff.StaffData);
            }
            // Moving the hidden template to the end keeps sibling indices 0 to n-1 lined up with
            // Staffs indices 0 to n-1.
            prefab.transform.SetAsLastSibling();
            prefab.gameObject.SetActive(false);

            // Turning the first slot on fires OnStaffChanged when its state changes, which selects
            // Staffs[0].
            staffListTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// staff变化
        /// </summary>
        /// <param name="isOn"></param>
        private void OnStaffChanged(bool isOn)
        {
            if (isOn == true)
            {
                // The sibling index of the active toggle is used directly as the index into
                // Staffs.
                curStaff = MonoSingleton<StaffManager>.Instance.Staffs[
                    staffGroup.GetFirstActiveToggle().transform.GetSiblingIndex()
                    ];
            }
        }

        void OnUseBtnClick()
        {
            //获取当前藏身犬
            GameManager.Instance.dollSystem.SetCurStaff(curStaff);
            //执行外观变化
            ui.UpdateStaffBtn();
            gameObject.SetActive(false);

        }
    }
}

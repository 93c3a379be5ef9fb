/*
 * Staff-picker panel opened from the publicity screen. Show clones one toggle slot per staff
 * member, and turning a slot on records that staff. It then shows the start, in-progress or
 * completed view, depending on whether the staff member is announcing and whether that region's
 * progress is full. Each of the three flyer buttons starts an announcement with FlyersData 1, 2 or
 * 3 on the region chosen in the owning UIPublicity, then refreshes its head icon and closes. Init
 * must run before any button is pressed, and Close destroys the cloned slots so the next Show
 * builds them fresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIPublicity_ChooseStaff : MonoBehaviour
    {
        public Transform staffListTrans;
        public ToggleGroup staffGroup;
        /// <summary>
        /// Template slot that is cloned for each staff member, then hidden and kept as the last
        /// child of staffListTrans.
        /// </summary>
        public StaffUISlot slot;

        public Button oneBtn;
        public Button twoBtn;
        public Button threeBtn;
        public Button compeleteNowBtn;
        public Button closeBtn;

        public GameObject anouncingObj;
        public GameObject anounceStartObj;
        public GameObject anounceCompeleteObj;
        /// <summary>
        /// Set only when a toggle turns on, and read by every button handler.
        /// </summary>
        private Staff _currentStaff;
        private UIPublicity ui;

        private void Awake()
        {
            // Listeners are added once here, so Show and Close can toggle the panel without
            // stacking duplicate handlers.
            oneBtn.onClick.AddListener(OnOneBtnClick);
            twoBtn.onClick.AddListener(OnTwoBtnClick);
            threeBtn.onClick.AddListener(OnThreeBtnClick);
            compeleteNowBtn.onClick.AddListener(OnCompeleteNowBtnClick);
            closeBtn.onClick.AddListener(Close);
        }

        public void Init(UIPublicity ui)
        {
            this.ui = ui;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            InitStaffSlots(); 
        }

        public void InitStaffSlots()
        {
            foreach (var item in MonoSingleton<StaffManager>.Instance.Staffs)
            {
                var newSlot = Instantiate(slot, staffListTrans);
                newSlot.transform.GetComponent<Toggle>().onValueChanged.AddListener(OnStaffChanged);
                newSlot.gameObject.SetActive(true);
                newSlot.Set(item, item.StaffData);
            }
            
            // Moving the template to the end puts the clones at indices 0 to n-1, so child 0 is
            // the first staff member and Clear's loop skips the template.
            slot.transform.SetAsLastSibling();
            slot.gameObject.SetActive(false);
            staffListTrans.GetChild(0).GetComponent<Toggle>().isOn = true;

            // Setting isOn to a value it already has raises no event, so invoking the listeners
            // directly makes sure the views refresh.
            staffListTrans.GetChild(0).GetComponent<Toggle>().onValueChanged.Invoke(true);
        }

        private void OnStaffChanged(bool isOn)
        {
            // Events where the toggle turns off are ignored. The staff is read from the group's
            // active toggle rather than from the event, which carries only the bool.
            if (isOn)
            {
                // 记录当前角色
                _currentStaff = staffGroup.GetFirstActiveToggle().GetComponent<StaffUISlot>().staff;

                // 转换选项状态
                int mapId;
                int regionIndex;
                int regionId;
                if (_currentStaff.IsAnnouncing(out mapId, out regionIndex, out regionId))
                {
                    anounceStartObj.SetActive(false);

                    // 判断是否已经排满
                    if (MonoSingleton<MapManager>.Instance.IsRegionProgressMax(mapId, regionId, regionIndex))
                    {
                        anounceCompeleteObj.SetActive(true);
                        anouncingObj.SetActive(false);
                    }
                    else
                    {
                        anounceCompeleteObj.SetActive(false);
                        anouncingObj.SetActive(true);
                    }
                }
                else
                {
                    anounceCompeleteObj.SetActive(false);
                    anounceStartObj.SetActive(true);
                    anouncingObj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The loop stops one before childCount to keep the template, which is the last child. Each
        /// clone is deactivated first because Destroy only takes effect at the end of the frame.
        /// </summary>
        private void Clear()
        {
            // 销毁generated item
            for (int i = 0; i < staffListTrans.childCount - 1; i++)
            {
                staffListTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(staffListTrans.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Flyer option 1: MapManager receives the map, staff, flyer time and multiplier, and the
        /// staff records the map and region index and id before the head icon updates.
        /// </summary>
        private void OnOneBtnClick()
        {
            MonoSingleton<MapManager>.Instance.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, _currentStaff, Assets.LoadData<FlyersData>(1).timeCost, ui.choosenRegionIndex, Assets.LoadData<FlyersData>(1).multipe);
            _currentStaff.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, ui.choosenRegionIndex, ui.choosenRegionId);
            ui.UpdateHead(ui.choosenRegionIndex, true, _currentStaff);
            Close();
        }

        private void OnTwoBtnClick()
        {
            MonoSingleton<MapManager>.Instance.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, _currentStaff, Assets.LoadData<FlyersData>(2).timeCost, ui.choosenRegionIndex, Assets.LoadData<FlyersData>(2).multipe);
            _currentStaff.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, ui.choosenRegionIndex, ui.choosenRegionId);
            ui.UpdateHead(ui.choosenRegionIndex, true, _currentStaff);
            Close();
        }

        private void OnThreeBtnClick()
        {
            MonoSingleton<MapManager>.Instance.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, _currentStaff, Assets.LoadData<FlyersData>(3).timeCost, ui.choosenRegionIndex, Assets.LoadData<FlyersData>(3).multipe);
            _currentStaff.StartAnnounce(MonoSingleton<GameManager>.Instance.CurMapData.id, ui.choosenRegionIndex, ui.choosenRegionId);
            ui.UpdateHead(ui.choosenRegionIndex, true, _currentStaff);
            Close();
        }

        /// <summary>
        /// Finishes the current staff's announcement through MapManager without reading any flyer
        /// data.
        /// </summary>
        private void OnCompeleteNowBtnClick()
        {
            MonoSingleton<MapManager>.Instance.CompeleteSoon(_currentStaff);
            Close();
        }
        
        /// <summary>
        /// Shared with closeBtn. Clearing before hiding removes the clones that the next Show would
        /// otherwise add to.
        /// </summary>
        public void Close()
        {
            Clear();
            gameObject.SetActive(false);
        }
    }
}

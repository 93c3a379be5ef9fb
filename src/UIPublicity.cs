/*
 * Drives the publicity map. InitMap loads or reuses the region model for a map id, wires the
 * region toggles, fills each region's state and staff, and spawns one customer toggle per doll id.
 * Selecting a region stores its id and index for the announce button, which opens the staff
 * chooser only when MapManager allows another announcer there. Toggles are matched to data by
 * sibling index, so their child order must follow customerList and dollList. Hiding closes the
 * chooser and removes the spawned customer toggles.
 */
using MilkTea;
using UnityEngine;
using UnityEngine.UI;
using static ExcelConfig.Excels.MapConfig;

namespace MilkTea
{
    public class UIPublicity : View
    {
        public Button anounceBtn;
        public ToggleGroup unlockCustomer;
        public UITravelCustomerInfo infoPannel;
        public ToggleGroup regionGroup;
        public Transform mapTrans;
        public GameObject customerSlot;
        public Transform customerTrans;
        public Button closeBtn;
        public UIPublicity_ChooseStaff chooseStaff;
        /// <summary>
        /// The region id taken from customerList at choosenRegionIndex; OnRegionTgChanged sets both
        /// together.
        /// </summary>
        public int choosenRegionId;
        public int choosenRegionIndex;
        private void Awake()
        {
            InitListeners();

            // The chooser gets a back-reference before it is hidden.
            chooseStaff.Init(this);
            chooseStaff.gameObject.SetActive(false);
        }

        private void OnAnounceBtnClick()
        {
            // Two guards run in order: the announcer list limit, then whether this region's
            // progress is already full. Either one shows a warning and stops.
            if (MapManager.Instance.IsAnnounceListMax())
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("宣传人员不能超过两个");
                return;
            }

            if (MapManager.Instance.IsRegionProgressMax(GameManager.Instance.CurMapData.id, choosenRegionId, choosenRegionIndex))
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWarning>().Set("此区域已不用再进行宣传");
                return;
            }
            
            chooseStaff.Show();
        }

        private void OnRegionTgChanged(bool isOn)
        {
            if (isOn)
            {
                // The selected toggle's sibling index picks the entry in customerList; e.g. the
                // third toggle reads customerList[2].
                int index = regionGroup.GetFirstActiveToggle().transform.GetSiblingIndex();
                choosenRegionId = GameManager.Instance.CurMapData.customerList[index];
                choosenRegionIndex = index;
                mapTrans.GetChild(0).GetComponent<MapModel>().SetProgressText(index);
                // Reward lines appear only when the region passes the over-50 progress check.
                UpdateProgress(index, MapManager.Instance.IsRegionProgressOver50(GameManager.Instance.CurMapData.id, GameManager.Instance.CurMapData.customerList[index], index), MapManager.Instance.GetProgress(GameManager.Instance.CurMapData.id, index).ToString(), Assets.LoadData<RegionData>(GameManager.Instance.CurMapData.customerList[index]));
            }
        }

        private void InitUnLockCustomer()
        {

            foreach (int id in GameManager.Instance.CurMapData.dollList)
            {
                GameObject obj = Instantiate(customerSlot, customerTrans);
                obj.transform.GetComponent<Toggle>().onValueChanged.AddListener(OnTgCustomerClick);
                obj.gameObject.SetActive(true);
            }
            // Instantiate appends each clone after the template, so moving the template last gives
            // the clones sibling indices 0 to n-1, matching dollList. ClearCustomer relies on the
            // template being last.
            customerSlot.transform.SetAsLastSibling();
            customerSlot.gameObject.SetActive(false);
        }

        public void InitMap(int id)
        {
            GameObject model = null;
            // The model is reused only when child 0 is named for this id.
            bool sameModel = mapTrans.childCount > 0 && mapTrans.GetChild(0).name == "MapModel_" + id.ToString();
            if (mapTrans.childCount > 0 && sameModel)
            {
                model = mapTrans.GetChild(0).gameObject;
            }
            else
            {
                if (mapTrans.childCount > 0)
                {
                    mapTrans.GetChild(0).gameObject.SetActive(false);
                    Destroy(mapTrans.GetChild(0).gameObject);
                    // Destroy waits for the frame's end; detached now, the new model is child 0 at once.
                    mapTrans.GetChild(0).parent = null;
                }

                // The prefab path is built from the id; e.g. id 3 loads MapModel_3.prefab.
                model = Instantiate(Assets.LoadAsset<GameObject>("Assets/Prefabs/Regions/MapModel_" + id.ToString() + ".prefab"), mapTrans);
            }

            Toggle[] toggles = regionGroup.transform.GetComponentsInChildren<Toggle>();
            int i = 0;
            foreach (Toggle toggle in toggles)
            {
                // Listeners are added only when a new model was created, so reopening the same map
                // does not stack them.
                if (!sameModel)
                {
                    toggle.group = regionGroup;
                    toggle.onValueChanged.AddListener(OnRegionTgChanged);
                }

                float progress = MapManager.Instance.GetProgress(GameManager.Instance.CurMapData.id, i);
                // Toggle i maps to region i; a region below 100 progress gets a different state
                // than a finished one.
                model.GetComponent<MapModel>().SetState(i, progress < 100);
                Staff staff = MapManager.Instance.GetPublicStaff(GameManager.Instance.CurMapData.id, i);
                model.GetComponent<MapModel>().SetStaffState(i, staff != null, staff);

                i++;
            }
            toggles[0].isOn = true;
            // Invoke runs the handler even if toggle 0 was already on and setting isOn raised no
            // event.
            toggles[0].onValueChanged.Invoke(true);
            UpdateProgress(0, MapManager.Instance.IsRegionProgressOver50(GameManager.Instance.CurMapData.id, GameManager.Instance.CurMapData.customerList[0], 0), MapManager.Instance.GetProgress(GameManager.Instance.CurMapData.id, 0).ToString(), Assets.LoadData<RegionData>(GameManager.Instance.CurMapData.customerList[0]));
            // Customer toggles are rebuilt on each InitMap call and removed on hide by
            // ClearCustomer.
            InitUnLockCustomer();
        }

        private void InitListeners()
        {
            anounceBtn.onClick.AddListener(OnAnounceBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        protected override void OnHide()
        {
            chooseStaff.Close();
            ClearCustomer();
        }

        protected override void OnShow()
        {
            chooseStaff.Close();
        }

        public void OnCloseBtnClick()
        {
            Close();
        }

        private void OnTgCustomerClick(bool isOn)
        {
            if (isOn)
            {
                // The selected customer toggle's sibling index picks the entry in dollList;
                // InitUnLockCustomer sets that ordering.
                int index = unlockCustomer.GetFirstActiveToggle().transform.GetSiblingIndex();
                infoPannel.Set(Assets.LoadData<CustomerData>(GameManager.Instance.CurMapData.dollList[index]));
                infoPannel.gameObject.SetActive(true);
            }
        }


        private void ClearCustomer()
        {
            // The loop stops before the last child, which is the hidden template; Destroy is
            // deferred, so indices stay stable during the loop.
            for (int i = 0; i < customerTrans.childCount - 1; i++)
            {
                customerTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(customerTrans.GetChild(i).gameObject);
            }

            // Rebuilds the layout at once so it does not keep space for the removed entries this
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(customerTrans.GetComponent<RectTransform>());
        }

        public void UpdateProgress(int index, bool showReward, string text, RegionData regionData)
        {
            // The label sits under the model's Toggles child at the same index. With showReward,
            // halfReward[0] and completeReward[0] are added as extra lines.
            if (showReward)
                mapTrans.GetChild(0).Find("Toggles").GetChild(index).GetComponentInChildren<Text>().text = "广告覆盖" + text + "\n人流量+" + regionData.halfReward[0].ToString() +
                    "\n人气+" + regionData.completeReward[0].ToString();
            else
                mapTrans.GetChild(0).Find("Toggles").GetChild(index).GetComponentInChildren<Text>().text = "广告覆盖" + text;
        }

        /// <summary>
        /// Updates the staff head for this region index on the current map model.
        /// </summary>
        public void UpdateHead(int index, bool isAnouncing, Staff staff)
        {
            mapTrans.GetChild(0).GetComponent<MapModel>().SetStaffState(index, isAnouncing, staff);
        }
    }
}

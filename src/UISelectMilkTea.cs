/*
 * A list of selectable tea toggles and a view that sets the default tea made in the shop. Each
 * SelectMilkTeaSlot stores a tea id and, when its toggle turns on, loads that tea and passes it to
 * the callback it was given. UISelectMilkTea builds one slot per CommodityData on show and
 * pre-selects the current or default tea. It updates the detail texts on every change and commits
 * the choice through MilkTeaManager when select is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    public class SelectMilkTeaSlot : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI milkTeaName;
        [SerializeField] private TextMeshProUGUI milkTeaPrice;
        [SerializeField] private GameObject unlock;
        [SerializeField] private Image mtImage;
        private OnMilkTeaChanged _teaChanged;
        private int _milkTeaId;
        private void Awake()
        {
            // Subscribes in Awake, so the slot reacts to any later isOn change, including one set
            // by code.
            gameObject.GetComponent<Toggle>().onValueChanged.AddListener(OnTgValueChanged);
        }

        private void OnTgValueChanged(bool isOn)
        {
            if (isOn)
            {
                // Only the switch to on notifies, and the tea is reloaded by its stored id.
                // Nothing happens until Set has provided a callback.
                _teaChanged?.Invoke(Assets.LoadData<CommodityData>(_milkTeaId));
            }
        }

        public void Set(CommodityData data, bool isUnlcoked, OnMilkTeaChanged teaChanged)
        {
            _milkTeaId = data.id;
            milkTeaName.text = data.name;
            milkTeaPrice.text = "￥"+ data.price.ToString();
            mtImage.sprite = Assets.GetSprite(data.image);
            // The lock overlay is shown for teas that are still locked.
            unlock.gameObject.SetActive(!isUnlcoked);
            _teaChanged = teaChanged;
        }
        public void UnLock()
        {
            unlock.SetActive(false);
        }
    }

    public class UISelectMilkTea : View
    {
        [SerializeField] private TextMeshProUGUI[] needMaterialTexts;
        [SerializeField] private TextMeshProUGUI[] needQuailtyTexts;
        [SerializeField] private TextMeshProUGUI sweetText;
        [SerializeField] private TextMeshProUGUI temperatureText;
        [SerializeField] private TextMeshProUGUI flavorText;
        [SerializeField] private TextMeshProUGUI makeTimeText;
        [SerializeField] private Button selectBtn;
        [SerializeField] private Transform mtListTrans;
        [SerializeField] private SelectMilkTeaSlot slotPrefab;
        [SerializeField] private GameObject[] needQuailtyNameTexts;
        [SerializeField] private GameObject[] needMaterialNameTexts;
        [SerializeField] private Button closeBtn;

        private int currentCommodityId;

        protected override void OnInit()
        {
            InitListeners();
        }

        private void UpdateInfomation(CommodityData milkTea)
        {
            sweetText.text = Const.GetSweetStr(milkTea.flavor[0]);
            flavorText.text = Const.GetNongStr(milkTea.flavor[1]);
            temperatureText.text = Const.GetTempStr(milkTea.flavor[2]);
            makeTimeText.text = milkTea.makeDuration.ToString();

            // A quality requirement of 0 hides both its star text and its label.
            for (int i = 0; i < milkTea.machineQuality.Length; i++)
            {
                if (milkTea.machineQuality[i] == 0)
                {
                    needQuailtyTexts[i].gameObject.SetActive(false);
                    needQuailtyNameTexts[i].SetActive(false);
                }
                else
                {
                    needQuailtyTexts[i].text = Const.GetStarStr(milkTea.machineQuality[i]);
                    needQuailtyTexts[i].gameObject.SetActive(true);
                    needQuailtyNameTexts[i].SetActive(true);
                }
            }
        }

        private void OnSelectBtnClick()
        {
            // The select button is interactable only for unlocked teas, so only those can become
            // the default.
            MilkTeaManager.Instance.SetDefaultMilkTea(currentCommodityId);
            Close();
        }

        public void OnChangeMilkTea(CommodityData commodity)
        {
            UpdateInfomation(commodity);
            // Locked teas can be viewed but not selected.
            selectBtn.interactable = MilkTeaManager.Instance.IsUnlocked(commodity.id);
            currentCommodityId = commodity.id;
        }

        private void InitSlot()
        {
            foreach (var commodityData in Assets.LoadDatas<CommodityData>())
            {
                var clone = Instantiate(slotPrefab, mtListTrans);
                clone.gameObject.SetActive(true);
                // Set runs before isOn is changed, so turning a toggle on below already reaches
                // OnChangeMilkTea and fills the details.
                clone.Set(commodityData, MilkTeaManager.Instance.IsUnlocked(commodityData.id), OnChangeMilkTea);

                // A pending CurrentMilkTea decides the pre-selected slot. Only when it is null is
                // DefaultMilkTea used, which must then be set.
                if (MilkTeaManager.Instance.CurrentMilkTea != null)
                {
                    if (MilkTeaManager.Instance.CurrentMilkTea.id == commodityData.id)
                    {
                        clone.GetComponent<Toggle>().isOn = true;
                    }
                }
                else if (MilkTeaManager.Instance.DefaultMilkTea.id == commodityData.id)
                {
                    clone.GetComponent<Toggle>().isOn = true;
                }
            }
            // The template is kept hidden as the last child, so ClearAll can skip it.
            slotPrefab.transform.SetAsLastSibling();
            slotPrefab.gameObject.SetActive(false);
        }

        private void ClearAll()
        {
            // Deferred Destroy leaves the child indices unchanged during the loop, and the last
            // child, the template, is kept.
            for (var i = 0; i < mtListTrans.childCount - 1; ++i)
            {
                mtListTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(mtListTrans.GetChild(i).gameObject);
            }
        }

        void InitListeners()
        {
            selectBtn.onClick.AddListener(OnSelectBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        protected override void OnHide()
        {
            ClearAll();
        }

        protected override void OnShow()
        {
            InitSlot();
        }

        void OnCloseBtnClick()
        {
            Close();
        }
    }
}

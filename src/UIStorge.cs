/*
 * Storage view listing stored teas and the current tea, with buttons to other views. OnShow
 * creates one slot per stored tea from a template and shows the storage count. OnHide destroys
 * those slots again. SetCurTea records the tea id that the hand-make button later passes to the
 * hand-make system.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class StorgeMilkTeaSlot : MonoBehaviour
    {
        public TextMeshProUGUI quality;
        public StarObj starObj;
        public Image image;
        public void Set(MilkTea runTimeMTData)
        {
            // The tea's quality score sets the number of stars shown, and the image comes from the
            // tea's CommodityData.
            starObj.SetStar(runTimeMTData.quality);
            image.sprite = Assets.GetSprite(Assets.LoadData<CommodityData>(runTimeMTData.id).image);
        }
    }
    public class StorgeMTSlot : MonoBehaviour
    {
        public void Set()
        {
        }
    }
    public class UIStorage : View
    {
        /// <summary>
        /// 当前奶茶交互
        /// </summary>
        [SerializeField] private Transform slotListTrans;
        [SerializeField] private StorgeMilkTeaSlot slotPrefab;
        [SerializeField] private TextMeshProUGUI storgeCount;
        [SerializeField] private Button upgrageBtn;
        [SerializeField] private Button handMakeBtn;
        [SerializeField] private Button closeBtn;
        [SerializeField] private TextMeshProUGUI teaName;
        [SerializeField] private TextMeshProUGUI teaPrice;
        [SerializeField] private Button changeMilkBtn;
        [SerializeField] private Image mtImage;

        private int curId;

        protected override void OnInit()
        {
            InitListeners();
        }

        /// <summary>
        /// Must run before the hand-make button is used, because curId starts at 0.
        /// </summary>
        public void SetCurTea(CommodityData commodityData)
        {
            teaName.text = commodityData.name;
            teaPrice.text = "￥"+commodityData.price.ToString();
            mtImage.sprite = Assets.GetSprite(commodityData.image);
            curId = commodityData.id;
        }
        private void UpdateStorgeCount(Storage storge)
        {
            storgeCount.text = storge.GetCountText();
        }
        public void InitList(Storage storgeMachine)
        {
            // Activating the template first makes its clones start active. The template is then
            // hidden and moved last so ClearList can skip it.
            slotPrefab.gameObject.SetActive(true);
            foreach(var mt in storgeMachine.MilkTeas)
            {
                var tea=Instantiate(slotPrefab, slotListTrans);
                tea.Set(mt);
            }
            slotPrefab.gameObject.SetActive(false);
            slotPrefab.transform.SetAsLastSibling();
        }
        private void ClearList()
        {
            // Every child except the last, the template, is destroyed. Destroy is deferred, so the
            // indices stay valid.
            for(var i=0; i<slotListTrans.childCount-1; ++i)
            {
                slotListTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(slotListTrans.GetChild(i).gameObject);
            }
        }

        void OnUpgrageBtnClick()
        {
            // The main view's tab 3 is switched on before the machine upgrade view is shown.
            UIManager.Instance.FindView<UIMain>().SetOn(3);
            UIManager.Instance.ShowView<UIMachineUpgrade>().SetOn(true);
            Close();
        }
        void OnHandMakeBtnClick()
        {
            // The hand-make view opens for the stored curId, reloading its CommodityData.
            MilkTeaManager.Instance.makeSystem.SetCurrentTea(curId);
            UIManager.Instance.ShowView<UIHandMake>().InitSliderGood(Assets.LoadData<CommodityData>(curId));
            Close();
            //弹出手动制作界面，设置奶茶为选择的

        }
        void OnChangeMilkeTeaBtnClick()
        {
            UIManager.Instance.ShowView<UISelectMilkTea>();
            Close();
        }

        void InitListeners()
        {
            upgrageBtn.onClick.AddListener(OnUpgrageBtnClick);
            handMakeBtn.onClick.AddListener(OnHandMakeBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
            changeMilkBtn.onClick.AddListener(OnChangeMilkeTeaBtnClick);
        }

        protected override void OnShow()
        {
            InitList(MilkTeaManager.Instance.Storage);
            UpdateStorgeCount(MilkTeaManager.Instance.Storage);
        }


        void OnCloseBtnClick()
        {
            Close();
        }

        protected override void OnHide()
        {
            ClearList();
        }
    }
}

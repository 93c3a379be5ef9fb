/*
 * A view for browsing every tea with an id above zero and unlocking or inspecting one. OnShow
 * builds one toggle slot per tea from a hidden template and selects the first one. Each slot calls
 * OnChangeMilkTea, which fills either the unlocked panel (flavor, time, quality stars) or the
 * locked panel (material and gold cost rows) and records the tea in current. The unlock, hand-make
 * and return buttons act on current. OnHide destroys the generated slots so the next show rebuilds
 * them with fresh unlock state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    /// <summary>
    /// Callback each SelectMilkTeaSlot invokes with the tea whose toggle turned on.
    /// </summary>
    public delegate void OnMilkTeaChanged(CommodityData milkTea);

    public class UIMilkTeaUpgrade : View
    {
        [SerializeField] private SelectMilkTeaSlot slot;
        [SerializeField] private Transform mtListTrans;
        [SerializeField] private GameObject unlockedPannel;

        [SerializeField] private TextMeshProUGUI[] needMaterialTexts;
        [SerializeField] private TextMeshProUGUI[] needQuailtyTexts;
        [SerializeField] private StarObj[] needQuailtyStar;

        [SerializeField] private TextMeshProUGUI sweetText;
        [SerializeField] private TextMeshProUGUI temperatureText;
        [SerializeField] private TextMeshProUGUI flavorText;
        [SerializeField] private TextMeshProUGUI makeTimeText;

        [SerializeField] private GameObject lockedPannel;

        [SerializeField] private Transform ingredientTrans;
        [SerializeField] private UpgradeIngredientSlot lockSlot;
        [SerializeField] private Button unlockBtn;
        [SerializeField] private Button returnBtn;

        [SerializeField] private TextMeshProUGUI unlockedCount;

        [SerializeField] private ToggleGroup group;

        [SerializeField] private GameObject[] needMaterialNameTexts;
        [SerializeField] private GameObject[] needQuailtyNameTexts;
        [SerializeField] private Button handMakeBtn;

        /// <summary>
        /// Tea shown in the panels; every button handler reads it, so it must be set through
        /// OnChangeMilkTea first.
        /// </summary>
        private CommodityData current;
        protected override void OnInit()
        {
            unlockBtn.onClick.AddListener(OnUnLockBtnClick);
            returnBtn.onClick.AddListener(OnReturnBtnClick);
            handMakeBtn.onClick.AddListener(OnHandMake);
        }

        private void InitSlot()
        { 
            foreach(var commodityData in Assets.LoadDatas<CommodityData>())
            {
                // Teas with an id of zero or less are never listed here.
                if (commodityData.id > 0)
                {
                    var clone = Instantiate(slot, mtListTrans);
                    clone.gameObject.SetActive(true);
                    clone.Set(commodityData, MilkTeaManager.Instance.IsUnlocked(commodityData.id), OnChangeMilkTea);
                }
            
            }
            // The template moves to the end and is hidden. This keeps child 0 as the first real
            // slot, and the clearing loops can skip the last child.
            slot.transform.SetAsLastSibling();
            slot.gameObject.SetActive(false);
        }



        public void OnChangeMilkTea(CommodityData mt)
        {
            print(mt);
            if(MilkTeaManager.Instance.IsUnlocked(mt.id))
            {
                lockedPannel.SetActive(false);
                unlockedPannel.SetActive(true);
                InitUnlockedPannel(mt);
            }else
            {
                lockedPannel.SetActive(true);
                unlockedPannel.SetActive(false);
                InitLockedPannel(mt);
            }
            current= mt;
        }

        private void InitLockedPannel(CommodityData commodityData)
        {
            // Every child except the last, the template, is removed. Destroy is deferred to the
            // end of the frame, so the indices stay valid during the loop.
            for(int i=0; i<ingredientTrans.childCount-1; ++i)
            {
                ingredientTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(ingredientTrans.GetChild(i).gameObject);//销毁上一个物品细节slot
            }
          
            // The template is activated so its clones start active, then hidden again at the end
            // of the method.
            lockSlot.gameObject.SetActive(true);

            //计算材料
            if (commodityData.unlockMaterial != null)
            {
                foreach (var mat in commodityData.unlockMaterial)
                {
                    var id = mat.Item1;//材料id
                    var num = mat.Item2;//材料数量

                    // Material entries with id 0 or less get no row.
                    if (id > 0)
                    {
                        Instantiate(lockSlot, ingredientTrans).Set(Assets.LoadData<IngredientData>(id).name, num, id);//根据奶茶，自动创建需求栏
                    }
                }
            }
            // The gold cost is always added as a last row named "money" with id 0.
            Instantiate(lockSlot, ingredientTrans).Set("money", commodityData.unlockGold,0);//根据奶茶，自动创建需求栏
            lockSlot.transform.SetAsLastSibling();
            lockSlot.gameObject.SetActive(false);
        }

        private void InitUnlockedPannel(CommodityData milkTea)
        {
            //计算甜度情况
            sweetText.text = Const.GetSweetStr(milkTea.flavor[0]);
            flavorText.text= Const.GetNongStr(milkTea.flavor[1]);
            temperatureText.text = Const.GetTempStr(milkTea.flavor[2]);
            makeTimeText.text = milkTea.makeDuration.ToString();

            int i = 0;
            // machineQuality entries are paired with the star and name arrays by position, so
            // those arrays must be at least as long. A requirement of 0 hides that row.
            foreach (var st in milkTea.machineQuality)
            {
                if (st == 0)
                {
                   
                    needQuailtyNameTexts[i].SetActive(false);
                    needQuailtyStar[i].gameObject.SetActive(false);
                }
                else
                {
                    needQuailtyStar[i].SetStar(st);
                    needQuailtyNameTexts[i].SetActive(true);
                    needQuailtyStar[i].gameObject.SetActive(true);
                }

               
                    i++;
            }
                
           
           
        }



        private void ClearAll()
        {
            // Both lists keep their last child, the template, and destroy the rest.
            for (var i = 0; i<mtListTrans.childCount-1; ++i)
            {
                mtListTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(mtListTrans.GetChild(i).gameObject);
            }
            for (var i = 0; i<ingredientTrans.childCount-1; ++i)
            {
                ingredientTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(ingredientTrans.GetChild(i).gameObject);
            }
        }

        private void OnUnLockBtnClick()// 解锁奶茶按键
        {
          
            // EnoughAll decides whether the unlock can happen; what it checked is then charged.
            if (MilkTeaManager.Instance.Inventory.EnoughAll(current))
            {
                // Gold is charged in full, and each material with id above 0 is taken from the
                // inventory.
                GameManager.Instance.Statistics.golds -= current.unlockGold;
                if (current.unlockMaterial != null)
                {
                    foreach ((int id, int count) in current.unlockMaterial)
                    {
                        if (id > 0)
                        {
                            MilkTeaManager.Instance.Inventory.UseIngredient(id, count);
                        }
                    }
                }
                MilkTeaManager.Instance.UnlockMilkTea(current.id);
                // The selected toggle is the slot for current, so its lock overlay is removed.
                // Invoking its value change again calls OnChangeMilkTea, which now shows the
                // unlocked panel.
                group.GetFirstActiveToggle().GetComponent<SelectMilkTeaSlot>().UnLock();
                group.GetFirstActiveToggle().onValueChanged.Invoke(true);
            }
            else
            {
                UIManager.Instance.ShowView<UIWarning>().Set("金币或材料不足");
            }
        }


        protected override void OnHide()
        {
            ClearAll();
        }

        protected override void OnShow()
        {
            InitSlot();
            // The explicit Invoke fills the panels even when the toggle was already on, because
            // setting isOn to an unchanged value does not raise onValueChanged.
            mtListTrans.GetChild(0).GetComponent<Toggle>().isOn = true;
            mtListTrans.GetChild(0).GetComponent<Toggle>().onValueChanged.Invoke(true);
            // Forces the list layout to update at once so the new slots are positioned in this
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(mtListTrans.GetComponent<RectTransform>());
            unlockedCount.text = MilkTeaManager.Instance.GetUnlockedMes();
        }
       
        private void OnReturnBtnClick()
        {
            UIManager.Instance.FindView<UIMain>().SetOffTg(0);
        }

        private void OnHandMake()
        {
            // The view closes before the hand-make view opens with the tea chosen here.
            Close();
            MilkTeaManager.Instance.makeSystem.SetCurrentTea(current.id);
            UIManager.Instance.ShowView<UIHandMake>().InitSliderGood(current);
        }
    }
}

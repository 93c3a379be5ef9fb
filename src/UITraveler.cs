/*
 * Panel for travel cars. Each page shows one car's customers in up to four slots, the reward per
 * satisfied customer and the total, the car's basic ingredients and finish markers. Its buttons
 * accept, refuse, page through cars or take the reward. InitSlots is the entry point: it fills the
 * slots, calls UpdateInfo, then OnStart, which picks the visible buttons from the car's accepted
 * state and CustomerManager's completion. Awake wires the buttons and hands this view to
 * CustomerManager.uiTraveler. curIndex is the shown page, and only page 0 can be accepted or
 * refused.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UITraveler : View
    {
        public Button accpetBtn;
        public Button getRewardBtn;
        public Button adGetRewardBtn;
        public Button nextPageBtn;
        public Button closeBtn;
        public Button refuseBtn;

        public TextMeshProUGUI goodMemberCountText;
        public TextMeshProUGUI unitMoneyText;
        public TextMeshProUGUI totalMoneyText;
        public TextMeshProUGUI finishTextObj;
        public GameObject stateTextObj;

        public UITravelSlot[] slotPrefab;

        public UITravelCustomerInfo infoPannel;
        public ToggleGroup toggleGroup;

        [HideInInspector]
        public int curIndex;


        public TextMeshProUGUI rewardItemText;
        public GameObject perfectFinishObj;
        public GameObject normalFinishObj;

        public IngredientList ingredientList;

        void Awake()
        {
            InitListeners();
            MonoSingleton<CustomerManager>.Instance.uiTraveler = this;
        }

        private void InitListeners()
        {
            accpetBtn.onClick.AddListener(OnAcceptTravelBtnClick);
            getRewardBtn.onClick.AddListener(OnGetRewardBtnClick);
            adGetRewardBtn.onClick.AddListener(OnAdGetRewardBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
            nextPageBtn.onClick.AddListener(OnNextPageBtnClick);
            refuseBtn.onClick.AddListener(OnRefuseBtnClick);

            foreach (var slot in slotPrefab)
            {
                slot.GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
            }
        }

        private void OnAcceptTravelBtnClick()
        {
            // Accepting locks the panel on this car: accept, refuse and paging are hidden and the
            // status text is shown.
            accpetBtn.gameObject.SetActive(false);
            stateTextObj.gameObject.SetActive(true);
            nextPageBtn.gameObject.SetActive(false);
            refuseBtn.gameObject.SetActive(false);
            MonoSingleton<CustomerManager>.Instance.OnAcceptTravel();
        }

        private void OnGetRewardBtnClick()
        {   
            curIndex = 0;
            // The reward text is read before OnTravelReward runs, then the panel closes; curIndex
            // was reset so the next opening starts on page 0.
            MonoSingleton<UIManager>.Instance.ShowView<UICommonConfirm>().SetText(MonoSingleton<CustomerManager>.Instance.GetCurRewardText(false));
            MonoSingleton<CustomerManager>.Instance.OnTravelReward(false);
            Close();
        }

        private void OnAdGetRewardBtnClick()
        {
            curIndex = 0;
            // Same as the plain reward button but passes true to both the text and the reward
            // call.
            MonoSingleton<UIManager>.Instance.ShowView<UICommonConfirm>().SetText(MonoSingleton<CustomerManager>.Instance.GetCurRewardText(true));
            MonoSingleton<CustomerManager>.Instance.OnTravelReward(true);
            Close();
        }

        public void InitSlots(TravelCar car, int index)
        {
            for (int i = 0; i < 4; i++)
            {
                // Slots past the car's customer count are hidden; Item1 of each customerId entry
                // is the CustomerData id.
                if (i < car.travelData.customerId.Length)
                {
                    slotPrefab[i].gameObject.SetActive(true);
                    slotPrefab[i].Set(Assets.LoadData<CustomerData>(car.travelData.customerId[i].Item1));
                }
                else
                {
                    slotPrefab[i].gameObject.SetActive(false);
                }
            }
            UpdateInfo(car.travelData);
            // OnStart runs after UpdateInfo and hides both finish markers again.
            OnStart(car, index);
            curIndex = index;
        }

        private void OnValueChanged(bool isOn)
        {
            if (isOn)
            {
                infoPannel.gameObject.SetActive(true);
                // Only the turn-on event acts; the first active toggle in the group gives the slot
                // whose customer is shown.
                infoPannel.Set(Assets.LoadData<CustomerData>(toggleGroup.GetFirstActiveToggle().GetComponent<UITravelSlot>().customerID));
            }
        }

        public void UpdateInfo(TravelerData travelerData)
        {
            goodMemberCountText.text = MonoSingleton<CustomerManager>.Instance.GetCurGoodCount().ToString() + "人" + "满意";
            unitMoneyText.text = "￥" + travelerData.goldReward.ToString() + "/每人";
            // The total is the per-person reward times the satisfied count: 30 each for 4
            // customers shows ￥120.
            totalMoneyText.text = "共计:" + "\n" + "￥" + (travelerData.goldReward * MonoSingleton<CustomerManager>.Instance.GetCurGoodCount()).ToString();

            // A finish state of 2 shows the perfect marker, 1 the normal one, and any other value
            // neither.
            perfectFinishObj.gameObject.SetActive(MonoSingleton<CustomerManager>.Instance.GetFinishStateText() == 2);
            normalFinishObj.gameObject.SetActive(MonoSingleton<CustomerManager>.Instance.GetFinishStateText() == 1);

            ingredientList.Clear();
            ingredientList.Init(travelerData.basicsIngre);
        }

        public void OnCompelete()
        {
            stateTextObj.gameObject.SetActive(false);
            getRewardBtn.gameObject.SetActive(true);
            adGetRewardBtn.gameObject.SetActive(true);
        }

        public void OnStart(TravelCar travelCar, int index)
        {
            // Accept and refuse appear only on page 0 while that car is not yet accepted.
            if (index == 0 && !travelCar.isAccpet)
            {
                accpetBtn.gameObject.SetActive(true);

            }
            else
            {
                accpetBtn.gameObject.SetActive(false);
            }

                stateTextObj.gameObject.SetActive(index == 0 && !MonoSingleton<CustomerManager>.Instance.isCompelete());
                getRewardBtn.gameObject.SetActive(MonoSingleton<CustomerManager>.Instance.isCompelete());
                adGetRewardBtn.gameObject.SetActive(MonoSingleton<CustomerManager>.Instance.isCompelete());
                // Paging shows only while car 0 is unaccepted, so accepting the first car fixes
                // the panel on it.
                nextPageBtn.gameObject.SetActive(!MonoSingleton<CustomerManager>.Instance.GetCar(0).isAccpet);
                refuseBtn.gameObject.SetActive(index == 0 && !travelCar.isAccpet);

            perfectFinishObj.gameObject.SetActive(false);
            normalFinishObj.gameObject.SetActive(false);
        }

        private void OnCloseBtnClick()
        {
            Close();
        }

        private void OnNextPageBtnClick()
        {
            // Wraps past the last car to page 0: with 3 cars, page 2 goes to page 0.
            if(curIndex + 1 < MonoSingleton<CustomerManager>.Instance.GetCurCarCount())
            {
                curIndex += 1;
            }
            else
            {
                curIndex = 0;
            }
            InitSlots(MonoSingleton<CustomerManager>.Instance.GetCar(curIndex), curIndex);
        }

        private void OnRefuseBtnClick()
        {
            // Refusing drops the current car, so the view returns to page 0 and shows whichever
            // car is now first, or closes when none is left.
            MonoSingleton<CustomerManager>.Instance.RefuseCar();
            if (MonoSingleton<CustomerManager>.Instance.GetCurCarCount() == 0)
            {
                Close();
                return;
            }
            InitSlots(MonoSingleton<CustomerManager>.Instance.GetCar(0), 0);
        }
    }
}

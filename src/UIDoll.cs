/*
 * Main doll screen, which shows the current doll, the chosen staff, a description and a
 * remaining-time slider, all read from GameManager's dollSystem. OnInit links the button and both
 * child panels to this view and builds their lists once. OnShow hides both panels and refreshes
 * the staff button and the doll. The child panels call UpdateStaffBtn, UpdateDoll or
 * AddSliderValue after they change dollSystem state, so the display follows those changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    public class UIDoll : View
    {
        public Slider timeSlider;
        public TextMeshProUGUI desText;
        public UIDoll_ChooseDoll dollPannel;
        public UIDoll_ChooseStaff staffPannel;
        public UIDoll_Btn chooseStaffBtn;
        public Button chooseDollBtn;
        public Button closeBtn;
        public Image image;
        public Sprite noneSprite;
        public GameObject noneStaff;
        public TextMeshProUGUI timeText;
        public GameObject hintTextObj;
        protected override void OnInit()
        {
            // The button gets this view before anything else, because its tap handler calls back
            // into it.
            chooseStaffBtn.Set(this);
            staffPannel.SetUI(this);
            chooseDollBtn.onClick.AddListener(OnChooseDollClick);
            closeBtn.onClick.AddListener(Close);
            dollPannel.InitSlots();
            staffPannel.InitStaff();
            dollPannel.SetUI(this);
            UpdateInfo();
        }

        protected override void OnShow()
        {
            dollPannel.gameObject.SetActive(false);
            staffPannel.gameObject.SetActive(false);
            UpdateStaffBtn();
            UpdateDoll();
        }

        public void OnChooseStaffClick()
        {
            staffPannel.gameObject.SetActive(true);
        }

        void OnChooseDollClick()
        {
            dollPannel.gameObject.SetActive(true);
        }

        #region slider逻辑
        /// <summary>
        /// Called by the hold button after dollSystem.AddTime. Only the slider value and the text
        /// are refreshed; maxValue keeps what InitSliderValue last set.
        /// </summary>
        public void AddSliderValue()
        {
            timeSlider.value = GameManager.Instance.dollSystem.remainingTime;
            timeText.text = "剩余时间：" + GameManager.Instance.dollSystem.remainingTime.ToString();
        }
        void UpdateInfo()
        {
            desText.text = GameManager.Instance.dollSystem.GetUIDollSimpleInfo();
        }

        public void UpdateStaffBtn()
        {
            chooseStaffBtn.SetData(GameManager.Instance.dollSystem.curStaff);
            // noneStaff and hintTextObj are never both shown: noneStaff appears when no staff is
            // chosen, and hintTextObj when one is.
            noneStaff.gameObject.SetActive(GameManager.Instance.dollSystem.curStaff == null);
            hintTextObj.gameObject.SetActive(GameManager.Instance.dollSystem.curStaff != null);
        }

        public void UpdateDoll()
        {
            // Without a current doll the placeholder sprite is shown. In both cases the
            // description is refreshed and the slider re-reads maxTime and remainingTime.
            if (GameManager.Instance.dollSystem.curDoll == null)
            {
                image.sprite = noneSprite;
            }
            else
            {
                image.sprite = Assets.GetSprite(GameManager.Instance.dollSystem.curDoll.image + "_Icon");
            }
            UpdateInfo();
            InitSliderValue();
        }

        void InitSliderValue()
        {
            timeSlider.maxValue = GameManager.Instance.dollSystem.maxTime;
            timeSlider.value = GameManager.Instance.dollSystem.remainingTime;
            timeText.text = "剩余时间：" + GameManager.Instance.dollSystem.remainingTime.ToString();
        }
        #endregion
    }
}

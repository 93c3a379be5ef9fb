using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    /// <summary>
    /// Reward offer view: InitReward fills in the two texts. The watch button hides the panel,
    /// grants the reward through ADManager.OnOnlineAdEnd and closes the view. The close button only
    /// hides adPannel.
    /// </summary>
    public class UIAd : View
    {
        public Button lookADbtn;
        public Button closeBtn;
        public TextMeshProUGUI bigTimeText;
        public TextMeshProUGUI rewardText;
        public GameObject adPannel;

        protected override void OnInit()
        {
            InitListeners();
        }
        void InitListeners()
        {
            lookADbtn.onClick.AddListener(OnLookADbtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        void OnCloseBtnClick()
        {
            // Hides the panel without claiming, so ADManager's waiting flag stays set and the view
            // is not closed.
            adPannel.gameObject.SetActive(false);
        }

        void OnLookADbtnClick()
        {
            adPannel.SetActive(false);

            // Grants the reward and clears ADManager's waiting flag, which restarts its offer
            // timer.
            ADManager.Instance.OnOnlineAdEnd();

            Close();
        }
        public void InitReward(string bigText,string rewardStr)
        {
            bigTimeText.text = bigText;
            rewardText.text = rewardStr;
        }
    }
}

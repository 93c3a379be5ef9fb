/*
 * One popularity reward row: Set chooses the claimed, claimable or locked state, and the claim
 * button hands the stored data to QuestSystem.QuestFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    public class UIPopularQuest_Slot : MonoBehaviour
    {

        public TextMeshProUGUI targetText;
        public TextMeshProUGUI rewardText;
        public TextMeshProUGUI stateText;
        public Button getRewardBtn;

        private PopularityData data;

        private void Awake()
        {
            getRewardBtn.onClick.AddListener(OnGetRewardBtnClick);
        }

        /// <summary>
        /// The button is interactable only in the claimable state, so no second IsMeet check is
        /// made; after paying out, the row redraws as claimed and, if uiReword is positive, shows
        /// that board.
        /// </summary>
        void OnGetRewardBtnClick()
        {
            MonoSingleton<GameManager>.Instance.questSystem.QuestFinish(data);
            Set(data, true, true);
            if (data.uiReword > 0)
            {
                MonoSingleton<UIManager>.Instance.ShowView<UIWelceome>().Set(Assets.LoadData<BoardData>(data.uiReword).text, Assets.LoadData<BoardData>(data.uiReword));
            }

        }

        void UpdateInfo(PopularityData data)
        {
            // The target shown is the id, which IsMeet compares with popularity.
            targetText.text = data.id.ToString();
            rewardText.text = data.reword.ToString();
        }

        public void Set(PopularityData data,bool isFinished,bool isMeet)
        {
            this.data = data;
            if (isFinished)
            {
                stateText.text = "已领取";
                getRewardBtn.gameObject.SetActive(true);
                getRewardBtn.interactable = false;
            }
            else if (isMeet)
            {
                getRewardBtn.gameObject.SetActive(true);
                getRewardBtn.interactable = true;
                stateText.text = "未领取";
            }
            else
            {
                // In the locked state stateText keeps whatever it showed before.
                getRewardBtn.gameObject.SetActive(false);
            }
            UpdateInfo(data);
        }
    }

}

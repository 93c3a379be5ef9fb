/*
 * One task quest row: Set stores the task and its owning UIQuest and enables claiming when IsMeet
 * held. Progress shows as counter over target, such as 350/500 for goldAddCount 350 and num 500.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIQuest_Slot : MonoBehaviour
    {
        public TextMeshProUGUI desText;
        public TextMeshProUGUI progressText;
        public TextMeshProUGUI rewardText;
        public Button getRewardBtn;

        private TaskData data;
        private UIQuest ui;

        private void Awake()
        {
            getRewardBtn.onClick.AddListener(OnGetRewardBtnClick);
        }

        public void Set(TaskData data,bool isFinished,UIQuest uIQuest)
        {
            this.data = data;
            getRewardBtn.interactable = isFinished;
            ui=uIQuest;
            
            UpdateInfo(data);
        }
        void UpdateInfo(TaskData data)
        {
            desText.text = data.reword.ToString();
            progressText.text = MonoSingleton<GameManager>.Instance.Statistics.GetProgress(data.questType).ToString()
                +"/"+data.num.ToString();
            rewardText.text = data.rewardText;
        }

        void OnGetRewardBtnClick()
        {
            // A true result means waiting tasks joined the current list, so the whole list is
            // rebuilt; otherwise this row is only hidden until the view's Clear destroys it.
            if (MonoSingleton<GameManager>.Instance.questSystem.QuestFinish(data))
            {
                ui.ReInit();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

}

/*
 * Shows current task quests as copies of a template slot under questTrans, building them on show
 * and destroying them on hide. ReInit rebuilds while open, which UIQuest_Slot calls after a claim
 * moves new tasks in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIQuest : View
    {
        public Transform questTrans;
        public UIQuest_Slot prefab;
        public Button closeBtn;

        protected override void OnInit()
        {
            closeBtn.onClick.AddListener(Close);
        }

        public void InitSlots()
        {
            foreach(var taskData in MonoSingleton<GameManager>.Instance.questSystem.curTaskDatas)
            {
                var obj = Instantiate(prefab, questTrans);
                obj.gameObject.SetActive(true);
                obj.Set(taskData, QuestSystem.IsMeet(taskData),this);
            }
            // Moving the inactive template last keeps it outside the range Clear destroys.
            prefab.transform.SetAsLastSibling();
            prefab.gameObject.SetActive(false);
        }

        public void ClearSlot(GameObject gameObject)
        {
            Destroy(gameObject);
        }

        protected override void OnShow()
        {
            InitSlots();
        }

        protected override void OnHide()
        {
            Clear();
        }

        void Clear()
        {
            // Destruction is deferred to the frame's end, so GetChild(i) still walks the original
            // children.
            for (int i = 0; i < questTrans.childCount-1; i++)
            {
                questTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(questTrans.GetChild(i).gameObject);
            }
        }

        public void ReInit()
        {
            Clear();
            InitSlots();
        }
    }

}

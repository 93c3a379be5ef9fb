/*
 * Lists popularity rewards as copies of a template slot under popularTrans. Slots are built on
 * show and destroyed on hide. With isShowAll set, claimed rewards come first, followed by
 * unclaimed ones marked by IsMeet; otherwise only claimed ones appear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIPopularQuest : View
    {
        public Transform popularTrans;
        public UIPopularQuest_Slot prefab;
        public Button isAllBtn;
        public Button closeBtn;

        public Image isAllBtnImage;
        public Sprite showAllSp;
        public Sprite noShowAllSp;

        /// <summary>
        /// Toggling changes only the button sprite; the list follows the new value on the next show
        /// or ReInit.
        /// </summary>
        bool isShowAll = true;

        protected override void OnInit()
        {
            isAllBtn.onClick.AddListener(OnIsAllBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        void InitSlots(bool isAll)
        {
            if (isAll)
            {
                foreach (var popularData in MonoSingleton<GameManager>.Instance.questSystem.finishedPopularDatas)
                {
                    
                    var obj = Instantiate(prefab, popularTrans);
                    obj.gameObject.SetActive(true);
                    obj.Set(popularData,true,true);
                }
                foreach (var popularData in MonoSingleton<GameManager>.Instance.questSystem.todoPopularDatas)
                {
                    
                    var obj = Instantiate(prefab, popularTrans);
                    obj.gameObject.SetActive(true);
                    obj.Set(popularData,false,QuestSystem.IsMeet(popularData));
                }
            }
            else
            {
                foreach (var popularData in MonoSingleton<GameManager>.Instance.questSystem.finishedPopularDatas)
                {
                    
                    var obj = Instantiate(prefab, popularTrans);
                    obj.gameObject.SetActive(true);
                    obj.Set(popularData,true,true);
                }
                
            }
            // Keeping the inactive template as the last child lets Clear skip it with its
            // childCount - 1 bound.
            prefab.transform.SetAsLastSibling();
            prefab.gameObject.SetActive(false);
        }

        void Clear()
        {
            // Destroy waits until the end of the frame, so the indices stay valid while looping;
            // deactivating first hides the slots at once.
            for (int i = 0; i < popularTrans.childCount - 1; i++)
            {
                popularTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(popularTrans.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the slots in place, for callers that changed quest data while the view is open.
        /// </summary>
        public void ReInit()
        {
            Clear();
            InitSlots( isShowAll);
        }

        protected override void OnShow()
        {
            InitSlots(isShowAll);
        }

        protected override void OnHide()
        {
            Clear();
        }

        void OnCloseBtnClick()
        {
            Close();
        }

        void OnIsAllBtnClick()
        {
            isShowAll = !isShowAll;

            isAllBtnImage.sprite = isShowAll ? showAllSp : noShowAllSp;
        }
    }

}

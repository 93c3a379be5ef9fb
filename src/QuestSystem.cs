using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace MilkTea
{
    public class QuestSystem : MonoBehaviour
    {
        /// <summary>
        /// Values 1 to 4 line up with the questType cases in IsMeet and Statistics.GetProgress;
        /// None is 0, which IsMeet never treats as met.
        /// </summary>
        public enum QuestType
        {
            None,
            Money,
            Machine,
            Staff,
            Travel,
        }


        /// <summary>
        /// Ids of claimed tasks, appended in claim order by QuestFinish.
        /// </summary>
        public List<int> compeleteId = new List<int>();
        public List<TaskData> curTaskDatas=new List<TaskData>();
        public List<TaskData> restTaskDatas=new List<TaskData>();
        public List<PopularityData> finishedPopularDatas=new List<PopularityData>();
        public List<PopularityData> todoPopularDatas=new List<PopularityData>();
        



        public void InitFirst()
        {
            // Tasks whose first type entry is 0 start as current; all others wait in restTaskDatas
            // until a task is claimed.
            curTaskDatas = Assets.LoadDatas<TaskData>().Where(a =>a.type[0]==0).ToList();
            restTaskDatas = Assets.LoadDatas<TaskData>().Where(a => a.type[0]!=0).ToList();
            todoPopularDatas = Assets.LoadDatas<PopularityData>().ToList();
        }

        void Check(int t_type, int value)
        {
            foreach (var questData in curTaskDatas)
            {
                if (questData.questType == t_type && questData.num <= value)
                {
                    QuestMatchCondition(questData);
                }
            }
        }
        void QuestMatchCondition(TaskData taskData)
        {
            
        }

        public void Load(PlayerSaveData data)
        {
            // ToList builds new lists, so later adds and removes here leave the save object's
            // lists unchanged.
            this.compeleteId = data.compeleteId.ToList();
            this.curTaskDatas = data.curTaskDatas.ToList();
            this.restTaskDatas = data.restTaskDatas.ToList();
            this.finishedPopularDatas = data.finishedPopularDatas.ToList();
            this.todoPopularDatas = data.todoPopularDatas.ToList();
        }

        public bool QuestFinish(TaskData taskData)
        {
            bool tasksMoved = false;
            compeleteId.Add(taskData.id);
            curTaskDatas.Remove(taskData);
            // Gold takes priority: an ingredient is granted only when goldReward is zero or less,
            // and then the first itemReward pair is passed to AddIngredient, so itemReward needs
            // at least one entry.
            if (taskData.goldReward > 0)
            {
                MonoSingleton<GameManager>.Instance.Statistics.golds += taskData.goldReward;

            }
            else
            {
                MonoSingleton<MilkTeaManager>.Instance.Inventory.AddIngredient(taskData.itemReward[0].Item1,taskData.itemReward[0].Item2);
            }
            // Every waiting task joins the current list at once, so only the first claim that
            // finds restTaskDatas non-empty returns true; later claims return false, which
            // UIQuest_Slot uses to choose between rebuilding the list and hiding one row.
            while (restTaskDatas.Count > 0)
            {
                tasksMoved = true;
                curTaskDatas.Add(restTaskDatas[0]);
                restTaskDatas.RemoveAt(0);
            }
            return tasksMoved;
        }
        public void QuestFinish(PopularityData popularityData)
        {
            finishedPopularDatas.Add(popularityData);
            todoPopularDatas.Remove(popularityData);
            // Unlike task rewards, a popularity reward can pay both gold and an ingredient.
            if (popularityData.goldReward > 0)
            {
                MonoSingleton<GameManager>.Instance.Statistics.golds += popularityData.goldReward;
            }
            if (popularityData.itemReward != null&&popularityData.itemReward.Length>0)
            {
                MonoSingleton<MilkTeaManager>.Instance.Inventory.AddIngredient(popularityData.itemReward[0].Item1, popularityData.itemReward[0].Item2);
            }
            
        }

        /// <summary>
        /// A popularity reward is met once current popularity reaches its fame level, the id.
        /// </summary>
        public static bool IsMeet(PopularityData popularityData)
        {
            return MonoSingleton<GameManager>.Instance.Statistics.popularity >= popularityData.id;
        }

        public static bool IsMeet(TaskData taskData)
        {
            // For example, a type 3 task with num 5 is met once staffCount reaches 5; any other
            // type number returns false.
            switch (taskData.questType)
            {
                case 1:
                    return MonoSingleton<GameManager>.Instance.Statistics.goldAddCount >= taskData.num;

                case 2:
                    return  MonoSingleton<GameManager>.Instance.Statistics.machineUpgrageCount >= taskData.num;
                   
                case 3:
                    return  MonoSingleton<GameManager>.Instance.Statistics.staffCount >= taskData.num;
                   
                case 4:
                    return  MonoSingleton<GameManager>.Instance.Statistics.travelCount >= taskData.num;
                   
                default:
                    return false;
            }
        }


    }
}

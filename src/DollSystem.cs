/*
 * Tracks the player's dolls and the equipped one. unlockedId and dolls record which dolls are
 * owned and how many times each was upgraded, and curDoll holds the equipped level's DollData.
 * remainingTime is a budget that UpdateFrame drains each frame and AddTime refills up to maxTime.
 * Level records are linked by nextLvId, so GetDoll walks that chain from a doll's level-1 id.
 * UnLock and UpGrage spend gold from GameManager.Statistics and ingredients from the
 * MilkTeaManager inventory without checking, leaving that test to CanUnLock and CanUpgrage. Each
 * change to remainingTime is passed to the DollUnit so it can switch animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MilkTea
{
    //手动管理机器人组件，包含数值计算和效果结算
    public class DollSystem : MonoBehaviour
    {
        [HideInInspector]
        public float remainingTime;

        public DollUnit doll;
        //拿数值的对象
        [HideInInspector]
        public DollData curDoll;
        [HideInInspector]
        public Staff curStaff;

        /// <summary>
        /// Reads slot 1 of the equipped doll's effect array, or 0 when no doll is equipped.
        /// </summary>
        public float tip
        {
            get
            {
                if (curDoll != null)
                {
                    return curDoll.effect[1];
                }
                return 0;
            }
        }

        /// <summary>
        /// Slot 4 of effect, raised by the staff's quality sum as a percentage: 60 with a sum of 50
        /// gives 60 × 1.5 = 90. It is 0 with no doll, which also caps AddTime at 0.
        /// </summary>
        public float maxTime
        {
            get
            {
                if (curDoll != null)
                {
                    if (curStaff != null)
                    {
                        return curDoll.effect[4] * (1 + (curStaff.GetQualitySum() / 100f));
                    }
                    return curDoll.effect[4];
                }
                return 0;
            }
        }
        [HideInInspector]
        public List<int> unlockedId = new();
        [HideInInspector]
        public List<DollRuntimeData> dolls = new();

        public bool IsLocked(int dollDataId)
        {
            return !unlockedId.Contains(dollDataId);
        }

        /// <summary>
        /// Seeds a new game with doll 9010: it is shown on the DollUnit, unlocked at level 0 and
        /// equipped.
        /// </summary>
        public void InitStart()
        {
            doll.SetData(Assets.LoadData<DollData>(9010));
            unlockedId.Add(9010);
            dolls.Add(new DollRuntimeData(9010, 0));
            curDoll = Assets.LoadData<DollData>(9010);
        }

        /// <summary>
        /// The record of the level a doll has reached, from its level 1 id: lv counts its upgrades.
        /// </summary>
        public DollData GetDoll(int dollDataId)
        {
            var dollData = Assets.LoadData<DollData>(dollDataId);
            // A doll missing from dolls yields the default entry, whose lv is 0, so its level-1
            // record is returned. With lv 2 the loop follows nextLvId twice.
            for (int i = 0; i < dolls.Find(a => a.id == dollDataId).lv; i++)
            {
                dollData = Assets.LoadData<DollData>(dollData.nextLvId);
            }
            return dollData;
        }

        public bool CanUnLock(DollData dollData)
        {
            if (MonoSingleton<GameManager>.Instance.Statistics.golds < dollData.costGold)
            {
                return false;
            }
            foreach ((int ingredient, int amount) in dollData.costIngre)
            {
                if (!MonoSingleton<MilkTeaManager>.Instance.Inventory.Enough(ingredient, amount))
                {
                    return false;
                }
            }
            return true;
        }

        public void UnLock(DollData dollData)
        {
            MonoSingleton<GameManager>.Instance.Statistics.golds -= dollData.costGold;
            foreach ((int ingredient, int amount) in dollData.costIngre)
            {
                MonoSingleton<MilkTeaManager>.Instance.Inventory.UseIngredient(ingredient, amount);
            }
            unlockedId.Add(dollData.id);
            dolls.Add(new DollRuntimeData(dollData.id, 0));
        }

        /// <summary>
        /// Charges the reached level's cost and raises that doll's level; an equipped doll takes the
        /// new level's record at once.
        /// </summary>
        public void UpGrage(DollData dollData)
        {
            MonoSingleton<GameManager>.Instance.Statistics.golds -= dollData.costGold;
            foreach ((int ingredient, int amount) in dollData.costIngre)
            {
                MonoSingleton<MilkTeaManager>.Instance.Inventory.UseIngredient(ingredient, amount);
            }
            // dollData is the reached-level record, so the entry is found by comparing each doll's
            // current level record, not its stored level-1 id.
            int i = dolls.FindIndex(a => GetDoll(a.id).id == dollData.id);
            // DollRuntimeData is a struct, so the list entry is replaced whole; changing lv on the
            // copy the indexer returns would not touch the list.
            dolls[i] = new DollRuntimeData(dolls[i].id, dolls[i].lv + 1);
            if (curDoll != null && curDoll.id == dollData.id)
            {
                // Equips the record after the one just upgraded, matching the stored lv that was
                // just raised.
                SetCurDoll(dollData.nextLvId);
                doll.SetData(curDoll);
            }
        }

        /// <summary>
        /// The last level (nextLvId 0) can't be upgraded. The gold and every ingredient cost are
        /// checked as CanUnLock checks them, since UpGrage charges them all.
        /// </summary>
        public bool CanUpgrage(DollData dollData)
        {
            return dollData.nextLvId != 0 && dollData.costIngre != null && dollData.costIngre.Length > 0 && CanUnLock(dollData);
        }

        public void AddTime()
        {

            if (curDoll != null)
            {
                // Adds getEnergy but never goes past maxTime: 80 plus 20 with a cap of 90 leaves
                // 90.
                if (remainingTime + curDoll.getEnergy < maxTime)
                {
                    remainingTime += curDoll.getEnergy;
                }
                else
                {
                    remainingTime = maxTime;
                }
                doll.UpdateState(remainingTime);
            }
        }
        //拿表里数据
        public void SetCurDoll(int dollId)
        {
            curDoll = Assets.LoadData<DollData>(dollId);
        }
        //拿最高营销提升加上员工的数据去做计算
        public void SetCurStaff(Staff staff)
        {
            curStaff = staff;
        }


        public float GetPercent()
        {
            return remainingTime / maxTime;
        }

        public string GetUIDollSimpleInfo()
        {
            string str = "";
            if (curDoll != null)
            {
                // Lists effect slots 2, 3 and 4 on three lines, with zeros when no doll is
                // equipped.
                str += "基础上门率" + curDoll.effect[2] + "\n";
                str += "宣传上门率" + curDoll.effect[3] + "\n";
                str += "宣传时间" + curDoll.effect[4] + "\n";
            }
            else
            {
                str += "基础上门率" + 0 + "\n";
                str += "宣传上门率" + 0 + "\n";
                str += "宣传时间" + 0 + "\n";
            }
            return str;
        }

        public Statistics GetStatistics()
        {
            // The cast truncates the visit rate to an int.
            return new Statistics() { popularity = curDoll.effect[0], visitRate = (int)GetVisitRate() };
        }

        private bool IsTired()
        {
            // At or below slot 5 of effect the doll counts as tired, and GetVisitRate then uses
            // slot 2 instead of slot 3.
            return remainingTime <= curDoll.effect[5];
        }

        private float GetVisitRate()
        {
            if (curDoll != null)
            {
                return IsTired() ? curDoll.effect[2] : curDoll.effect[3];
            }
            return 0;
        }

        public void UpdateFrame()
        {
            // Runs only while time is left and clamps at 0, so the DollUnit gets a 0 once, on the
            // frame time runs out. It is not updated again until AddTime.
            if (remainingTime > 0)
            {
                if (remainingTime - Time.deltaTime > 0)
                {
                    remainingTime -= Time.deltaTime;
                }
                else
                {
                    remainingTime = 0;
                }
                doll.UpdateState(remainingTime);

            }
        }

        [Serializable]
        public struct DollRuntimeData
        {
            public int id;
            public int lv;

            public DollRuntimeData(int id, int lv)
            {
                this.id = id;
                this.lv = lv;
            }
        }
    }
}

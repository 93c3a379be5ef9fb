/*
 * Runs a timed reward offer. While no reward is waiting and claims remain, Update adds up frame
 * time. When the configured seconds pass, ShowHasReward builds a label and a reward text, marks a
 * reward as waiting and sends both strings to UIMain. UIMain then reveals its ad button, which
 * opens UIAd, and UIAd's watch button calls OnOnlineAdEnd. That call grants a normal or big
 * reward, uses up one claim and clears the waiting flag so timing starts again. OnAdSuccessTask
 * runs the given callback at once with true.
 */
using VelraTia;
using System;
using UnityEngine;

namespace MilkTea
{
    public class ADManager : Manager<ADManager>
    {
        public delegate void OnFinish(bool isFinish);
        public OnFinish onFinish;
        float timer;

        int _curAdCount;
        /// <summary>
        /// Counts claims toward the big reward, starting at 1. With bigTimes 3, claims at 1 and 2
        /// are normal and raise it to 2 and 3; the claim at 3 is big and resets it to 1, so every
        /// third claim is big.
        /// </summary>
        int _bigRewardCD;

        TimeRewardData _curReward;
        bool hasRewardToGet;

        public UIMain ui;
        protected override async System.Threading.Tasks.Task OnInit()
        {
            _curReward = Assets.LoadData<TimeRewardData>(1001);
            _curAdCount = _curReward.allTimes;
            _bigRewardCD = 1;
        }
        public void OnAdSuccessTask(OnFinish task)
        {
            onFinish += task;
            StartAd();
        }

        void StartAd()
        {
            // Every subscribed callback runs once with true, and then the list is emptied so later
            // calls start fresh.
            onFinish(true);
            onFinish = null;
        }
        public void OnOnlineAdEnd()
        {
            if (_bigRewardCD < _curReward.bigTimes)
            {
                Reward.GetTimeReward(false, _curReward);
                _bigRewardCD++;
            }
            else
            {
                _bigRewardCD = 1;
                Reward.GetTimeReward(true, _curReward);
            }
            _curAdCount--;
            // Clearing the flag lets Update start counting toward the next offer.
            hasRewardToGet = false;
        }
        public void OnOfflineAdEnd(TimeSpan ts, float tipValue)
        {
            Reward.GetOffReward(ts, true, tipValue);
        }
        float GetRewordString(bool big)
        {
            return Const.GetTip() *
                (big ? _curReward.bigRard : _curReward.normalRard);
        }
        void ShowHasReward()
        {
            hasRewardToGet = true;
            string bigText;
            string rewardText;
            // Uses the same threshold as OnOnlineAdEnd, so the label matches what the next claim
            // will actually grant.
            if (_bigRewardCD >= _curReward.bigTimes)
            {
                bigText = "大礼派送";
                rewardText = "￥" + GetRewordString(true);
                foreach (var item in _curReward.bigIngredient)
                {
                    rewardText += ";" + Assets.LoadData<IngredientData>(item.Item1).name + "x" + item.Item2;
                }
            }
            else
            {
                bigText = "大礼次数" + _bigRewardCD + "/" + _curReward.bigTimes;
                rewardText = "￥" + GetRewordString(false);
            }
            ui.InitReward(bigText,rewardText);
        }
        bool IsMax()
        {
            // True once the claim count from allTimes is used up, which stops Update from making
            // new offers.
            return _curAdCount < 1;
        }

        public void OnUpdate()
        {
        }

        private void Update()
        {
            // Counting pauses while an offer is waiting. timer is reset to 0 on each offer, so
            // every interval is a full `second` long.
            if (!hasRewardToGet && !IsMax())
            {
                timer += Time.deltaTime;

                if (timer >= _curReward.second)
                {
                    timer = 0;
                    ShowHasReward();
                }
            }
        }
    }
}

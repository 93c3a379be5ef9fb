/*
 * Offline earnings prompt: Set stores the elapsed time and tip value and fills both labels. Each
 * button later passes those stored values either to the ad manager or straight to Reward, then
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    public class UIOfflineReward : View
    {
        public Button adBtn;
        public Button normalBtn;
        public TextMeshProUGUI rewardText;
        public TextMeshProUGUI timeText;

        private TimeSpan _ts;
        private float tipValue;

        protected override void OnInit()
        {
            InitListeners();
        }

        void OnAdBtnClick()
        {
            MonoSingleton<ADManager>.Instance.OnOfflineAdEnd(_ts, tipValue);
            Close();
        }
        void OnNormalGetBtnClick()
        {
            Reward.GetOffReward(_ts, false, tipValue);
            Close();
        }

        void InitListeners()
        {
            adBtn.onClick.AddListener(OnAdBtnClick);
            normalBtn.onClick.AddListener(OnNormalGetBtnClick);
        }

        public void Set(TimeSpan ts,float tip)
        {
            _ts = ts;
            tipValue = tip;
            // TotalMinutes is cut to whole minutes, so 90.7 minutes shows as 90.
            timeText.text = "店铺进行了"+((int)ts.TotalMinutes)+"分钟的自动经营";
            rewardText.text = "￥"+Reward.GetOffRewardStr(ts, tip);
        }
    }

}

/*
 * Shows offline reward amounts, each prefixed with a plus sign, and closes itself 1.5 seconds
 * after showing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIOfflineRewardPopup : View
    {
        public TextMeshProUGUI tipText;
        public TextMeshProUGUI rateText;

        private float _timer;

        private bool isShow;
        public void Init(string tipTextStr, string rateTextStr)
        {
            tipText.text = "+" + tipTextStr;
            rateText.text = "+" + rateTextStr;
        }

        protected override void OnShow()
        {
            _timer = 0;
            isShow = true;
        }

        /// <summary>
        /// isShow confines the timer to one countdown per showing and is cleared before Close, so
        /// Close runs once.
        /// </summary>
        private void Update()
        {
            if (isShow)
            {
                _timer += Time.deltaTime;
                if (_timer >= 1.5f)
                {
                    isShow = false;
                    Close();
                }
            }

        }
    }
}

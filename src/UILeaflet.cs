/*
 * Shows the leaflet count out of 10; the max button sets the count to 10 and closes.
 */
using MilkTea;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UILeaflet : View
    {
        public TextMeshProUGUI curCountText;
        public Button maxBtn;
        public Button closeBtn;

        private void Awake()
        {
            maxBtn.onClick.AddListener(OnMaxBtnClick);
            closeBtn.onClick.AddListener(Close);
        }

        private void OnMaxBtnClick()
        {
            // Writes the shared statistic directly; OnShow reads it the next time the view opens.
            GameManager.Instance.Statistics.leafLetCount = 10;
            Close();
        }

        protected override void OnShow()
        {
            curCountText.text = GameManager.Instance.Statistics.leafLetCount.ToString() + "/10";
        }
    }
}

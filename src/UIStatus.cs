/*
 * Status bar that copies gold, popularity and leaflet count (shown out of 10) from
 * GameManager.Statistics into its texts every frame, so no change notification is needed. Its two
 * icon buttons, wired once in Awake, open the leaflet view and the popularity quest view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIStatus : View
    {
        public TextMeshProUGUI textGold;
        public TextMeshProUGUI popularText;
        public TextMeshProUGUI leafLetText;
        public Button leafLetIconBtn;
        public Button popularIconBtn;
        private void Update()
        {
            textGold.text = MonoSingleton<GameManager>.Instance.Statistics.golds.ToString();
            popularText.text = MonoSingleton<GameManager>.Instance.Statistics.popularity.ToString();
            leafLetText.text = MonoSingleton<GameManager>.Instance.Statistics.leafLetCount.ToString() + "/10";
        }

        private void Awake()
        {
            InitListeners();
        }
        private void InitListeners()
        {
            leafLetIconBtn.onClick.AddListener(OnLeafletBtnClick);
            popularIconBtn.onClick.AddListener(OnPopularBtnClick);
        }

        private void OnLeafletBtnClick()
        {
            MonoSingleton<UIManager>.Instance.ShowView<UILeaflet>();
        }
        private void OnPopularBtnClick()
        {
            MonoSingleton<UIManager>.Instance.ShowView<UIPopularQuest>();
        }
    }
}

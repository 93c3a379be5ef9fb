/*
 * Message view: SetText fills the label, and the confirm button closes the view back into
 * UIManager's cache.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    public class UICommonConfirm : View
    {
        public Button confirmBtn;
        public TextMeshProUGUI text;

        private void Awake()
        {
            confirmBtn.onClick.AddListener(Close);
        }

        public void SetText(string content)
        {
            text.text = content;
        }
        
    }

}

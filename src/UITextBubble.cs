/*
 * View that shows text in its child TextMeshProUGUI. The text component is found in OnInit, so
 * SetContent only works after OnInit has run.
 */
using UnityEngine;
using TMPro;
namespace MilkTea
{
    public class UITextBubble : View
    {
        TextMeshProUGUI _text;
        protected override void OnInit()
        {
            _text = GetComponentInChildren<TextMeshProUGUI>();
        }
        public void SetContent(string content)
        {
            _text.text = content;
        }
    }
}

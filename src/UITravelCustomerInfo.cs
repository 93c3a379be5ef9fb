/*
 * Info panel that shows a customer's needed quality, name, taste, tip and head icon, all filled in
 * by Set. The panel hides itself when a single touch ends over UI and the selected object is
 * missing, or is neither this panel nor an object tagged "InfoPannelIgnore".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class UITravelCustomerInfo : MonoBehaviour
    {
        public TextMeshProUGUI needQualityText;
        public TextMeshProUGUI customerNameText;
        public TextMeshProUGUI temperatureText;
        public TextMeshProUGUI tipText;
        public Image headImage;
        public StarObj star;
        private void Update()
        {
            if (Input.touchCount == 1 && GameManager.IsPointerOverUIObject())
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Touches that end outside all UI fail the check above, so only a release over
                    // UI can close the panel.
                    if (EventSystem.current.currentSelectedGameObject == null ||
                        (EventSystem.current.currentSelectedGameObject != gameObject &&
                         EventSystem.current.currentSelectedGameObject.tag != "InfoPannelIgnore"))
                    {
                        Close();
                    }
                }
            }
        }
        void Close()
        {
            gameObject.SetActive(false);
        }

        public void Set(CustomerData c)
        {
            star.SetStar(c.needQuality);
            customerNameText.text = c.name;
            temperatureText.text = Const.GetCustomerTasteStr(c);
            tipText.text = c.tip;
            headImage.sprite = Assets.GetSprite(c.image + "_Icon");
        }
    }
}

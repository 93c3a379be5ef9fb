/*
 * Two-state image button: Start shows sp1 and hooks up the click. Each click swaps between sp1 and
 * sp2, and Change(true) sets sp1 while Change(false) sets sp2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class ChangeSpriteBtn : MonoBehaviour
    {
        Image image;
        public Sprite sp1;
        public Sprite sp2;
        Button button;
        // Start is called before the first frame update
        void Start()
        {
            button = GetComponent<Button>();
            image = GetComponent<Image>();
            button.onClick.AddListener(OnClick);
            image.sprite = sp1;
        }

        void OnClick()
        {
            // Any sprite other than sp1 goes back to sp1.
            if (image.sprite == sp1)
            {
                image.sprite = sp2;
                return;
            }
            image.sprite = sp1;
        }
        public void Change(bool isTrue)
        {
            if (isTrue)
            {
                image.sprite = sp1;
                return;
            }
            image.sprite = sp2;
        }

    }
}

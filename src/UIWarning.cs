/*
 * Short warning popup: each show resets it to the position captured in OnInit. Update then moves
 * it up one unit per frame and closes it after 1.5 seconds. Set only changes the text.
 */
using TMPro;
using UnityEngine;

namespace MilkTea
{
    public class UIWarning : View
    {
        public TextMeshProUGUI text;

        private float _timer = 0;

        private bool isShow;

        private Vector3 startPos;

        protected override void OnInit()
        {
            startPos = transform.position;
        }

        void Update()
        {
            if (isShow)
            {       
                _timer += Time.deltaTime;
                transform.position += new Vector3(0, 1, 0);
                if (_timer >= 1.5f)
                {
                    isShow = false;
                    Close();
                }
            }
        }

        public void Set(string content)
        {
            text.text = content;
        }

        protected override void OnShow()
        {
            _timer = 0;
            isShow = true;
            transform.position = startPos;
        }
    }
}

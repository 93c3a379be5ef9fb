/*
 * Button that tells a tap from a hold. A release within 0.5 seconds counts as a tap and opens the
 * staff chooser. A longer hold fills the slider, but only while both a staff and a doll are
 * chosen, and each time the slider fills it adds time through dollSystem and starts again from
 * zero. Every release resets both the slider and the hold timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MilkTea
{
    public class UIDoll_Btn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        UIDoll ui;
        public Slider slider;
        public Transform round;
        public Sprite noStaff;
        public Sprite hasStaff;
        public Image btnImage;
        public Image headImage;

        bool isDown;
        float _timer = 0;

        public void Set(UIDoll ui)
        {
            this.ui = ui;
        }

        public void SetData(Staff staff)
        {
            if (staff == null)
            {
                headImage.gameObject.SetActive(false);
                btnImage.sprite = noStaff;
                return;
            }
            headImage.gameObject.SetActive(true);
            btnImage.sprite = hasStaff;
        }

        private void Update()
        {
            if (isDown)
            {
                // The first half second of a hold only accumulates time, so a tap never starts
                // filling the slider.
                if (_timer < 0.5f)
                {
                    _timer += Time.deltaTime;
                    return;
                }

                if (GameManager.Instance.dollSystem.curStaff != null && GameManager.Instance.dollSystem.curDoll != null)
                {
                    // Lerp with Time.deltaTime closes only a fraction of the gap each frame, so
                    // the fill would approach the max ever more slowly. Within 2 of the max it
                    // snaps to full instead; for example, with a max of 10, a value of 8.5 jumps
                    // to 10.
                    if (slider.maxValue - slider.value <= 2)
                    {
                        slider.value = slider.maxValue;
                    }
                    else
                    {
                        slider.value = Mathf.Lerp(slider.value, slider.maxValue, Time.deltaTime);
                    }
                    SoundManager.Instance.StartPlay("inflation");
                    // A full slider adds time once and then restarts from zero, so a long hold
                    // keeps adding time in repeated cycles.
                    if (slider.value >= slider.maxValue)
                    {
                        slider.value = 0;
                        GameManager.Instance.dollSystem.AddTime();
                        ui.AddSliderValue();
                    }
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isDown = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isDown = false;
            // _timer stops growing once it reaches 0.5, so this comparison is what separates a tap
            // from a hold.
            if (_timer < 0.5f)
            {
                SoundManager.Instance.PlaySound("click", SoundManager.SoundType.UI);
                ui.OnChooseStaffClick();
            }
            else
            {
                SoundManager.Instance.EndPlay();
            }
            slider.value = 0;
            _timer = 0;
        }
    }
}

/*
 * Plays the configured sound key as a UI sound when the Toggle on the same object changes.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MilkTea
{
    public class SoundToggle : MonoBehaviour
    {
        public string soundKey;
        Toggle button;
        private void Awake()
        {
            button = GetComponent<Toggle>();
            button.onValueChanged.AddListener(OnClick);
        }

        void OnClick(bool isOn)
        {
            // Only switching on makes a sound; switching off is silent.
            if (isOn)
            {
                SoundManager.Instance.PlaySound(soundKey, SoundManager.SoundType.UI); 
            }
        }
    }
}

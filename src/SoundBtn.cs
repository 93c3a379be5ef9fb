/*
 * Plays the configured sound key on the UI sound channel each time the Button on the same object
 * is clicked; the listener is added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MilkTea
{
    public class SoundBtn : MonoBehaviour
    {
        public string soundKey;
        Button button;
        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            SoundManager.Instance.PlaySound(soundKey, SoundManager.SoundType.UI);
        }
    }
}

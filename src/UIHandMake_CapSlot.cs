/*
 * Shows a cap's image and either its name or a fixed locked label, rechecking the unlock list
 * every frame so the label follows unlocks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UIHandMake_CapSlot : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Image image;
    
        public CapData data;
    
        public void Set(CapData data)
        {
            this.data = data;
            this.image.sprite = Assets.GetSprite(data.image);
            this.text.text = MonoSingleton<MilkTeaManager>.Instance.makeSystem.IsCapUnlocked(data.id) ? data.name : "未解锁";
        }

        public void Update()
        {
            // Needs Set to have run first, since it reads data.id.
            this.text.text = MonoSingleton<MilkTeaManager>.Instance.makeSystem.IsCapUnlocked(data.id) ? data.name : "未解锁";
        }
    }
}

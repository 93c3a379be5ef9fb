/*
 * One toggle in the machine upgrade list: it shows a machine's level, name and icon, and when
 * switched on asks the upgrade view to show that machine.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class MachineUpgradeSlot : MonoBehaviour
    {
        public UIMachineUpgrade machineUI;
        public Text nameText;
        public Text levelText;
        public Image image;

        private void Awake()
        {
            GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(bool isOn)
        {
            if (isOn)
            {
                // The sibling index is used as the machine index, so slot order in the hierarchy
                // must match MilkTeaManager.Machines.
                machineUI.UpdateText(transform.GetSiblingIndex());
            }
        }

        public void SetData(MachineData machineData)
        {
            levelText.text = machineData.level.ToString();
            nameText.text = machineData.name.ToString();
            if (Assets.GetSprite(machineData.icon)!= null)
            {
                image.sprite = Assets.GetSprite(machineData.icon); 
            }
            else
            {
                image.sprite = Assets.GetSprite(machineData.icon);
            }
            image.SetNativeSize();
        }
        
    }
}

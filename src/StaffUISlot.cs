/*
 * Fills one list entry with a staff's name, id and head icon, and keeps the Staff reference for
 * code that later reads the slot. The icon sprite is named after the image value plus "_Icon".
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class StaffUISlot : MonoBehaviour
    {
        public Text text;
        public int id;
        public Staff staff;
        public Image staffHead;
        public void Set(Staff staff, StaffData staffData)
        {
            this.staff = staff;
            text.text = staffData.name;
            id = staffData.id;
            staffHead.sprite = Assets.GetSprite(staffData.image.ToString() + "_Icon");
        }
    }
}

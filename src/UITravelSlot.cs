/*
 * Shows one customer's head icon in a traveler slot and keeps that customer's id for code that
 * reads the slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UITravelSlot : MonoBehaviour
    {
        public int customerID;

        public Image headImage;
        public void Set(CustomerData customerData)
        {
            customerID = customerData.id;
            headImage.sprite = Assets.GetSprite( customerData.image + "_Icon");
        }
    }
}

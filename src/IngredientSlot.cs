/*
 * Fills one inventory row with a count and the icon of the ingredient with the given id.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class IngredientSlot : MonoBehaviour
    {
        public TextMeshProUGUI countText;
        public Image image;

        public void SetData(int id, int count)
        {
            countText.text = count.ToString();
            image.sprite = Assets.GetSprite(Assets.LoadData<IngredientData>(id).icon);
        }
    }
}

/*
 * Shows one upgrade cost line: a count and an icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MilkTea
{
    public class UpgradeIngredientSlot : MonoBehaviour
    {
        #region Field
        
        [SerializeField] private TextMeshProUGUI countText;
        [SerializeField] private Image image;
        
        #endregion

        #region Public
        
        public void Set(string name, int count, int id)
        {
            countText.text = count.ToString();
            // Id 0 shows a sprite looked up by a fixed name; any other id shows that ingredient's
            // icon from its data.
            if (id != 0)
                image.sprite = Assets.GetSprite(Assets.LoadData<IngredientData>(id).icon);
            else
            {
                image.sprite = Assets.GetSprite("金币");
            }
        }
        
        #endregion
    }
}

/*
 * Fills a container with one slot per (ingredient id, count) pair by cloning a template slot. Each
 * slot gets the ingredient's icon and an "x" count. The template is then moved to the end and
 * hidden. Clear relies on that order and removes every child except the last.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace MilkTea
{
    public class IngredientList : MonoBehaviour
    {
        public GameObject slotPrefab;
        public Transform listTrans;
        public void Init((int, int)[] list)
        {
            // A null or empty list returns early, leaving the template where it was and still
            // active.
            if (list==null||list.Length < 1)
            {
                return;
            }
            foreach (var item in list)
            {
                var obj = Instantiate(slotPrefab, listTrans);
                obj.gameObject.SetActive(true);
                var icon = obj.transform.Find("Image").GetComponent<Image>();
                icon.sprite = Assets.GetSprite(Assets.LoadData<IngredientData>(item.Item1).icon);

                var text = obj.transform.Find("Text").GetComponent<TextMeshProUGUI>();
                text.text = "x" + item.Item2;
            }
            // Keeping the template as the last sibling is what stops Clear's loop, which ends
            // before the last child, from destroying it.
            slotPrefab.transform.SetAsLastSibling();
            slotPrefab.gameObject.SetActive(false);
        }

        public void Clear()
        {
            for (int i = 0; i < listTrans.childCount -1; i++)
            {
                // Unity's Destroy takes effect at the end of the frame, so the child indices stay
                // valid during the loop; deactivating hides each slot at once.
                listTrans.GetChild(i).gameObject.SetActive(false);
                Destroy(listTrans.GetChild(i).gameObject);
            }
        }
    }
}

/*
 * Lists the inventory: on show it clones a hidden template slot for each ingredient, and on hide
 * it destroys the clones.
 */
using MilkTea;
using UnityEngine;
using UnityEngine.UI;

public class UIIngredientInventory : View
{
    public IngredientSlot slot;
    public Transform slotTrans;
    public Button returnBtn;

    private void Awake()
    {
        returnBtn.onClick.AddListener(OnReturnBtnClick);
    }

    public void InitMaterials()
    {
        var inventory = MonoSingleton<MilkTeaManager>.Instance.Inventory.inventory;
        foreach (var kvp in inventory)
        {
            var s = Instantiate(slot, slotTrans);
            s.gameObject.SetActive(true);
            s.SetData(kvp.Key, kvp.Value);
        }

        // Keeps the template as the last child, which Clear relies on to skip it.
        slot.transform.SetAsLastSibling();
        slot.gameObject.SetActive(false);
    }
    
    private void Clear()
    {
        // Destroy waits until the end of the frame, so childCount and the indexes stay fixed
        // through the loop; SetActive hides each clone at once.
        for (int i = 0; i < slotTrans.childCount - 1; i++)
        {
            slotTrans.GetChild(i).gameObject.SetActive(false);
            Destroy(slotTrans.GetChild(i).gameObject);
        }
    }

    protected override void OnShow()
    {
        InitMaterials();
    }

    protected override void OnHide()
    {
        Clear();
    }
    
    
    private void OnReturnBtnClick()
    {
        MonoSingleton<UIManager>.Instance.FindView<UIMain>().SetOffTg(1);
    }
}

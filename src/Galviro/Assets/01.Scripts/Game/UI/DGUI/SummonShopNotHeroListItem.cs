/*
 * Shows an item's name from the Datatable. Only when m_IsMainItem is set in the inspector does it
 * also fill the reward slot with that item and a count of 1.
 */
using UnityEngine;

public class SummonShopNotHeroListItem : MonoBehaviour
{
    [SerializeField]
    private RewardItemSlotItem m_RewardItemSlotItem = null;

    [SerializeField]
    private STText m_NameText = null;

    [SerializeField]
    private bool m_IsMainItem = false;

    public void SetData(int idItem)
    {
        if(m_IsMainItem)
        {
            m_RewardItemSlotItem.SetItem(idItem, 1);
        }
        m_NameText.text = Datatable.Inst.GetItemName(idItem);
    }
}

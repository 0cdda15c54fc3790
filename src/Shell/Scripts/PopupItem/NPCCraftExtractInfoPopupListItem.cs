/*
 * Scroll-list row that shows one item icon for the given item id.
 */
using UnityEngine;

public class NPCCraftExtractInfoPopupListItem : STScrollRectItem
{
    [SerializeField] private RewardItemSlotItem m_Item;

    public void SetData(int idItem)
    {
        m_Item.SetItem(idItem, 0);
    }
}

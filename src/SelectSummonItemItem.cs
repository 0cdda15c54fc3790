/*
 * Shows one selectable summon item, made of its reward slot icon, its name and a selection
 * highlight, and keeps the bound row public for callers.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SelectSummonItemItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SelectObject;

    [SerializeField]
    private RewardItemSlotItem m_RewardItemSlot;

    [SerializeField]
    private STText m_NameText;

    /// <summary>
    /// Set by SetData at runtime only; it is not saved with the object.
    /// </summary>
    [System.NonSerialized]
    public Datatable.ItemSelect itemSelect;

    public void SetData(Datatable.ItemSelect itemSelect)
    {
        this.itemSelect = itemSelect;
        this.m_RewardItemSlot.SetItem(itemSelect.ItemID, 0);
        this.m_NameText.text = Datatable.Inst.GetItemName(itemSelect.ItemID);
    }

    public void SetSelect(bool isSelect)
    {
        this.m_SelectObject.SetActive(isSelect);
    }
}

/*
 * A scroll-list cell that hosts either a hero choice or an item choice. SetSelectHero or
 * SetSelectItem records the kind and id, then calls MakeItem to create the matching child once and
 * show only it, then binds the data to that child. SetSelect is routed to the current child. The
 * click callback receives the cell itself, so the owner can read idSelectItem.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SelectSummonListItem : STScrollRectItem
{
    [SerializeField]
    private GameObject m_HeroSelectItemPrefab;

    [SerializeField]
    private GameObject m_ItemSelectItemPrefab;

    [SerializeField]
    private Transform m_ItemParentTransform;

    /// <summary>
    /// Decides which child SetSelect and MakeItem act on; set by the two binding methods before
    /// MakeItem runs.
    /// </summary>
    private SelectSummonType m_Type;

    private SelectSummonHeroItem m_HeroSelectItem;

    private SelectSummonItemItem m_ItemSelectItem;

    private Action<SelectSummonListItem> m_OnClickItem;

    /// <summary>
    /// Holds the selection row's ID for heroes but the ItemID for items, so the meaning depends on
    /// the cell's kind.
    /// </summary>
    [NonSerialized]
    public int idSelectItem;

    public SelectSummonListItem SetSelectHero(Datatable.HeroSelect heroSelect)
    {
        this.m_Type = SelectSummonType.Hero;
        this.idSelectItem = heroSelect.ID;
        this.MakeItem();
        this.m_HeroSelectItem.SetData(heroSelect);
        return this;
    }

    public SelectSummonListItem SetSelectItem(Datatable.ItemSelect itemSelect)
    {
        this.m_Type = SelectSummonType.Item;
        this.idSelectItem = itemSelect.ItemID;
        this.MakeItem();
        this.m_ItemSelectItem.SetData(itemSelect);
        return this;
    }

    public SelectSummonListItem SetOnClickItem(Action<SelectSummonListItem> onClickItem)
    {
        this.m_OnClickItem = onClickItem;
        return this;
    }

    /// <summary>
    /// Call only after SetSelectHero or SetSelectItem, since the child for the current kind is
    /// created there.
    /// </summary>
    public SelectSummonListItem SetSelect(bool isSelect)
    {
        switch (this.m_Type)
        {
            case SelectSummonType.Hero:
                this.m_HeroSelectItem.SetSelect(isSelect);
                break;
            case SelectSummonType.Item:
                this.m_ItemSelectItem.SetSelect(isSelect);
                break;
        }
        return this;
    }

    public void OnClickItem()
    {
        if (this.m_OnClickItem != null)
        {
            this.m_OnClickItem(this);
        }
    }

    /// <summary>
    /// Each kind's child is instantiated at most once under the parent transform and kept, so a
    /// cell that switches kind ends up holding both.
    /// </summary>
    private void MakeItem()
    {
        switch (this.m_Type)
        {
            case SelectSummonType.Hero:
                if (this.m_HeroSelectItem == null)
                {
                    this.m_HeroSelectItem = Giant.Util.Instantiate(this.m_HeroSelectItemPrefab, Vector3.zero, Quaternion.identity, Vector3.one, this.m_ItemParentTransform).GetComponent<SelectSummonHeroItem>();
                }
                break;
            case SelectSummonType.Item:
                if (this.m_ItemSelectItem == null)
                {
                    this.m_ItemSelectItem = Giant.Util.Instantiate(this.m_ItemSelectItemPrefab, Vector3.zero, Quaternion.identity, Vector3.one, this.m_ItemParentTransform).GetComponent<SelectSummonItemItem>();
                }
                break;
        }
        // Hides the other kind's child, which may remain from an earlier binding of this recycled
        // cell.
        if (this.m_HeroSelectItem != null)
        {
            this.m_HeroSelectItem.gameObject.SetActive(this.m_Type == SelectSummonType.Hero);
        }
        if (this.m_ItemSelectItem != null)
        {
            this.m_ItemSelectItem.gameObject.SetActive(this.m_Type == SelectSummonType.Item);
        }
    }
}

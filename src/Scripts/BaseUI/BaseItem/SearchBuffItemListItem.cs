/*
 * One selectable scroll-list row for a search buff item: SetData stores the id and count in public
 * fields and draws the icon. The chained setters configure the button marker, the selection
 * highlight and a click callback that receives this row.
 */
using System;
using UnityEngine;

public class SearchBuffItemListItem : STScrollRectItem
{
    [SerializeField]
    private RewardItemSlotItem m_Item;
    [SerializeField]
    private GameObject m_SelectObject;
    [SerializeField]
    private STButton m_Button;
    
    private Action<SearchBuffItemListItem> m_OnClickThis;

    [HideInInspector]
    public int idItemBase;

    [HideInInspector]
    public int count;

    public SearchBuffItemListItem SetData(int idItemBase_, int count_)
    {
        idItemBase = idItemBase_;
        count = count_;
        m_Item.SetItem(idItemBase, count);

        return this;
    }

    public SearchBuffItemListItem SetMarker(int marker, params int[] addMarkers)
    {
        m_Button.SetMarker(marker, addMarkers);
        return this;
    }

    public SearchBuffItemListItem SetOnClickThis(Action<SearchBuffItemListItem> onClickThis)
    {
        m_OnClickThis = onClickThis;
        return this;
    }

    public SearchBuffItemListItem SetSelectObjectActive(bool isSelect)
    {
        m_SelectObject.SetActive(isSelect);
        return this;
    }

    /// <summary>
    /// Does nothing if no callback was set, so a row can be clicked before SetOnClickThis.
    /// </summary>
    public void OnClickThis()
    {
        if(m_OnClickThis != null)
        {
            m_OnClickThis(this);
        }
    }
}

/*
 * Lists the owned items of one search-buff type so the player can pick one and use it. ShowPopup
 * takes the type, keeps only account items that are known to the item table, owned at least once
 * and of the matching item type, sorts them by id and feeds them to the scroll view. Clicking an
 * entry makes it the selection and fills the info panel. Confirm sends a use request for it, and
 * on success the popup closes and fires the search-buff tutorial trigger.
 */
using Giant;
using STExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchBuffItemListPopup : PopupUI
{
    [SerializeField] private GameObject m_EmptyItemObject;
    [SerializeField] private SearchBuffInfoItem m_InfoItem;
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup;

    [SerializeField] private SearchBuffItemListItem m_ListItem;

    [SerializeField] private STImage m_EmptyIconImage;
    [SerializeField] private STText m_TitleText;

    [SerializeField] private SpriteSet m_SpriteSet;

    private SearchBuffItemListItem m_SelectItem;

    private Action m_OnUseBuffItem;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values != null)
        {
            // Only values[0] is read, as the buff type.
            ShowPopup((SEARCH_BUFF_TYPE)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    public void OnClickConfirm()
    {
        // Without a selection only a message is shown and no request is sent.
        if (m_SelectItem == null)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.SEARCH_BUFF_SELECT_ITEM_DESC);
            return;
        }

        GiantHandler.Inst.doUseItem(m_SelectItem.idItemBase).SetSuccessAction(OnUseItem);
    }

    private void ShowPopup(SEARCH_BUFF_TYPE type)
    {
        // Every show starts with no selection: the placeholder is visible, the info panel hidden
        // and the grayscale group on.
        m_EmptyItemObject.SetActive(true);
        m_InfoItem.gameObject.SetActive(false);
        m_GrayScaleGroup.SetActive(true);
        m_SelectItem = null;
        // The title text and the empty icon are both offset by the type value, and the icon offset
        // starts at type 1.
        m_TitleText.text = Datatable.Inst.GetUIText((UITextEnum)(UITextEnum.SEARCH_BUFF_INVEN_DESC + (int)type));
        m_EmptyIconImage.sprite = m_SpriteSet.GetSprite(SpriteType.SEARCH_BUFF_EMPTY_S + ((int)type - 1));
        m_ScrollRect.Clear();

        int index = 0;
        Dictionary<int, int>.Enumerator enumer = AccountDataStore.instance.items.GetEnumerator();
        List<int> itemKeys = new List<int>();
        ITEM_TYPE itemType = type.GetItemType();

        if (itemType == ITEM_TYPE.ENDINDEX)
            return;

        while (enumer.MoveNext())
        {
            if (Datatable.Inst.dtItemBase.ContainsKey(enumer.Current.Key) == false)
                continue;

            // Counts below 1 are skipped, so used-up items are not listed.
            if (enumer.Current.Value < 1)
                continue;

            if (Datatable.Inst.GetItemType(enumer.Current.Key) != itemType)
                continue;

            itemKeys.Add(enumer.Current.Key);
        }

        itemKeys.Sort();

        m_ScrollRect.AddRange(itemKeys.Count, (keyIndex) =>
        {
            int itemId = itemKeys[keyIndex];
            // index rises each time the builder runs, so the second marker number follows build
            // order rather than keyIndex.
            return m_ScrollRect.GetReuseItem(m_ListItem)
                .SetData(itemId, AccountDataStore.instance.GetItemCount(itemId))
                .SetMarker(10000000 + itemId, (int)UIHelp.SearchBuff_01 + index++)
                .SetOnClickThis(OnClickBuffListItem)
                .SetSelectObjectActive(false);
        });

        m_ScrollRect.ScrollToFirst();

        CompleteShowAnimation();
    }

    private void OnClickBuffListItem(SearchBuffItemListItem item)
    {
        // Clicking the current selection does nothing; otherwise the old entry's highlight is
        // turned off first.
        if (m_SelectItem != null)
        {
            if (m_SelectItem.idItemBase == item.idItemBase)
                return;

            m_SelectItem.SetSelectObjectActive(false);
        }

        m_SelectItem = item;
        m_SelectItem.SetSelectObjectActive(true);

        m_GrayScaleGroup.SetActive(false);
        m_EmptyItemObject.SetActive(false);
        m_InfoItem.SetData(m_SelectItem.idItemBase, m_SelectItem.count);
    }

    private void OnUseItem()
    {
        Hide();

        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_SEARCH_BUFF_ACTIVATE);
    }
}

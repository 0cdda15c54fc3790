/*
 * Shows a row of search buff slots, one per requested type, pooled under a parent transform and
 * kept in a dictionary by type. While the component lives, account search buff updates are routed
 * to the matching slot; the handler is subscribed in Start and removed in OnDestroy. Detail views
 * are tracked in m_DetailShowItemType together with a shared hide button, and opening one slot's
 * detail closes the previously open one. Tapping an empty slot opens the item list popup only if
 * the account holds a usable item of that buff's item type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using STExtensions;

public class SearchBuffMainItem : MonoBehaviour
{
    [SerializeField]
    Transform m_ItemParentTransform;
    [SerializeField]
    SearchBuffTypeItem m_SearchBuffTypeItemPrefab;
    [SerializeField]
    SearchBuffItemListPopup m_SearchBuffItemListPopupPrefab;
    [SerializeField]
    STButton m_DetailHideButton;

    Dictionary<SEARCH_BUFF_TYPE, SearchBuffTypeItem> m_SearchBuffTypeItemDic = new Dictionary<SEARCH_BUFF_TYPE, SearchBuffTypeItem>();

    /// <summary>
    /// Type whose detail view is open; ENDINDEX means none is open.
    /// </summary>
    SEARCH_BUFF_TYPE m_DetailShowItemType = SEARCH_BUFF_TYPE.ENDINDEX;

    void Start()
    {
        // The slot prefab is registered with the pool only once, so the Pop calls in
        // ShowSearchBuff can produce instances of it.
        if (GameObjectPool.ContainsKey(m_SearchBuffTypeItemPrefab) == false)
        {
            GameObjectPool.RegisterPrefab(m_SearchBuffTypeItemPrefab.name, m_SearchBuffTypeItemPrefab);
        }

        m_DetailHideButton.gameObject.SetActive(false);

        AccountDataStore.instance.searchBuff.updateDelegate += UpdateSearchBuff;
    }

    void OnDestroy()
    {
        AccountDataStore.instance.searchBuff.updateDelegate -= UpdateSearchBuff;
    }

    public SearchBuffMainItem ShowSearchBuff(SEARCH_BUFF_TYPE[] types, bool isEditBuff = false)
    {
        gameObject.SetActive(true);

        // ItemParentTransform의 Child를 모두 Pool에 밀어넣기.
        for (int i = m_ItemParentTransform.childCount - 1; 0 <= i; --i)
        {
            GameObjectPool.Push(m_ItemParentTransform.GetChild(i).gameObject);
        }

        // Buff 아이템 추가.
        m_SearchBuffTypeItemDic.Clear();
        for (int i = 0; i < types.Length; ++i)
        {
            // Dictionary.Add throws on a repeated key, so each type may appear only once in types.
            m_SearchBuffTypeItemDic.Add(types[i], GameObjectPool.Pop(m_SearchBuffTypeItemPrefab.gameObject, false, Vector3.zero, Quaternion.identity, true, m_ItemParentTransform).GetComponent<SearchBuffTypeItem>().SetType(types[i], isEditBuff)
                .SetOnClickEmpty(OnClickBuffButton)
                .SetOnClickDetail(OnClickDetailButton)
            );
        }

        return this;
    }

    public void OnClickDetailHideButton()
    {
        if (m_SearchBuffTypeItemDic.ContainsKey(m_DetailShowItemType))
            m_SearchBuffTypeItemDic[m_DetailShowItemType].OnClickHideDetail();

        m_DetailShowItemType = default(SEARCH_BUFF_TYPE);
        m_DetailHideButton.gameObject.SetActive(false);
    }

    void UpdateSearchBuff(int searchBuffType, GiantSearchBuff searchBuff)
    {
        // Updates for buff types that have no slot shown are ignored.
        if (m_SearchBuffTypeItemDic.ContainsKey((SEARCH_BUFF_TYPE)searchBuffType))
            m_SearchBuffTypeItemDic[(SEARCH_BUFF_TYPE)searchBuffType].UpdateSearchBuff(searchBuff);
    }

    void OnClickDetailButton(bool isActive, SEARCH_BUFF_TYPE type)
    {
        if (isActive)
        {
            // Before a different slot's detail is marked as open, the one already open is closed,
            // so at most one detail is shown.
            if (m_DetailShowItemType != type && m_DetailShowItemType != SEARCH_BUFF_TYPE.ENDINDEX && m_SearchBuffTypeItemDic.ContainsKey(m_DetailShowItemType))
                m_SearchBuffTypeItemDic[m_DetailShowItemType].OnClickHideDetail();
            m_DetailShowItemType = type;
            m_DetailHideButton.gameObject.SetActive(isActive);
        }
        else
        {
            m_DetailShowItemType = SEARCH_BUFF_TYPE.ENDINDEX;
            m_DetailHideButton.gameObject.SetActive(isActive);
        }
    }

    void OnClickBuffButton(SEARCH_BUFF_TYPE type)
    {
        var enumerator = AccountDataStore.instance.items.GetEnumerator();
        ITEM_TYPE itemType = type.GetItemType();

        // Scans the account's items for an entry with a count of 1 or more whose table type
        // matches the buff's item type, skipping IDs missing from the item table. A buff with no
        // item type (ENDINDEX), or with no match, falls through to the not-have-item message.
        if (itemType != ITEM_TYPE.ENDINDEX)
        {
            while (enumerator.MoveNext())
            {
                if (Datatable.Inst.dtItemBase.ContainsKey(enumerator.Current.Key) == false)
                    continue;

                if (enumerator.Current.Value >= 1 && Datatable.Inst.GetItemType(enumerator.Current.Key) == itemType)
                {
                    GlobalPopupManager.Inst.ShowPopup(m_SearchBuffItemListPopupPrefab, type);
                    return;
                }
            }    
        }

        GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_USE_ITEM);
    }
}

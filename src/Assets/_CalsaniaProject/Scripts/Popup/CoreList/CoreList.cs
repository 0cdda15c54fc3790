/*
 * Shows the player's core inventory as a scrolling list of CoreListItem rows and handles
 * filtering, sorting, selection marking and navigation between rows. Awake restores the saved
 * filter flag, sort type and direction. Init(type, target) then rebuilds in a fixed order: filter
 * the inventory into m_CoreLists, build the comparer chain, sort, and hand the list to the scroll
 * rect, which asks MakeCoreItem to bind each visible row. The filter popup, the order toggle and
 * the sort-type popup each change state and call that Init again. Row clicks go to the public
 * callbacks and record m_ClickIndex, which GetMoveCore steps through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CoreList : MonoBehaviour
{
    public static CoreListSortType CORE_LIST_DEFAULT_SORT_TYPE;

    /// <summary>
    /// Comparer signature for the sort chain: a negative result places data1 before data2, a
    /// positive one places it after, and zero leaves the decision to the next delegate.
    /// </summary>
    private delegate int CompareDataDelegate(GiantCoreData data1, GiantCoreData data2);

    [HideInInspector]
    public System.Action<CoreList, CoreListItem> onClickItem;
    [HideInInspector]
    public System.Action<CoreList, CoreListItem> onLongClickItem;

    [SerializeField] private STDynamicScrollRect m_ScrollRect;
    [SerializeField] private GameObject m_EmptyObject;
    [SerializeField] private GameObject m_ListEditObject;
    [SerializeField] private CoreListItem m_CoreListItemPrefab;
    [SerializeField] private CoreFilterPopup m_CoreFilterPopupPrefab;
    [SerializeField] private CoreSortTypePopup m_CoreSortTypePopupPrefab;
    [SerializeField] private CoreSortTypeSelectItem m_CoreSortTypeSelectItem;
    [SerializeField] private RectTransform m_CoreSortTypePositionRectTransform;
    [SerializeField] private GameObject m_UseFilterIconObject;
    [SerializeField] private GameObject m_DESCOrderObject;
    [SerializeField] private GameObject m_ASCOrderObject;

    /// <summary>
    /// Ordered comparer chain that RunCompare walks. SetCompareDelegate refills it on each rebuild
    /// with a primary key followed by SortNormalList.
    /// </summary>
    private List<CompareDataDelegate> m_CompareDataDelegates = new List<CompareDataDelegate>();
    private List<GiantCoreData> m_CoreLists = new List<GiantCoreData>();
    public List<GiantCoreData> coreLists { get { return m_CoreLists; } }
    [HideInInspector]
    public List<CoreListItem> selectMaterialItems = new List<CoreListItem>();

    private int m_IDSelectBase;
    private List<int> m_IDSelectMaterials;
    private CoreListSortType m_CoreListSortType;
    private CoreListType m_CoreListType;
    private int m_IDTarget;
    private CoreFilterFlag m_FilterFlag;
    /// <summary>
    /// When 0, MakeCoreItem builds each row's button markers from fixed bases. Otherwise each row's
    /// marker is this value plus the row index.
    /// </summary>
    private int m_IndexMarker;
    /// <summary>
    /// Position in m_CoreLists that GetMoveCore steps from. Row clicks and long clicks update it.
    /// </summary>
    private int m_ClickIndex = 0;
    private bool m_IsSortDESC = false;

    /// <summary>
    /// Restores the persisted filter, sort type and sort direction before any Init call, so the
    /// first build already uses them.
    /// </summary>
    private void Awake()
    {
        m_FilterFlag = DeviceSaveManager.Inst.LoadCorePopupFilterFlag();
        m_CoreListSortType = (CoreListSortType)DeviceSaveManager.Inst.LoadCorePopupSortType();
        m_IsSortDESC = DeviceSaveManager.Inst.LoadCoreListPopupSortIsDESC();
        m_CoreSortTypeSelectItem.SetData(m_CoreListSortType).SetOnClick(OnClickSortTypeItem);
        UpdateUseFilteredIcon();
    }

    public void ClearPosition()
    {
        m_ScrollRect.Clear();
    }
    /// <summary>
    /// Shows a list supplied by the caller instead of the filtered inventory. It is sorted with
    /// SortNormalList only, which still reads m_CoreListSortType, so the evo key is skipped when
    /// the current type is Evo.
    /// </summary>
    public CoreList Init(List<GiantCoreData> coreDatas, CoreListType coreListType, int idTarget, int indexMarker = 0)
    {
        m_IDTarget = idTarget;
        m_CoreListType = coreListType;
        m_IndexMarker = indexMarker;

        coreDatas.Sort(SortNormalList);
        // Rows are built from the caller's list, because the scroll-rect callback captures
        // coreDatas. m_CoreLists receives a copy of the same order afterwards, for lookups and
        // GetMoveCore.
        if(coreDatas != null)
            MakeCoreItems(coreDatas);
        
        m_CoreLists.Clear();
        m_CoreLists.AddRange(coreDatas);
        return this;
    }

    /// <summary>
    /// Full rebuild from inventory. The order matters: the filter must refill m_CoreLists before it
    /// is sorted, and the comparer chain must match the current sort type before Sort runs.
    /// </summary>
    public CoreList Init(CoreListType type, int idTargetHero= 0)
    {
        m_IDTarget = idTargetHero;
        m_CoreListType = type;
        SetFilteredList();
        SetCompareDelegate(m_CoreListSortType);
        m_CoreLists.Sort(RunCompare);
        MakeCoreItems(m_CoreLists);
        UpdateOrderIcon(m_IsSortDESC);
        return this;
    }
    public CoreList SetListEditObjectActive(bool isActive)
    {
        m_ListEditObject.SetActive(isActive);
        return this;
    }

    /// <summary>
    /// IndexOf returns -1 when the inventory's data for idCore is not in m_CoreLists, and that
    /// value is passed to the scroll rect unchanged.
    /// </summary>
    public void MoveIDCore(int idCore)
    {
        var index = m_CoreLists.IndexOf(AccountDataStore.instance.GetCoreData(idCore));
        m_ScrollRect.SetContentOffset(index);
    }

    public CoreList RemoveCoreItemByIdCore(int idCore)
    {
        m_ScrollRect.Remove(GetCoreListItemById(idCore));
        return this;
    }

    public CoreList MoveIndex(int index)
    {
        // Skips scrolling when the scroll rect holds no rows.
        if (m_ScrollRect.count < 1)
            return this;

        m_ScrollRect.SetContentOffset(index);
        return this;
    }

    /// <summary>
    /// Resets the highlight on every item the caller collected in selectMaterialItems, then empties
    /// the list.
    /// </summary>
    public CoreList ClearSelectItem()
    {
        for (var i = 0; i < selectMaterialItems.Count; i++)
        {
            selectMaterialItems[i].SetSelectItem(CoreListItemSelectType.NotSelect);
        }

        selectMaterialItems.Clear();
        return this;
    }

    public void ClearSelect()
    {
        // ClearSelect sets base id 0 and null materials. The stored ids are read when rows are
        // bound and by GetCoreListItem, so rows already on screen keep their old marking until
        // they are bound again.
        SetIdSelect(0);
    }
    public void SetIdSelect(int idSelectBase)
    {
        SetIdSelect(idSelectBase, null);
    }
    public void SetIdSelect(int idSelectBase, int idSelectMaterial)
    {
        List<int> idSelectMaterials = new List<int>();
        idSelectMaterials.Add(idSelectMaterial);
        SetIdSelect(idSelectBase, idSelectMaterials);
    }
    public void SetIdSelect(int idSelectBase, List<int> idSelectMaterials)
    {
        m_IDSelectBase = idSelectBase;
        m_IDSelectMaterials = idSelectMaterials;
    }

    public void SetEnableScroll(bool isEnable)
    {
        m_ScrollRect.enabled = isEnable;
    }

    /// <summary>
    /// Scrolls to the first row and clicks it once the scroll rect reports the item. A null item
    /// means nothing is clicked.
    /// </summary>
    public void ClickFirstItem()
    {
        m_ScrollRect.SetContentOffset(0, (item) =>
        {
            if (item != null)
                OnClickItem(item as CoreListItem);
        });
    }

    public void ClickItem(int index)
    {
        m_ScrollRect.SetContentOffset(index, (item) =>
        {
            if (item != null)
                OnClickItem(item as CoreListItem);
        });
    }

    /// <summary>
    /// The returned item is whatever the callback assigned before SetContentOffset returned. If the
    /// callback has not run by then, the result is null.
    /// </summary>
    public CoreListItem ClickAndMoveByIdCore(int idCore, bool isClick = true)
    {
        var index = m_CoreLists.IndexOf(AccountDataStore.instance.GetCoreData(idCore));
        CoreListItem tempCoreListItem = null;
        m_ScrollRect.SetContentOffset(index, (item) =>
        {
            tempCoreListItem = item as CoreListItem;
            if (isClick) OnClickItem(tempCoreListItem);
        });
        return tempCoreListItem;
    }

    /// <summary>
    /// Searches only the rows in activeItemList, so a core whose row is not among them gives null.
    /// </summary>
    public CoreListItem GetCoreListItemById(int idCore)
    {
        foreach (var list in m_ScrollRect.activeItemList)
        {
            if (list != null)
            {
                if ((list as CoreListItem).coreData.idCore == idCore)
                    return list as CoreListItem;
            } 
        }

        return null;
    }

    /// <summary>
    /// Returns the scroll rect's index for the matching active row, or 0 when no active row
    /// matches.
    /// </summary>
    public int GetIndexById(int idCore)
    {
        foreach (var list in m_ScrollRect.activeItemList)
        {
            if (list != null)
            {
                if ((list as CoreListItem).coreData.idCore == idCore)
                {
                    var item = list as CoreListItem;
                    return m_ScrollRect.GetItemIndex(item);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Scans the whole inventory for cores that meet the given conditions and are neither the
    /// selected base nor a selected material, and keeps the highest id. For example, if matches 12
    /// and 40 exist and 40 is the base, 12 is returned. It then scrolls to that row without
    /// clicking it. A result of 0 means nothing qualified.
    /// </summary>
    public CoreListItem GetCoreListItem(int idChar, int evo, int rank, int enchant)
    {
        GiantCoreData coreDate = null;
        var items = AccountDataStore.instance.core.inventory.GetEnumerator();
        var maxIdCore = 0;
        while (items.MoveNext())
        {
            var key = items.Current.Key;
            coreDate = items.Current.Value;
            if (coreDate.FindConditionCore(idChar, evo, rank, enchant))
            {
                if (m_IDSelectBase == key)
                    continue;
                if (m_IDSelectMaterials != null)
                {
                    if (m_IDSelectMaterials.Contains(key))
                        continue;
                }

                if (maxIdCore < coreDate.idCore)
                {
                    maxIdCore = items.Current.Key;
                }
            }
        }

        if (maxIdCore == 0)
            return null;

        return ClickAndMoveByIdCore(maxIdCore, false);
    }

    /// <summary>
    /// Steps m_ClickIndex with wrap-around. With 5 entries, next from 4 gives 0 and previous from 0
    /// gives 4. m_CoreLists must hold at least one entry, or the final indexing throws.
    /// </summary>
    public GiantCoreData GetMoveCore(bool isNext)
    {
        if (isNext)
        {
            m_ClickIndex++;
            if (m_CoreLists.Count <= m_ClickIndex)
                m_ClickIndex = 0;
        }
        else
        {
            m_ClickIndex--;
            if (m_ClickIndex < 0)
                m_ClickIndex = m_CoreLists.Count - 1;
        }

        return m_CoreLists[m_ClickIndex];
    }
  
    /// <summary>
    /// The scroll rect calls the factory for each row index it needs. The empty placeholder shows
    /// only when the list has no entries, and the edit bar is switched on by every build.
    /// </summary>
    private void MakeCoreItems(List<GiantCoreData> coreDatas)
    {
        m_ScrollRect.InitList(coreDatas.Count, (index, tempItem) => 
        {
            return MakeCoreItem(index, tempItem as CoreListItem, coreDatas[index]);
        });
        m_EmptyObject.SetActive(coreDatas.Count < 1);
        m_ListEditObject.SetActive(true);
    }

    private CoreListItem MakeCoreItem(int index, CoreListItem tempItem, GiantCoreData data)
    {
        // A pooled row that is active and already bound to this core is returned as is, which
        // avoids rebinding during scrolling.
        if (tempItem == null)
            tempItem = m_ScrollRect.GetReuseItem(m_CoreListItemPrefab);
        else if (tempItem.IsActive() && tempItem.idItemInitData == data.idCore)
            return tempItem;

        tempItem.SetActive(true);
        tempItem.idItemInitData = data.idCore;
        tempItem.SetData(data, m_CoreListType, m_IDTarget);
        // Example: with m_IndexMarker 500, the row at index 3 gets marker 503.
        if (m_IndexMarker == 0)
        {
            tempItem.SetButtonMarker(1200000 + data.idDtCore, 2200001 + index);
        }
        else
        {
            tempItem.SetButtonMarker(m_IndexMarker + index);
        }
        tempItem.SetOnClickItem(OnClickItem);
        tempItem.SetOnLongClickItem(OnLongClickItem);
        tempItem.SetSelectItem(data.idCore, m_IDSelectBase, m_IDSelectMaterials);
        return tempItem;
    }

    /// <summary>
    /// Returns the first non-zero result in the chain. With an empty chain, which the default sort
    /// type leaves, every pair compares equal and no order is imposed.
    /// </summary>
    private int RunCompare(GiantCoreData data1, GiantCoreData data2)
    {
        for (var i = 0; i < m_CompareDataDelegates.Count; i++)
        {
            var compare = m_CompareDataDelegates[i].Invoke(data1, data2);
            if (compare != 0)
                return compare;
        }

        return 0;
    }

    /// <summary>
    /// A core that is the selected base gets the evolution-set or synthesis mark depending on the
    /// list type. A selected material gets the material mark, and every other core gets none.
    /// </summary>
    private CoreListItem SetSelectItemState(CoreListItem item)
    {
        if (item.coreData.idCore == m_IDSelectBase)
        {
            item.SetSelectItem((m_CoreListType == CoreListType.HeroEvolutionSet) ? CoreListItemSelectType.HeroEvolutionSetSelect : CoreListItemSelectType.SynthesisSelect);
        }
        else if (m_IDSelectMaterials != null && m_IDSelectMaterials.Contains(item.coreData.idCore))
        {
            item.SetSelectItem(CoreListItemSelectType.MaterialSelect);
        }
        else
        {
            item.SetSelectItem(CoreListItemSelectType.NotSelect);
        }
        return item;
    }

    /// <summary>
    /// Exactly one of the two direction icons is visible.
    /// </summary>
    private void UpdateOrderIcon(bool isDESC)
    {
        m_DESCOrderObject.SetActive(isDESC);
        m_ASCOrderObject.SetActive(!isDESC);
    }

    /// <summary>
    /// Evolution-material lists ignore the filter flag and keep only cores that GetIsEnableSelect
    /// allows for m_IDTarget. Other lists take the whole inventory when no filter option is
    /// checked; otherwise they keep the cores that pass isEnableFilterFlag.
    /// </summary>
    private void SetFilteredList()
    {
        m_CoreLists.Clear();
        var core = AccountDataStore.instance.core.inventory.Values.GetEnumerator();
        
        if (m_CoreListType == CoreListType.HeroEvolutionMaterial)
        {
            while (core.MoveNext())
            {
                if (core.Current.GetIsEnableSelect(CoreListType.HeroEvolutionMaterial, true, m_IDTarget))
                {
                    m_CoreLists.Add(core.Current);
                }
            }
        }
        else
        {
            if (!m_FilterFlag.isCheckedFlag)
            {
                m_CoreLists = AccountDataStore.instance.core.inventory.Values.ToList();
            }
            else
            {
                while (core.MoveNext())
                {
                    if (core.Current.isEnableFilterFlag(m_FilterFlag))
                    {
                        m_CoreLists.Add(core.Current);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each supported type puts its own key first and SortNormalList second as the tiebreaker. Any
    /// other type leaves the chain empty.
    /// </summary>
    private void SetCompareDelegate(CoreListSortType type)
    {
        m_CompareDataDelegates.Clear();
        switch (type)
        {
            case CoreListSortType.Evo:
                SetEvoSortDelegates();
                break;
            case CoreListSortType.IDHero:
                SetIDHeroSortDelegate();
                break;
            case CoreListSortType.IDCore:
                SetIDCoreSortDelegate();
                break;
            default:
                break;
        }
    }

    private void SetEvoSortDelegates()
    {
        m_CompareDataDelegates.Add(SortEvoList);
        m_CompareDataDelegates.Add(SortNormalList);
    }
    private void SetIDHeroSortDelegate()
    {
        m_CompareDataDelegates.Add(SortIDHero);
        m_CompareDataDelegates.Add(SortNormalList);
    }
    private void SetIDCoreSortDelegate()
    {
        m_CompareDataDelegates.Add(SortIDCore);
        m_CompareDataDelegates.Add(SortNormalList);
    }
    /// <summary>
    /// Puts cores that are selectable for the given list type and target before those that are not.
    /// Two cores in the same state return 0.
    /// </summary>
    private int SortEnableUseCore(CoreListType type, GiantCoreData data1, GiantCoreData data2, int idTarget)
    {
        var data1IsEnable = data1.GetIsEnableSelect(type, false, idTarget);
        var data2IsEnable = data2.GetIsEnableSelect(type, false, idTarget);
        if (data1IsEnable == true && data2IsEnable == false)
            return -1;
        else if (data1IsEnable == false && data2IsEnable == true)
            return 1;

        return 0;
    }
    private int SortRoleList(GiantCoreData data1, GiantCoreData data2)
    {
        if ((int)data1.role > (int)data2.role)
            return m_IsSortDESC ? 1 : -1;
        if ((int)data1.role < (int)data2.role)
            return !m_IsSortDESC ? 1 : -1;
        return 0;
    }
    private int SortGroupList(GiantCoreData data1, GiantCoreData data2)
    {
        if ((int)data1.dtCharData.Group > (int)data2.dtCharData.Group)
            return m_IsSortDESC ? 1 : -1;
        if ((int)data1.dtCharData.Group < (int)data2.dtCharData.Group)
            return !m_IsSortDESC ? 1 : -1;
        return 0;
    }
    /// <summary>
    /// With m_IsSortDESC false, a larger idHero sorts first (7 before 3). With it true, the smaller
    /// one sorts first. SortIDCore, SortRoleList and SortGroupList follow the same pattern.
    /// </summary>
    private int SortIDHero(GiantCoreData data1, GiantCoreData data2)
    {
        if (data1.idHero > data2.idHero)
            return m_IsSortDESC ? 1 : -1;
        if (data1.idHero < data2.idHero)
            return !m_IsSortDESC ? 1 : -1;
        return 0;
    }
    private int SortIDCore(GiantCoreData data1, GiantCoreData data2)
    {
        if (data1.idCore > data2.idCore)
            return m_IsSortDESC ? 1 : -1;
        if (data1.idCore < data2.idCore)
            return !m_IsSortDESC ? 1 : -1;
        return 0;
    }
    /// <summary>
    /// With m_IsSortDESC true, a higher evo sorts first (evo 5 before 3). With it false, the lower
    /// one sorts first.
    /// </summary>
    private int SortEvoList(GiantCoreData data1, GiantCoreData data2)
    {
        if (data1.evo > data2.evo)
            return m_IsSortDESC == true ? -1 : 1;
        if (data1.evo < data2.evo)
            return m_IsSortDESC == true ? 1 : -1;
        return 0;
    }

    /// <summary>
    /// Fixed secondary order: evo high to low (skipped under Evo sorting, where SortEvoList already
    /// decided), then idDtCore low to high, then rank high to low, enchant high to low, and finally
    /// idCore high to low. For example, two cores with equal evo and idDtCore and ranks 3 and 5
    /// sort with rank 5 first. Distinct idCore values mean no two different cores compare equal.
    /// </summary>
    private int SortNormalList(GiantCoreData data1, GiantCoreData data2)
    {
        if (m_CoreListSortType != CoreListSortType.Evo)
        {
            if (data1.evo > data2.evo)
                return -1;
            if (data1.evo < data2.evo)
                return 1;
        }
        if (data1.idDtCore < data2.idDtCore)
            return -1;
        if (data1.idDtCore > data2.idDtCore)
            return 1;
        if (data1.rank > data2.rank)
            return -1;
        if (data1.rank < data2.rank)
            return 1;
        if (data1.enchant > data2.enchant)
            return -1;
        if (data1.enchant < data2.enchant)
            return 1;
        if (data1.idCore > data2.idCore)
            return -1;
        if (data1.idCore < data2.idCore)
            return 1;
        return 0;
    }

    private void UpdateUseFilteredIcon()
    {
        m_UseFilterIconObject.SetActive(m_FilterFlag.isCheckedFlag);
    }

    /// <summary>
    /// Adopts the popup's filter, rebuilds the list and refreshes the filter icon.
    /// </summary>
    private void OnClickListEditPopupConfirmButton(CoreFilterPopup popup)
    {
        m_FilterFlag = popup.filterFlag;
        Init(m_CoreListType, m_IDTarget);
        UpdateUseFilteredIcon();
    }

    #region Core List Item Event
    /// <summary>
    /// The subscriber runs before m_ClickIndex is updated, so a GetMoveCore call made inside the
    /// handler still steps from the previous index.
    /// </summary>
    private void OnClickItem(CoreListItem item)
    {
        if (onClickItem != null)
            onClickItem(this, item);
        m_ClickIndex = m_ScrollRect.GetItemIndex(item);
        
    }

    private void OnLongClickItem(CoreListItem item)
    {
        if (onLongClickItem != null)
            onLongClickItem(this, item);
        m_ClickIndex = m_ScrollRect.GetItemIndex(item);
    }

    #endregion

    public void OnClickFilterButton()
    {
        GlobalPopupManager.Inst.ShowPopup(m_CoreFilterPopupPrefab, 
            m_FilterFlag,
            m_CoreListSortType)
            .SetOnConfirmButton(OnClickListEditPopupConfirmButton);
    }

    /// <summary>
    /// Flips the direction, saves it and rebuilds so the comparers read the new m_IsSortDESC.
    /// </summary>
    public void OnClickChangeSortOrderButton()
    {
        m_IsSortDESC = !m_IsSortDESC;
        DeviceSaveManager.Inst.SaveCoreListPopupSortIsDESC(m_IsSortDESC);
        Init(m_CoreListType, m_IDTarget);
    }

    public void OnClickListTopButton()
    {
        m_ScrollRect.ScrollToFirst();
    }

    public void OnClickListBottomButton()
    {
        m_ScrollRect.ScrollToLast();
    }
    /// <summary>
    /// Opens the sort-type popup at the anchor transform's world position, showing the current
    /// type.
    /// </summary>
    private void OnClickSortTypeItem(CoreListSortType sortType)
    {
        GlobalPopupManager.Inst.ShowPopup(m_CoreSortTypePopupPrefab, m_CoreListSortType, m_CoreSortTypePositionRectTransform.position)
            .SetOnChangeSortType(OnChangeSortType);
    }
    /// <summary>
    /// A newly chosen type always starts with m_IsSortDESC set to true. Both values are saved
    /// before the button label is updated and the list is rebuilt.
    /// </summary>
    private void OnChangeSortType(CoreListSortType sortType)
    {
        m_CoreListSortType = sortType;
        m_IsSortDESC = true;
        DeviceSaveManager.Inst.SaveCorePopupSortType((int)m_CoreListSortType);
        DeviceSaveManager.Inst.SaveCoreListPopupSortIsDESC(m_IsSortDESC);
        m_CoreSortTypeSelectItem.SetData(m_CoreListSortType);
        Init(m_CoreListType, m_IDTarget);
    }
}

/*
 * Builds the scrolling list of craft entries for one craft type. Init clears the list and collects
 * IDs from the mix or extract table that pass the user-level and stage-progress checks. It sorts
 * them ascending, fills reused cells, and then deactivates itself until Show is called. Tapping a
 * cell removes it with a crush animation and reports its ID and transform to the
 * SetOnClickCraftItem callback.
 */
using System;
using System.Collections.Generic;
using GiantAPI;
using UnityEngine;

public class NPCCraftListLinker : MonoBehaviour
{
    [SerializeField] private STScrollRect m_CraftScrollRect = null;

    [SerializeField] private NPCCraftMixListItem m_NPCCraftMixItemPrefab = null;

    [SerializeField] private NPCCraftExtractListItem m_NPCCraftExtractItemPrefab = null;

    private List<int> m_CraftIds = new List<int>();

    private Action<int, Transform> m_OnClickItem = null;

    private Action<int, int> m_OnClickExtractInfo = null;

    /// <summary>
    /// Types other than the three mix types and extract leave the list empty. The panel is
    /// activated while the cells are built and hidden again at the end.
    /// </summary>
    public NPCCraftListLinker Init(CRAFT_TYPE type, int npcLike, GiantEPData epData)
    {
        gameObject.SetActive(true);
        m_CraftScrollRect.Clear();
        m_CraftIds.Clear();

        switch(type) {

            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX: {
                InitUICraftMix(type, npcLike, epData);
            }
            break;

            case CRAFT_TYPE.ALCHEMY_EXTRACT: {
                InitUIExtract(epData, npcLike);
            }
            break;
        }

        gameObject.SetActive(false);
        
        return this;
    }

    public NPCCraftListLinker SetOnClickCraftItem(Action<int, Transform> cb)
    {
        m_OnClickItem = cb;
        return this;
    }

    /// <summary>
    /// Cells receive this callback's value during Init, so it must be set before Init to reach
    /// them.
    /// </summary>
    public NPCCraftListLinker SetOnClickExtractInfo(Action<int, int> cb)
    {
        m_OnClickExtractInfo = cb;
        return this;
    }

    public NPCCraftListLinker Show()
    {
        gameObject.SetActive(true);
        return this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void InitUICraftMix(CRAFT_TYPE type, int npcLike, GiantEPData epData)
    {
        m_CraftIds.Clear();
        m_CraftScrollRect.Clear();

        foreach(var it in Datatable.Inst.dtCraftMix) {
            var per = it.Value as GiantAPI.Datatable.CraftMix;

            // Mix rows are filtered by a Type that matches the enum's integer value. Extract rows
            // have no type filter.
            if(per.Type == (int)type) {
                if(IsEnableNPCCraftType(epData, per.UnlockLv, per.SearchIDMin_Normal, per.SearchIDMin_Hard)) {
                    // Mix entries are keyed by their target item, and extract entries by their
                    // source item.
                    m_CraftIds.Add(per.TargetItemID);
                }
            }
        }

        m_CraftIds.Sort();

        for(int i = 0; i < m_CraftIds.Count; ++i) {
            var item = m_CraftScrollRect.GetReuseItem(m_NPCCraftMixItemPrefab, null);
            item.SetData(m_CraftIds[i], npcLike).SetTouchCB(OnClickMixItem);
        }

        m_CraftScrollRect.ScrollToFirst();
    }

    private void InitUIExtract(GiantEPData epData, int npcLike)
    {
        m_CraftIds.Clear();
        m_CraftScrollRect.Clear();

        foreach(var it in Datatable.Inst.dtCraftExtract) {
            var per = it.Value as GiantAPI.Datatable.CraftExtract;

            if(IsEnableNPCCraftType(epData, per.UnlockLv, per.SearchIDMin_Normal, per.SearchIDMin_Hard)) {
                m_CraftIds.Add(per.SourceItemID);
            }
        }

        m_CraftIds.Sort();

        for(int i = 0; i < m_CraftIds.Count; ++i) {
            var item = m_CraftScrollRect.GetReuseItem(m_NPCCraftExtractItemPrefab, null);
            item.SetData(m_CraftIds[i], npcLike).SetTouchCB(OnClickExtractItem).SetTouchExtractInfoCB(m_OnClickExtractInfo);
        }

        m_CraftScrollRect.ScrollToFirst();
    }

    private void RemoveCraftCell(STScrollRectItem item)
    {
        m_CraftScrollRect.Remove(item, STScrollRect.ItemAnimationType.VerticalCrush);
    }

    /// <summary>
    /// The cell is removed first, then the callback reads its ID and transform.
    /// </summary>
    private void OnClickMixItem(NPCCraftMixListItem item)
    {
        RemoveCraftCell(item);
        m_OnClickItem?.Invoke(item.craftMixId, item.transform);
    }

    private void OnClickExtractItem(NPCCraftExtractListItem item)
    {
        RemoveCraftCell(item);
        m_OnClickItem?.Invoke(item.extractId, item.transform);
    }

    /// <summary>
    /// The user's level must reach unlockLv, and idSearch must reach the minimum for the stage's
    /// difficulty. For example, Normal with idSearch 12 and a minimum of 10 passes. Any other
    /// difficulty returns false.
    /// </summary>
    private bool IsEnableNPCCraftType(GiantEPData epData, int unlockLv, int idSearchMinNormal, int idSearchMinHard)
    {
        if(AccountDataStore.instance.user.level >= unlockLv) {
            switch((StageDifficulty)epData.difficulty) {
                case StageDifficulty.Normal: {
                    return epData.idSearch >= idSearchMinNormal;
                }

                case StageDifficulty.Hard: {
                    return epData.idSearch >= idSearchMinHard;
                }
            }
        }

        return false;
    }
}

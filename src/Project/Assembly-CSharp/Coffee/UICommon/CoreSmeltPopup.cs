/*
 * Smelts a selected core, spending gold and item 60, and then shows how each stat changed. Show
 * takes the core id as its first value. ShowPopup checks that the core is in the inventory and
 * calls UpdateUI, which draws the core, the possible range of each stat, the material cost and the
 * smelt button state. Before each smelt request the core is cloned into m_OldCoreData. After the
 * server reports success, the animation plays with input blocked. Its animation event then redraws
 * the UI, which now shows differences against the clone, and passes the core id to the callback
 * set with SetOnCompleteAction.
 */
using System;
using AL;
using UnityEngine;

public class CoreSmeltPopup : PopupUI
{
    [SerializeField]
    private STAnimationItem m_AnimationItem;

    [SerializeField]
    private STPrefabGenerator m_CoreListPrefabGenerator;

    [SerializeField]
    private STPrefabGenerator m_CoreInfoPrefabGenerator;

    [SerializeField]
    private RewardItemSlotItem m_RewardItem;

    [SerializeField]
    private STText m_SmeltStoneCntText;

    [SerializeField]
    private UICostButtonLinker m_CostButtonLinker;

    [SerializeField]
    private STText[] m_ExpectStatText;

    [SerializeField]
    private StatVariationItem[] m_StatVariation;

    /// <summary>
    /// Receives the smelted core's id once the animation event after a successful smelt fires.
    /// </summary>
    private Action<int> m_CompleteAction;

    private CoreListItem m_CoreListItem;

    private CoreInfoItem m_CoreInfoItem;

    private int m_IdSelectedCore;

    /// <summary>
    /// Snapshot of the core taken just before a smelt request; it is null from ShowPopup until the
    /// next smelt, and while null no variation rows are shown.
    /// </summary>
    private GiantCoreData m_OldCoreData;

    protected override void OnEnable()
    {
        // The animator stays disabled until a smelt succeeds, so the result animation does not run
        // when the popup opens.
        m_AnimationItem.animator.enabled = false;

        // The list and info items are fetched from their generators once and reused on later
        // enables.
        if (m_CoreListItem == null)
        {
            m_CoreListItem = m_CoreListPrefabGenerator.Get<CoreListItem>();
        }

        if (m_CoreInfoItem == null)
        {
            m_CoreInfoItem = m_CoreInfoPrefabGenerator.Get<CoreInfoItem>();
        }
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Without a core id nothing is filled in, but the show animation still completes.
        if (values.Length > 0 && values[0] != null)
        {
            ShowPopup((int) values[0]);
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        m_AnimationItem.Reset();
        CompleteHideAnimation();
    }

    public void SetOnCompleteAction(Action<int> completeAction)
    {
        m_CompleteAction = completeAction;
    }

    private void ShowPopup(int idCore)
    {
        if (!AccountDataStore.instance.core.inventory.ContainsKey(idCore))
        {
            return;
        }

        m_OldCoreData = null;
        m_IdSelectedCore = idCore;
        UpdateUI();
    }

    private void UpdateUI()
    {
        var myCore = AccountDataStore.instance.core.inventory[m_IdSelectedCore];
        if (!Datatable.Inst.dtCoreUnique.ContainsKey(myCore.idDtCore))
        {
            return;
        }

        var dtCoreUnique = Datatable.Inst.dtCoreUnique[myCore.idDtCore];
        m_CoreListItem.SetData(myCore, CoreListType.Normal);
        m_CoreInfoItem.SetData(myCore);

        // All variation rows are hidden first, so rows past the core's stat count stay hidden.
        for (int j = 0; j < m_StatVariation.Length; j++)
        {
            m_StatVariation[j].gameObject.SetActive(false);
        }

        if (m_OldCoreData != null)
        {
            for (var statIndex = 0; statIndex < myCore.statCount; statIndex++)
            {
                // The variation is the new value minus the snapshot value at the same index; e.g.
                // 12 after and 9 before gives 3.
                var variation = myCore.GetStatValueByIndex(statIndex) - m_OldCoreData.GetStatValueByIndex(statIndex);
                var coreStat = myCore.GetDTCoreStatByIndex(statIndex);
                var variationValueString = Datatable.GetStatValueString2((STAT_TYPE) coreStat.StatType, coreStat.Stat, variation);
                m_StatVariation[statIndex].gameObject.SetActive(true);
                m_StatVariation[statIndex].SetData(variation, variationValueString);
            }
        }

        for (var statIndex = 0; statIndex < myCore.statCount; statIndex++)
        {
            // For each stat option, the range runs from the table's minimum stat level to its
            // maximum stat level at the core's rank; an option with no table entry shows blank.
            var dtUniqueCoreStat = Datatable.Inst.GetUniqueCoreStat(myCore.idDtCore, myCore.option[statIndex].id);
            if (dtUniqueCoreStat != null)
            {
                var minValue = myCore.GetDTCoreStatByIndex(statIndex).GetStatValueString(myCore.rank, dtUniqueCoreStat.StatMinLevel);
                var maxValue = myCore.GetDTCoreStatByIndex(statIndex).GetStatValueString(myCore.rank, dtUniqueCoreStat.StatMaxLevel);
                m_ExpectStatText[statIndex].text = Util.StringFormat("{0} ~ {1}", minValue, maxValue);
            }
            else
            {
                m_ExpectStatText[statIndex].text = string.Empty;
            }
        }

        // Clears leftover range texts past the core's stat count.
        for (var statIndex = myCore.statCount; statIndex < m_ExpectStatText.Length; statIndex++)
            m_ExpectStatText[statIndex].text = string.Empty;

        var dtItem = Datatable.Inst.dtItemBase[60];
        m_RewardItem.SetItemHaveCount(60, dtCoreUnique.SmeltItemVal);
        m_SmeltStoneCntText.text = dtItem.Name;
        // Enabled when IsEnableSmeltCore allows it, and priced at the table's smelt gold.
        m_CostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, IsEnableSmeltCore(), dtCoreUnique.SmeltGold);
    }

    private bool IsEnableSmeltCore()
    {
        var myCore = AccountDataStore.instance.core.inventory[m_IdSelectedCore];
        var dtCoreUnique = Datatable.Inst.dtCoreUnique[myCore.idDtCore];
        if (AccountDataStore.instance.GetItemCount(60) >= dtCoreUnique.SmeltItemVal &&
            (!myCore.isUniqueCoreMaxStat))
        {
            return true;
        }

        return false;
    }

    public void OnClickBtnSmeltCore()
    {
        var myCore = AccountDataStore.instance.core.inventory[m_IdSelectedCore];
        var dtCoreUnique = Datatable.Inst.dtCoreUnique[myCore.idDtCore];
        var coreMaterialItemCount = AccountDataStore.instance.GetItemCount(60);

        // The checks run in this order: max stat, then gold, then material. A core at max stat
        // therefore reports that even when resources are also short.
        if (myCore.isUniqueCoreMaxStat)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_UNIQUE_MAX_STAT_MSG);
            return;
        }

        if (!AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Gold, dtCoreUnique.SmeltGold))
        {
            return;
        }

        if (coreMaterialItemCount < dtCoreUnique.SmeltItemVal)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_NOT_ENOUGH_MATERIAL_ITEM_MSG);
            return;
        }

        // Cloned before the request so that UpdateUI can compare the stats after the smelt with
        // these values.
        m_OldCoreData = new GiantCoreData().Clone(myCore);

        GiantHandler.Inst.doSmeltCore(m_IdSelectedCore).SetSuccessAction(() =>
        {
            m_AnimationItem.animator.enabled = true;
            m_AnimationItem.Play();
            // Input stays blocked from the start of the animation until its animation event, which
            // unblocks input, redraws and notifies the callback.
            InputBlocker.inst.SetBlock(this);
            m_AnimationItem.SetOnAnimationEventAction(item => {
                InputBlocker.inst.ResetBlock(this);
                UpdateUI();
                m_CompleteAction?.Invoke(m_IdSelectedCore);
            });
        });
    }

    public void OnClickBtnClose()
    {
        Hide();
    }
}

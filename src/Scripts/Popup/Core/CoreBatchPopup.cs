/*
 * Lets the player pick sale or enchant-material cores in bulk by filter, in one of two modes
 * chosen in Show, and returns the matching core ids to a caller-supplied callback. Show loads that
 * mode's saved filter flags into a working copy, and UpdateUI draws the button rows from it.
 * Filter clicks toggle bits in the working copy. Confirm saves the copy, walks the whole core
 * inventory, skips cores already chosen elsewhere, caps the result at the mode's maximum (sorting
 * first if there are too many), then invokes the callback and hides. Closing without confirming
 * discards the toggles, because flags are only saved in the run methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoreBatchPopup : PopupUI
{
    [SerializeField] private CoreListFilterButtonItem[] m_EvoFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_RankFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_EnchantFilterButtons;
    [SerializeField] private CoreListFilterButtonItem[] m_EnchantPigEvoFilterButtons;
    [SerializeField] private GameObject m_EnchantPigObject;

    [SerializeField] private RectTransform m_ContentRectTransform;

    /// <summary>
    /// Set from values[0] in Show; it decides which saved flags are loaded, whether the extra evo
    /// row is drawn and which run method Confirm uses.
    /// </summary>
    private bool m_IsSaleCore = false;           // 판매액 or 강화
    /// <summary>
    /// Rebuilt by each run method and passed by reference to the confirm callback, so a caller
    /// keeping it will see it cleared on the next Show or confirm.
    /// </summary>
    private List<int> m_SelectCoreList = new List<int>();
    private System.Action<List<int>> m_OnClickConfirmButton = null;
    /// <summary>
    /// Working copy of the filter bits, replaced from device storage on every Show and written back
    /// only when Confirm runs a batch.
    /// </summary>
    private CoreBatchFilterFlag m_TempBatchFilterFlag = new CoreBatchFilterFlag();
    /// <summary>
    /// Ids chosen before this popup opened; they are skipped during the inventory walk and count
    /// against the cap.
    /// </summary>
    private List<int> m_AlreadySelectCoreList = null;
    /// <summary>
    /// Only set in enchant mode, where it is passed to the enchant filter check for every inventory
    /// core.
    /// </summary>
    private GiantCoreData m_EnchatBaseCoreData = null;

    /// <summary>
    /// Expects values[0] as the mode bool and values[1] as the already-selected id list, plus
    /// values[2] as the base core in enchant mode; with null values the show animation is never
    /// completed.
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);
        if (values == null)
        {
            return;
        }

        m_IsSaleCore = (bool)values[0];
        if (m_IsSaleCore)
        {
            ShowSaleBatchPopup((List<int>)values[1]);
        }
        else
        {
            ShowEnchatBatchPopup((List<int>)values[1], (GiantCoreData)values[2]);
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    public CoreBatchPopup SetOnConfirmButton(System.Action<List<int>> onClickConfirmButton)
    {
        m_OnClickConfirmButton = onClickConfirmButton;
        return this;
    }

    public void OnClickResetButton()
    {
        m_TempBatchFilterFlag.ResetBatch();
        UpdateUI();
    }

    /// <summary>
    /// The run method must come before the callback, because it is what fills m_SelectCoreList.
    /// </summary>
    public void OnClickConfirmButton()
    {
        if (m_IsSaleCore)
        {
            RunSaleBatch();
        }
        else
        {
            RunEnchantBath();
        }

        if (m_OnClickConfirmButton != null)
        {
            m_OnClickConfirmButton(m_SelectCoreList);
        }
        Hide();
    }

    public void OnClickCloseButton()
    {
        Hide();
    }

    private void ShowSaleBatchPopup(List<int> alreadySelectCoreLists)
    {
        m_AlreadySelectCoreList = alreadySelectCoreLists;
        m_SelectCoreList.Clear();
        m_TempBatchFilterFlag = DeviceSaveManager.Inst.LoadCoreSaleBatchFilterFlag();
        m_EnchantPigObject.SetActive(false);
        UpdateUI();
    }

    private void ShowEnchatBatchPopup(List<int> alreadySelectCoreLists, GiantCoreData baseCoreData)
    {
        m_AlreadySelectCoreList = alreadySelectCoreLists;
        m_EnchatBaseCoreData = baseCoreData;
        m_SelectCoreList.Clear();
        m_TempBatchFilterFlag = DeviceSaveManager.Inst.LoadCoreEnchantBatchFilterFlag();
        m_EnchantPigObject.SetActive(true);
        UpdateUI();
    }

    private void UpdateUI()
    {
        SetFilterButton(m_EvoFilterButtons, CoreBatchRowType.Evo);
        SetFilterButton(m_RankFilterButtons, CoreBatchRowType.Rank);
        SetFilterButton(m_EnchantFilterButtons, CoreBatchRowType.Enchant);
        if (!m_IsSaleCore)
        {
            SetFilterButton(m_EnchantPigEvoFilterButtons, CoreBatchRowType.EnchantPigEvo);
        }
        // Recomputes the content layout at once, since the row set differs between the two modes.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_ContentRectTransform);
    }

    private void SetFilterButton(CoreListFilterButtonItem[] buttons, CoreBatchRowType rowType)
    {
        int type = (int)rowType;

        var buttonCount = buttons.Length;
        for (var index = 0; index < buttonCount; index++)
        {
            var button = buttons[index];
            // The checkbox gets true when the row's filter check with the UI flag reports the
            // button's index as not enabled.
            button.SetData(type, index).SetOnClickItem(OnClickFilterItem).SetCheckBox(!m_TempBatchFilterFlag.IsEnableFiterList(rowType, index, true));
            // In enchant mode, once any evo bit in the extra row is set, every other row is
            // greyed; OnClickFilterItem also ignores clicks on those rows.
            button.SetGrayScale(!m_IsSaleCore && rowType != CoreBatchRowType.EnchantPigEvo && m_TempBatchFilterFlag.enchantPigEvoBatchFlag != 0);
        }
    }

    private string GetButtonText(int index, CoreFilterRowType type)
    {
        switch (type)
        {
            case CoreFilterRowType.Group:
                return Datatable.Inst.GetUIText(UITextEnum.CORE_FILTER_CONDITION_FORMAT, Datatable.Inst.GetUIText(UITextEnum.MONSTER_FILTER_BUTTON_RACE_START + index));

            case CoreFilterRowType.Role:
                return Datatable.Inst.GetUIText(UITextEnum.CORE_FILTER_CONDITION_FORMAT, Datatable.Inst.GetUIText(UITextEnum.MONSTER_FILTER_BUTTON_ROLE_START + index));

        }

        return string.Empty;
    }

    /// <summary>
    /// Collects every inventory core that is not yet selected and passes the sale filter, then
    /// takes as many as still fit under CoreMaxSaleCount.
    /// </summary>
    private void RunSaleBatch()
    {
        m_SelectCoreList.Clear();
        DeviceSaveManager.Inst.SaveCoreSaleBatchFilterFlag(m_TempBatchFilterFlag.jsonData);

        var enumerator = AccountDataStore.instance.core.inventory.GetEnumerator();
        var coreList = new List<GiantCoreData>();
        while (enumerator.MoveNext())
        {
            if (m_AlreadySelectCoreList.Contains(enumerator.Current.Key))
            {
                continue;
            }
            if (m_TempBatchFilterFlag.IsEnableSaleBatchCoreList(enumerator.Current.Value))
            {
                coreList.Add(enumerator.Current.Value);
            }
        }

        // Sorting is only needed when not every match fits; otherwise all matches are taken in
        // inventory enumeration order.
        if (m_AlreadySelectCoreList.Count + coreList.Count > Datatable.Inst.settingData.CoreMaxSaleCount)
        {
            coreList.Sort(SortCoreList);
        }

        var remainMaxCount = m_AlreadySelectCoreList.Count;
        // Takes the room left under the cap or the match count, whichever is smaller: with a cap
        // of 30, 5 already chosen and 40 matches, 25 ids are added; with 10 matches, all 10 are
        // added.
        var count = remainMaxCount = Datatable.Inst.settingData.CoreMaxSaleCount - remainMaxCount < coreList.Count ? Datatable.Inst.settingData.CoreMaxSaleCount - remainMaxCount : coreList.Count;
        for (int index = 0; index < count; index++)
        {
            m_SelectCoreList.Add(coreList[index].idCore);
        }
    }

    /// <summary>
    /// Same walk and cap as the sale run, but it uses the enchant filter against the base core, the
    /// enchant flags and CoreMaxEnchantMaterial as the limit.
    /// </summary>
    private void RunEnchantBath()
    {
        m_SelectCoreList.Clear();
        DeviceSaveManager.Inst.SaveCoreEnchantBatchFilterFlag(m_TempBatchFilterFlag.jsonData);

        var enumerator = AccountDataStore.instance.core.inventory.GetEnumerator();
        var coreList = new List<GiantCoreData>();
        while (enumerator.MoveNext())
        {
            if (m_AlreadySelectCoreList.Contains(enumerator.Current.Key))
            {
                continue;
            }
            if (m_TempBatchFilterFlag.IsEnableEnchantBatchCoreList(m_EnchatBaseCoreData, enumerator.Current.Value))
            {
                coreList.Add(enumerator.Current.Value);
            }
        }

        if (m_AlreadySelectCoreList.Count + coreList.Count > Datatable.Inst.settingData.CoreMaxEnchantMaterial)
        {
            coreList.Sort(SortCoreList);
        }

        var remainMaxCount = m_AlreadySelectCoreList.Count;
        var count = remainMaxCount = Datatable.Inst.settingData.CoreMaxEnchantMaterial - remainMaxCount < coreList.Count ? Datatable.Inst.settingData.CoreMaxEnchantMaterial - remainMaxCount : coreList.Count;
        for (int index = 0; index < count; index++)
        {
            m_SelectCoreList.Add(coreList[index].idCore);
        }
    }

    /// <summary>
    /// Orders by evo ascending, then idDtCore descending, then rank, enchant and idCore ascending,
    /// so after a sort the lowest-evo cores are the ones taken first under the cap.
    /// </summary>
    private int SortCoreList(GiantCoreData data1, GiantCoreData data2)
    {
        if (data1.evo > data2.evo)
        {
            return 1;
        }
        if (data1.evo < data2.evo)
        {
            return -1;
        }

        if (data1.idDtCore > data2.idDtCore)
        {
            return -1;
        }
        if (data1.idDtCore < data2.idDtCore)
        {
            return 1;
        }

        if (data1.rank > data2.rank)
        {
            return 1;
        }
        if (data1.rank < data2.rank)
        {
            return -1;
        }

        if (data1.enchant > data2.enchant)
        {
            return 1;
        }
        if (data1.enchant < data2.enchant)
        {
            return -1;
        }

        if (data1.idCore > data2.idCore)
        {
            return 1;
        }
        if (data1.idCore < data2.idCore)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Each button stores its row type and index; a click flips bit index of that row's mask.
    /// </summary>
    private void OnClickFilterItem(CoreListFilterButtonItem item)
    {
        // While the extra evo row has any bit set, the other rows are locked, matching the
        // greyscale set in SetFilterButton.
        if (m_TempBatchFilterFlag.enchantPigEvoBatchFlag != 0 && item.type != (int)CoreBatchRowType.EnchantPigEvo)
        {
            return;
        }
        
        var beforeEnchantPigEvoFlag = m_TempBatchFilterFlag.enchantPigEvoBatchFlag;
        switch ((CoreBatchRowType)item.type)
        {
            case CoreBatchRowType.Evo:
                // For example, clicking index 2 flips bit 4: a mask of 1 becomes 5, and clicking
                // it again brings it back to 1.
                m_TempBatchFilterFlag.evoBatchFlag ^= 1 << item.index;
                break;
            case CoreBatchRowType.Rank:
                m_TempBatchFilterFlag.rankBatchFlag ^= 1 << item.index;
                break;
            case CoreBatchRowType.Enchant:
                m_TempBatchFilterFlag.enchantBatchFlag ^= 1 << item.index;
                break;
            case CoreBatchRowType.EnchantPigEvo:
                m_TempBatchFilterFlag.enchantPigEvoBatchFlag ^= 1 << item.index;
                break;
        }
        item.SetCheckBox(!item.isEnableFilterActive);
        // A full redraw is only needed when the extra row's mask moves between zero and non-zero,
        // since that is all the greyscale depends on.
        if ((beforeEnchantPigEvoFlag == 0 && m_TempBatchFilterFlag.enchantPigEvoBatchFlag != 0) ||
            (beforeEnchantPigEvoFlag != 0 && m_TempBatchFilterFlag.enchantPigEvoBatchFlag == 0))
        {
            UpdateUI();
        }
    }
}

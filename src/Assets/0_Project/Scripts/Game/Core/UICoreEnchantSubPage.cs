/*
 * Runs a core enchant screen. The player picks a base core, then adds up to a configured number of
 * material cores from a shared core list, sees the cost, and sends the enchant request. The
 * selection lives in two fields: the base core ID, where 0 means none, and an ordered list of
 * material IDs. After every change, InitUI redraws the slots, hint objects, count text, batch
 * button and cost button from that state. Clicks from the list, the material info panel and the
 * batch popup all feed the same selection. An enchant waits for two completion callbacks before it
 * shows the result popup, and closing that popup resets the materials and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICoreEnchantSubPage : UICharacterSubPageHandler {
    /// <summary>
    /// OnCheckEnchantAllEnd must be called this many times before the result popup opens. The
    /// doEnchantCore success action calls it once, and OnReceiveCoreEnchantResult calls it once.
    /// </summary>
    private const int ENCHANT_DELEGATE_COUNT = 2;

    [SerializeField]
    private GameObject m_BaseSelectObject;
    [SerializeField]
    private GameObject m_TarSelectObject;
    [SerializeField]
    private GameObject m_SelectCompleteObject;
    [SerializeField]
    private CoreEnchantRateInfoItem m_RateInfo;
    [SerializeField]
    private STText m_MaterialCoreCountText;
    [SerializeField]
    private UICostButtonLinker m_CostButton;
    [SerializeField]
    private CoreInfoPopup m_LeftCoreInfoPopupPrefab;
    [SerializeField]
    private CoreInfoPopup m_RightCoreInfoPopupPrefab;
    [SerializeField]
    private CoreEnchantResultPopup m_CoreEnchantResultPopupPrefab;
    [SerializeField]
    private CoreBatchPopup m_CoreBatchPopupPrefab;
    [SerializeField]
    private STGrayScaleGroup m_BatchButtonGrayScaleGroup;
    [SerializeField]
    private Transform m_BaseSlotItemParentTransform;
    [SerializeField]
    private Transform m_MaterialSlotItemParentTransform;
    [SerializeField]
    private GameObject m_CoreSlotItemPrefab;
    [SerializeField]
    private GameObject m_CoreSelectObject;
    [SerializeField]
    private CoreEnchantMaterialInfoItem m_CoreEnchantMaterialInfoItem;

    /// <summary>
    /// These slot views are popped from the pool only while null, so later SetSubPageType calls
    /// reuse them.
    /// </summary>
    private CoreSlotItem m_BaseSlotItem;
    private CoreSlotItem m_MaterialSlotItem;

    /// <summary>
    /// InitUI sets these from the base core and CalcEnchantCost, and only when both a base and at
    /// least one material are selected.
    /// </summary>
    private int m_CostIDItem;
    private int m_CostValue;
    /// <summary>
    /// Counts completion callbacks for the current enchant. It is reset in DoEnchant and in the
    /// result popup's hide action.
    /// </summary>
    private int m_EnchantEndCount;
    /// <summary>
    /// Material IDs in selection order; the material slot shows the last entry.
    /// </summary>
    private List<int> m_IDMaterialCores = new List<int>();
    private int m_IDBaseCore;

    private CoreList m_CoreList;
    /// <summary>
    /// DoEnchant creates this with the before-snapshots, OnReceiveCoreEnchantResult adds per-result
    /// costs and fail flags, and OnCheckEnchantAllEnd adds the after-snapshot.
    /// </summary>
    private CoreEnchantResultPopupData m_CoreEnchantResultPopupData;

    /// <summary>
    /// Non-null only while the left info popup is open; its hide action clears it. This lets
    /// ShowLeftCoreInfoPopup update an open popup instead of stacking a new one.
    /// </summary>
    private CoreInfoPopup m_LeftCoreInfoPopup;

    private bool m_IsSelectedBaseCore
    {
        get { return m_IDBaseCore != 0; }
    }

    private bool m_IsSelectedMaterialCore
    {
        get { return m_IDMaterialCores.Count > 0; }
    }

    private bool m_IsMaxSelectedMaterialCores
    {
        // Becomes true once the count reaches the configured maximum. It grays the batch button
        // and blocks the batch popup.
        get { return m_IDMaterialCores.Count >= Datatable.Inst.settingData.CoreMaxEnchantMaterial; }
    }

    protected override void OnEnable()
    {
        // The displayed cost goes through GetCostValueByBuff, so buff updates redraw the page. The
        // handler is removed again in OnDisable.
        AccountDataStore.instance.updateBuffEventDelegate += InitUI;
    }

    protected override void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= InitUI;
    }

    public override void SetSubPageType(int type)
    {
        if (m_BaseSlotItem == null)
        {
            m_BaseSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_BaseSlotItemParentTransform)
                .GetComponent<CoreSlotItem>();
        }

        if (m_MaterialSlotItem == null)
        {
            m_MaterialSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_MaterialSlotItemParentTransform)
                .GetComponent<CoreSlotItem>();
        }

        // Entering the sub page always starts with no base and no materials.
        m_IDBaseCore = 0;
        m_IDMaterialCores.Clear();

        m_CoreEnchantMaterialInfoItem.Hide();

        InitUI();
    }

    public override void Close()
    {
        HideCoreInfoPopup();
        m_IDBaseCore = 0;
        m_IDMaterialCores.Clear();

        m_CoreEnchantMaterialInfoItem.Hide();
    }

    public override void SetTargetIDCore(CoreList coreList, int idCore)
    {
        m_CoreList = coreList;
        m_IDBaseCore = idCore;
        // Passing true switches the list to material mode for this base and also scrolls the list
        // to it.
        InitSelect(true);
    }

    public override void SetCoreList(CoreList coreList)
    {
        base.SetCoreList(coreList);
    }

    public override void OnClickCoreItem(CoreList list, CoreListItem item)
    {
        // Clicking the current base again cancels it, which also drops every material.
        if (m_IDBaseCore == item.coreData.idCore)
        {
            OnCancelBaseCoreItem();
            return;
        }

        if (!item.CheckEnableClick())
            return;

        m_CoreList = list;

        if (!m_IsSelectedBaseCore)
        {
            // A nonzero CoreEnchantBase flag means this core is refused as a base; the message is
            // shown and nothing is selected.
            if (item.coreData.GetEnableSelectFlag(CoreListType.CoreEnchantBase) != 0)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_CORE_ENCHANT_MAX_MSG);
                return;
            }

            m_IDBaseCore = item.coreData.idCore;
            InitSelect(false);
            return;
        }

        // This check applies to every click once a base is set, including clicks that would
        // deselect a material. Example: base evo 5 and a setting of 3 accept materials with evo 3
        // to 7, while evo 2 or 8 gives a difference of 3, which is rejected.
        if (Mathf.Abs(AccountDataStore.instance.GetCoreEvo(m_IDBaseCore) - item.coreData.evo) >=
            Datatable.Inst.settingData.CoreNotAllowedGradeDiffOnEnchant)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_CORE_EVOLUTION_LEVEL_DIFFERENCE_MAX_OVER_MSG);
            return;
        }

        if (m_IDBaseCore != item.coreData.idCore)
        {
            // A selected material is toggled off. It is removed from the ID list, the list
            // highlight and the material info panel.
            if (m_IsSelectedMaterialCore && m_IDMaterialCores.Contains(item.coreData.idCore))
            {
                // The list lookup is null-checked, and the clicked item itself is also marked at
                // the end of the branch, so both views get the new state.
                if (m_CoreList.GetCoreListItemById(item.coreData.idCore) != null)
                {
                    m_CoreList.GetCoreListItemById(item.coreData.idCore)
                        .SetSelectItem(CoreListItemSelectType.NotSelect);
                }

                m_IDMaterialCores.Remove(item.coreData.idCore);

                m_CoreEnchantMaterialInfoItem.RemoveMaterialCore(item.coreData.idCore);

                item.SetSelectItem(CoreListItemSelectType.NotSelect);
            }
            else if (m_IDMaterialCores.Count < Datatable.Inst.settingData.CoreMaxEnchantMaterial)
            {
                if (m_CoreList.GetCoreListItemById(item.coreData.idCore) != null)
                {
                    m_CoreList.GetCoreListItemById(item.coreData.idCore)
                        .SetSelectItem(CoreListItemSelectType.MaterialSelect);
                }

                m_IDMaterialCores.Add(item.coreData.idCore);

                m_CoreEnchantMaterialInfoItem.AddMaterialCore(m_IDBaseCore, item.coreData.idCore);

                item.SetSelectItem(CoreListItemSelectType.MaterialSelect);
            }
            else
            {
                return;
            }

            m_CoreList.SetIdSelect(m_IDBaseCore, m_IDMaterialCores);
        }

        InitUI();
    }

    public override void OnLongClickCoreItem(CoreList list, CoreListItem item)
    {
        m_CoreList = list;
        ShowLeftCoreInfoPopup(item.coreData);
    }

    private void InitSelect(bool isMoveToCore)
    {
        // Resets the list selection to the base only, then reloads the list in material mode keyed
        // to the base so it shows material candidates.
        m_CoreList.SetIdSelect(m_IDBaseCore);
        m_CoreList.Init(CoreListType.CoreEnchantMaterial, m_IDBaseCore);

        if (isMoveToCore)
            m_CoreList.MoveIDCore(m_IDBaseCore);

        InitUI();
    }

    private void OnClickMoveCoreButton(bool isNext)
    {
        ShowLeftCoreInfoPopup(m_CoreList.GetMoveCore(isNext));
    }

    private void ShowLeftCoreInfoPopup(GiantCoreData coreData)
    {
        if (m_LeftCoreInfoPopup != null)
        {
            // Popup already open, for example when moving with its next/previous buttons: update
            // its contents in place. The second argument is true when the core is not a selected
            // material.
            m_LeftCoreInfoPopup.MoveCoreUpdate(new object[] {coreData.idCore, !m_IDMaterialCores.Contains(coreData.idCore)});
            return;
        }

        // List scrolling stays off while the popup is open; the hide action turns it back on.
        m_CoreList.SetEnableScroll(false);
        m_LeftCoreInfoPopup = GlobalPopupManager.Inst
            .ShowPopup(m_LeftCoreInfoPopupPrefab, new object[] {coreData.idCore, !m_IDMaterialCores.Contains(coreData.idCore)})
            .SetOnChangeInfo(OnChangeInfo)
            .SetOnClickMoveButton(OnClickMoveCoreButton)
            .SetHidePopupAction(() =>
            {
                m_CoreList.SetEnableScroll(true);
                m_LeftCoreInfoPopup = null;
            });
    }

    public void OnClickEnchantButton()
    {
        // Clicks are ignored while m_CostButton.IsCheckBuffEvent is false.
        if (!m_CostButton.IsCheckBuffEvent)
            return;

        if (m_CostButton.IsEnable)
        {
            // If any material has isEnchantWarning, a confirm popup opens and DoEnchant runs only
            // on OK. The rank label is the UI text whose ID is 101300 plus the warning rank
            // setting.
            if (IsWarningMaterialCore())
            {
                SystemPopupManager.Inst
                    .ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.CORE_ENCHANT_RARE_CORE_MSG, Datatable.Inst.settingData.CoreSaleWarningEvo, Datatable.Inst.GetUIText((UITextEnum)(101300 + Datatable.Inst.settingData.CoreSaleWarningRank))))
                    .SetClickOKButtonAction(DoEnchant);
            }
            else
            {
                DoEnchant();
            }
        }
        else
        {
            // The button is disabled only when a selection is missing (see InitUI). The missing
            // base is reported before the missing material.
            if (!m_IsSelectedBaseCore)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_BASE_CORE_FORMAT_MSG, Datatable.Inst.GetUIText(UITextEnum.CORE_ENCHANT));
                return;
            }

            if (!m_IsSelectedMaterialCore)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_MATERIAL_CORE_FORMAT_MSG, Datatable.Inst.GetUIText(UITextEnum.CORE_ENCHANT));
                return;
            }
        }
    }

    public void OnClickBatchButton()
    {
        if (!m_IsSelectedBaseCore)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_BASE_CORE_FORMAT_MSG,
                Datatable.Inst.GetUIText(UITextEnum.CORE_ENCHANT));
            return;
        }

        // With the material list already full, the batch popup is not opened.
        if (m_IsMaxSelectedMaterialCores)
        {
            return;
        }

        // The popup receives the current material list and the base slot's data. Confirmed IDs
        // come back through OnClickBatchPopupConfirmButton.
        GlobalPopupManager.Inst
            .ShowPopup(m_CoreBatchPopupPrefab, new object[] {false, m_IDMaterialCores, m_BaseSlotItem.coreData})
            .SetOnConfirmButton(OnClickBatchPopupConfirmButton);
    }

    private void InitUI()
    {
        SetBaseSlot();

        // The material slot shows the most recently added material, or stays empty when there is
        // none.
        GiantCoreData data = null;
        if (m_IDMaterialCores.Count > 0)
            data = AccountDataStore.instance.GetCoreData(m_IDMaterialCores[m_IDMaterialCores.Count - 1]);

        m_MaterialSlotItem.SetSlotData(data)
            .SetOnClickSlot(OnClickMaterialSlotCoreItem)
            .SetOnLongClickSlot(OnLongClickMaterialSlotCoreItem)
            .SetOnClickCancelButton(OnCancelMaterialCoreItem);

        // At most one hint is active. Materials without a base would leave all three hidden, but
        // cancelling the base also clears the materials.
        m_BaseSelectObject.SetActive(!m_IsSelectedMaterialCore && !m_IsSelectedBaseCore);
        m_TarSelectObject.SetActive(!m_IsSelectedMaterialCore && m_IsSelectedBaseCore);
        m_SelectCompleteObject.SetActive(m_IsSelectedMaterialCore && m_IsSelectedBaseCore);

        // Shows the count, for example "3 / 5", and switches to the warning color at the maximum.
        m_MaterialCoreCountText.color = m_IDMaterialCores.Count >= Datatable.Inst.settingData.CoreMaxEnchantMaterial
            ? GlobalDataStore.Inst.GetGameColor(ColorType.Warning)
            : GlobalDataStore.Inst.GetGameColor(ColorType.Normal);
        m_MaterialCoreCountText.text = Giant.Util.GetStringBuilder()
            .AppendFormat("{0} / {1}", m_IDMaterialCores.Count, Datatable.Inst.settingData.CoreMaxEnchantMaterial).ToString();

        m_BatchButtonGrayScaleGroup.SetActive(!m_IsSelectedBaseCore || m_IsMaxSelectedMaterialCores);

        // Without both selections, the cost button is set to disabled with a zero Ether cost and
        // no buff event, and the rate info is left as it was.
        if (!m_IsSelectedBaseCore || !m_IsSelectedMaterialCore)
        {
            m_CostButton.SetEnableAndEnoughCostType(PlayerDataFieldType.Ether, false, 0, BUFF_EVENT.NONE);
            return;
        }

        var baseCoreData = AccountDataStore.instance.GetCoreData(m_IDBaseCore);
        m_CostIDItem = baseCoreData.enchantCostIDItem;
        m_CostValue = CalcEnchantCost();
        m_CostButton.SetEnoughCostType(m_CostIDItem, m_CostValue, BUFF_EVENT.CORE_ENCHANT_COST);
        m_RateInfo.SetData(baseCoreData);
    }

    private void HideCoreInfoPopup()
    {
        GlobalPopupManager.Inst.HidePopup(m_LeftCoreInfoPopupPrefab);
        GlobalPopupManager.Inst.HidePopup(m_RightCoreInfoPopupPrefab);
    }

    private bool IsWarningMaterialCore()
    {
        // Returns true at the first material flagged isEnchantWarning. IDs missing from the
        // inventory are skipped.
        for (var i = 0; i < m_IDMaterialCores.Count; i++)
        {
            var isLvMaxCore = AccountDataStore.instance.core.inventory.ContainsKey(m_IDMaterialCores[i]) &&
                              AccountDataStore.instance.core.inventory[m_IDMaterialCores[i]].isEnchantWarning;
            if (isLvMaxCore)
                return true;
        }

        return false;
    }

    private void DoEnchant()
    {
        if (m_CostButton.IsEnoughCost)
        {
            // Base and materials are cloned before the request so the result popup can compare
            // them with the account data after the server updates it.
            m_CoreEnchantResultPopupData = new CoreEnchantResultPopupData();

            m_CoreEnchantResultPopupData.beforeBaseData = new GiantCoreData().Clone(AccountDataStore.instance.GetCoreData(m_IDBaseCore));

            m_CoreEnchantResultPopupData.materialCoreDatas = new List<GiantCoreData>();
            for (var i = 0; i < m_IDMaterialCores.Count; i++)
            {
                var material = new GiantCoreData().Clone(AccountDataStore.instance.GetCoreData(m_IDMaterialCores[i]));
                m_CoreEnchantResultPopupData.materialCoreDatas.Add(material);
            }

            // The counter is reset and the result handler subscribed before the request is sent.
            // The handler is removed only in the result popup's hide action.
            m_EnchantEndCount = 0;
            GiantHandler.Inst.onCoreEnchantEndDelegate += OnReceiveCoreEnchantResult;
            GiantHandler.Inst.doEnchantCore(m_IDBaseCore, m_IDMaterialCores)
                .SetSuccessAction(OnCheckEnchantAllEnd);
        }
        else
        {
            // When the cost is not met, the button's default not-enough handling runs. The
            // material info panel is hidden in either case.
            m_CostButton.DefaultNotEnoughAction();
        }

        m_CoreEnchantMaterialInfoItem.Hide();
    }

    private int CalcEnchantCost()
    {
        // Adds one step cost per material, starting at the next enchant level and capping the
        // level at max-1 after each step. Example: enchant 3, max 5 and three materials charge for
        // levels 4, 5 and 5. After the second step the level goes to 5 and is capped back to 4, so
        // the third step charges level 5 again. The buff is applied once to the total.
        var coreData = AccountDataStore.instance.GetCoreData(m_IDBaseCore);
        var currentEnchant = coreData.enchant;
        var costValue = 0;

        for (var i = 0; i < m_IDMaterialCores.Count; i++)
        {
            costValue += Datatable.Inst.GetCoreEnchantCostValue(currentEnchant + 1, coreData.evo, coreData.rank);

            currentEnchant++;
            if (currentEnchant >= Datatable.Inst.settingData.CoreMaxEnchantLevel)
                currentEnchant = Datatable.Inst.settingData.CoreMaxEnchantLevel - 1;
        }

        return AccountDataStore.instance.GetCostValueByBuff(costValue, BUFF_EVENT.CORE_ENCHANT_COST);
    }

    private void SetBaseSlot()
    {
        // The slot is empty when the ID is not in the inventory, which includes 0 and a core that
        // no longer exists.
        GiantCoreData coreData = null;
        if (AccountDataStore.instance.core.inventory.ContainsKey(m_IDBaseCore))
            coreData = AccountDataStore.instance.GetCoreData(m_IDBaseCore);

        m_BaseSlotItem.SetSlotData(coreData)
            .SetOnLongClickSlot(OnLongClickBaseSlotCoreItem)
            .SetOnClickCancelButton(OnCancelBaseCoreItem);
    }

    #region Reward Popup Delegate

    /// <summary>
    /// Resets only the list highlights of the current materials. Callers clear the ID list
    /// themselves afterwards.
    /// </summary>
    private void ClearMaterialList()
    {
        for (var i = 0; i < m_IDMaterialCores.Count; i++)
        {
            if (m_CoreList.GetCoreListItemById(m_IDMaterialCores[i]) != null)
            {
                m_CoreList.GetCoreListItemById(m_IDMaterialCores[i])
                    .SetSelectItem(CoreListItemSelectType.NotSelect);
            }
        }
    }

    private void OnReceiveCoreEnchantResult(List<GiantCoreEnchantResult> results)
    {
        // Arrays are sized per result. A flag of 0 counts as a failed enchant. idCostItem ends up
        // holding the last result's item.
        m_CoreEnchantResultPopupData.isFailEnchants = new bool[results.Count];
        m_CoreEnchantResultPopupData.totalCostValue = 0;
        m_CoreEnchantResultPopupData.costValues = new List<int>();
        m_CoreEnchantResultPopupData.idCostItems = new List<int>();
        for (var i = 0; i < results.Count; i++)
        {
            var result = results[i];
            m_CoreEnchantResultPopupData.idCostItem = result.costItemID;
            m_CoreEnchantResultPopupData.isFailEnchants[i] = result.flag == 0;
            m_CoreEnchantResultPopupData.costValues.Add(result.costItemVal);
            m_CoreEnchantResultPopupData.idCostItems.Add(result.costItemID);
            m_CoreEnchantResultPopupData.totalCostValue += result.costItemVal;
        }

        OnCheckEnchantAllEnd();
    }

    private void OnCheckEnchantAllEnd()
    {
        m_EnchantEndCount++;

        // Whichever callback arrives first only counts; the second one continues.
        if (m_EnchantEndCount < ENCHANT_DELEGATE_COUNT)
            return;

        // The after-snapshot is taken once both callbacks have arrived, so it reflects the
        // finished enchant.
        m_CoreEnchantResultPopupData.afterBaseData = new GiantCoreData().Clone(AccountDataStore.instance.GetCoreData(m_IDBaseCore));

        GlobalPopupManager.Inst.ShowPopup(m_CoreEnchantResultPopupPrefab, new object[] {m_CoreEnchantResultPopupData})
            .SetHidePopupAction(() =>
            {
                // Runs when the player closes the result popup. It ends the enchant cycle and
                // clears the material highlights and IDs.
                m_EnchantEndCount = 0;
                GiantHandler.Inst.onCoreEnchantEndDelegate -= OnReceiveCoreEnchantResult;
                ClearMaterialList();
                m_IDMaterialCores.Clear();

                // If the base can no longer be used as a base, it is dropped and the list returns
                // to base mode. Otherwise the base stays and the list shows its material
                // candidates again.
                if (AccountDataStore.instance.GetEnableSelectCoreFlag(m_IDBaseCore,
                    CoreListType.CoreEnchantBase) != 0)
                {
                    m_IDBaseCore = 0;
                    m_CoreList.SetIdSelect(m_IDBaseCore);
                    m_CoreList.Init(CoreListType.CoreEnchantBase);
                }
                else
                {
                    m_CoreList.SetIdSelect(m_IDBaseCore);
                    m_CoreList.Init(CoreListType.CoreEnchantMaterial, m_IDBaseCore);
                }

                // The list scrolls back to the base only if the base is still selected.
                if (m_IDBaseCore != 0)
                {
                    m_CoreList.MoveIDCore(m_IDBaseCore);
                }

                InitUI();
            });
    }

    #endregion

    #region On click cancel button

    private void OnCancelBaseCoreItem()
    {
        if (!m_IsSelectedBaseCore)
            return;

        m_IDBaseCore = 0;

        // Passing false skips clearing the material highlights here, because the list is rebuilt
        // in base mode at the end of this method.
        if (m_IsSelectedMaterialCore)
        {
            OnCancelMaterialCoreItem(false);
        }
        else
        {
            InitUI();
            m_CoreList.SetIdSelect(m_IDBaseCore);
        }

        m_CoreEnchantMaterialInfoItem.Hide();
        m_CoreList.Init(CoreListType.CoreEnchantBase);
    }

    private void OnCancelMaterialCoreItem()
    {
        OnCancelMaterialCoreItem(true);
    }

    /// <summary>
    /// isUIInit true also clears the list highlights. False is passed when the caller rebuilds the
    /// list itself.
    /// </summary>
    private void OnCancelMaterialCoreItem(bool isUIInit)
    {
        if (!m_IsSelectedMaterialCore)
            return;

        if (isUIInit)
        {
            ClearMaterialList();
        }

        m_IDMaterialCores.Clear();
        m_CoreList.SetIdSelect(m_IDBaseCore);

        InitUI();
    }

    #endregion

    #region On Long Click core slot

    /// <summary>
    /// An empty base slot opens nothing.
    /// </summary>
    private void OnLongClickBaseSlotCoreItem(CoreSlotItem item)
    {
        if (item.coreData == null)
            return;

        // The info-change callback refreshes the base slot if the popup edits this core.
        GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, new object[] {item.coreData.idCore})
            .SetOnChangeInfo(OnChangeInfo);
    }

    private void OnClickMaterialSlotCoreItem(CoreSlotItem item)
    {
        ShowEnchantMaterialInfo();
    }

    private void OnLongClickMaterialSlotCoreItem(CoreSlotItem item)
    {
        ShowEnchantMaterialInfo();
    }

    private void ShowEnchantMaterialInfo()
    {
        if (!m_IsSelectedMaterialCore)
            return;

        // The core selection object is hidden while the panel is shown; OnEnchantMaterialItemHide
        // turns it back on.
        m_CoreSelectObject.SetActive(false);

        m_CoreEnchantMaterialInfoItem.Show(m_IDBaseCore, m_IDMaterialCores)
            .SetOnClickCoreListItem(OnClickMaterialInfoItemCoreListItem)
            .SetOnLongClickCoreListItem(OnLongClickMaterialInfoItemCoreListItem)
            .SetOnHide(OnEnchantMaterialItemHide);
    }

    private void OnEnchantMaterialItemHide()
    {
        m_CoreSelectObject.SetActive(true);
    }

    private void OnClickMaterialInfoItemCoreListItem(CoreListItem item)
    {
        // Clicks inside the material panel go through the same toggle and validation as clicks in
        // the list.
        OnClickCoreItem(m_CoreList, item);
    }

    private void OnLongClickMaterialInfoItemCoreListItem(CoreListItem item)
    {
        if (item.coreData == null)
            return;

        // Opened with false as its second argument and without an info-change callback, unlike the
        // base slot's popup.
        GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, new object[]{item.coreData.idCore, false});
    }

    #endregion

    private void OnChangeInfo(int idCore)
    {
        // Only a change to the selected base core needs a redraw, since the base slot shows that
        // core's data.
        if (m_IsSelectedBaseCore && m_IDBaseCore == idCore)
        {
            SetBaseSlot();
        }
    }

    private void OnClickBatchPopupConfirmButton(List<int> idSelectCores)
    {
        // Confirmed IDs are appended in the order the popup returns them. The list is then
        // reloaded with the new selection.
        m_IDMaterialCores.AddRange(idSelectCores);
        m_CoreList.SetIdSelect(m_IDBaseCore, m_IDMaterialCores);
        m_CoreList.Init(CoreListType.CoreEnchantMaterial, m_IDBaseCore);

        // The material panel is refreshed only when it is currently shown.
        if (m_CoreEnchantMaterialInfoItem.gameObject.activeInHierarchy)
        {
            m_CoreEnchantMaterialInfoItem.Show(m_IDBaseCore, m_IDMaterialCores);
        }

        InitUI();
    }
}

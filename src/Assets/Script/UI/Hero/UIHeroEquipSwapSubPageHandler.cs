/*
 * Runs a sub-page that swaps equipment between a source hero and a target hero of the same role.
 * SetData fills the source slot and either keeps the current target or resets it to an empty slot
 * for the source's role. Clicks on the empty target slot send the source id and the target id to a
 * registered callback, and the caller can then fill the target through SetSwapTargetHeroData.
 * OnClickBtnEquipSwap checks the target, the lock state and the cash, asks for confirmation and
 * then requests the swap. When the result popup closes, it refreshes the source, clears the target
 * and notifies the clear callback.
 */
using STDOTweenExtensions;

public class UIHeroEquipSwapSubPageHandler : UICharacterSubPageHandler
{
    [UnityEngine.SerializeField]
    private STPrefabGenerator m_SrcHeroPrefabGenerator;

    [UnityEngine.SerializeField]
    private STPrefabGenerator m_DstHeroPrefabGenerator;

    [UnityEngine.SerializeField]
    private UICostButtonLinker m_CostLinkerButton;

    [UnityEngine.SerializeField]
    private HeroEquipSwapResultPopup m_HeroEquipSwapResultPopupPrefab;

    /// <summary>
    /// Set by the owner through the two setters below; both are null-checked before use.
    /// </summary>
    private System.Action m_OnClearSwapTarget;
    private System.Action<int, int> m_OnClickSwapTargetSlot;
    private HeroEquipSwapSlotItem m_SrcHeroEquipSwapSlot;
    private HeroEquipSwapSlotItem m_DstHeroEquipSwapSlot;

    public override void SetData(HeroListItem item)
    {
        GiantHeroData heroData = item.GetHeroData();

        this.m_SrcHeroEquipSwapSlot = this.m_SrcHeroPrefabGenerator.Get<HeroEquipSwapSlotItem>();
        this.m_SrcHeroEquipSwapSlot.SetData(heroData);
        this.m_SrcHeroEquipSwapSlot.SetSelected(false);

        this.m_DstHeroEquipSwapSlot = this.m_DstHeroPrefabGenerator.Get<HeroEquipSwapSlotItem>();
        // A target that is already filled is kept only if it has the same role as the new source
        // and is a different hero; otherwise it is replaced with an empty slot of the source's
        // role.
        if (this.m_DstHeroEquipSwapSlot.HeroListItem != null)
        {
            GiantHeroData srcHeroData = this.m_SrcHeroEquipSwapSlot.HeroListItem.GetHeroData();
            GiantHeroData dstHeroData = this.m_DstHeroEquipSwapSlot.HeroListItem.GetHeroData();
            if(srcHeroData.role != dstHeroData.role || srcHeroData.idHero == dstHeroData.idHero)
            {
                this.m_DstHeroEquipSwapSlot = this.m_DstHeroPrefabGenerator.Get<HeroEquipSwapSlotItem>();
                this.m_DstHeroEquipSwapSlot.SetEmpty(heroData.role);
            }
        }
        else
        {
            // Only the empty-slot path wires the click handler, so clicking the empty slot is how
            // a target is requested.
            this.m_DstHeroEquipSwapSlot.SetEmpty(heroData.role).SetOnClickSlot(this.OnClickSlotItem);
        }
        this.UpdateUI();
    }
    public override void SetTargetSelected(bool value)
    {
        this.m_DstHeroEquipSwapSlot.SetSelected(value);
    }

    public override void SetSwapTargetHeroData(HeroListItem item)
    {
        GiantHeroData heroData = item.GetHeroData();

        this.m_DstHeroEquipSwapSlot = this.m_DstHeroPrefabGenerator.Get<HeroEquipSwapSlotItem>();
        this.m_DstHeroEquipSwapSlot.SetData(heroData);
        this.m_DstHeroEquipSwapSlot.SetSelected(true);
        this.UpdateUI();
    }

    public override void SetOnClearSwapTarget(System.Action onClearSwapTarget)
    {
        m_OnClearSwapTarget = onClearSwapTarget;
    }

    public override void SetOnClickSwapTargetSlotItem(System.Action<int, int> onClickTargetSlot)
    {
        m_OnClickSwapTargetSlot = onClickTargetSlot;
    }

    private void OnClickSlotItem()
    {
        if (this.m_OnClickSwapTargetSlot == null)
            return;

        // The target id is 0 when no target hero is set yet.
        if(this.m_DstHeroEquipSwapSlot.HeroListItem == null)
            this.m_OnClickSwapTargetSlot.Invoke(this.m_SrcHeroEquipSwapSlot.HeroListItem.GetID(), 0);
        else
            this.m_OnClickSwapTargetSlot.Invoke(this.m_SrcHeroEquipSwapSlot.HeroListItem.GetID(), this.m_DstHeroEquipSwapSlot.HeroListItem.GetID());

        this.UpdateUI();
    }

    public void OnClickBtnEquipSwap()
    {
        // Each guard below returns before the confirmation popup, so the swap cost is only offered
        // once a target exists, the source is unlocked and the cash check passes.
        if(this.m_DstHeroEquipSwapSlot.HeroListItem == null)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.POPUP_SELECT_SUMMON_HERO);
            return;
        }
        if(m_SrcHeroEquipSwapSlot.HeroListItem.GetHeroData().isLocked)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_HAVE_HERO);
            return;
        }
        if (!AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, Datatable.Inst.settingData.HeroEquipSwapCost))
            return;

        // The data is read now, so the nested callbacks use the heroes as they were when the
        // button was pressed.
        GiantHeroData srcHeroData = m_SrcHeroEquipSwapSlot.HeroListItem.GetHeroData();
        GiantHeroData dstHeroData = m_DstHeroEquipSwapSlot.HeroListItem.GetHeroData();

        SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.HERO_EQUIP_SWAP_CONFIRM, PlayerDataFieldType.Cash, Datatable.Inst.settingData.HeroEquipSwapCost)
            .SetClickOKButtonAction(() =>
            {
                GiantHandler.Inst.doEquipSwap(srcHeroData.idHero, dstHeroData.idHero)
                    .SetSuccessAction(() =>
                    {
                        GlobalPopupManager.Inst.ShowPopup(m_HeroEquipSwapResultPopupPrefab, srcHeroData, dstHeroData)
                            .SetHidePopupAction(() =>
                            {
                                // Runs only after a successful swap and the result popup closing:
                                // the source shows its new equipment and the target goes back to
                                // an empty, clickable slot for the same role.
                                m_SrcHeroEquipSwapSlot.UpdateData();
                                m_DstHeroEquipSwapSlot.SetEmpty(srcHeroData.role).SetOnClickSlot(OnClickSlotItem);
                                if (m_OnClearSwapTarget != null)
                                {
                                    m_OnClearSwapTarget.Invoke();
                                }
                                UpdateUI();
                            });
                    });
            });
    }

    private void UpdateUI()
    {
        bool isEnable = true;
        // For example, an unlocked source with no target disables the button; the cost is still
        // passed so it can be shown.
        if (m_SrcHeroEquipSwapSlot.HeroListItem.GetHeroData().isLocked || m_DstHeroEquipSwapSlot.HeroListItem == null)
            isEnable = false;

        m_CostLinkerButton.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, isEnable, Datatable.Inst.settingData.HeroEquipSwapCost);
    }
}

/*
 * Lets the player choose how many core inventory levels to buy at once and pays for them with
 * cash. When shown, the current level is read from the account and the target starts one level
 * above it. The minus, plus and max buttons move the target, and each move goes through UpdateUI,
 * which recomputes the slot gain and the summed cost. Extend checks the cash and sends the level
 * difference to the server, then closes on success.
 */
using AL;
using UnityEngine;

public class CoreInventoryExtendPopup : PopupUI
{
    [SerializeField]
    private UICostButtonLinker m_CostButtonLinker;

    [SerializeField]
    private STText m_ExtendInventoryText;

    private int m_ExtendCost;

    private int m_CurrentInventoryLevel;

    private int m_TargetInventoryLevel;

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup();
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    private void ShowPopup()
    {
        m_CurrentInventoryLevel = AccountDataStore.instance.core.level;
        m_TargetInventoryLevel = m_CurrentInventoryLevel + 1;
        UpdateUI();
    }

    public void OnClickCloseButton()
    {
        Hide();
    }

    public void OnClickMinusButton()
    {
        // Minus refuses to bring the target down to the current level, which keeps at least one
        // level selected.
        if (m_TargetInventoryLevel - 1 <= m_CurrentInventoryLevel)
        {
            return;
        }

        m_TargetInventoryLevel--;
        UpdateUI();
    }

    public void OnClickPlusButton()
    {
        // Plus stops at the last level present in the core inventory table.
        if (!Datatable.Inst.dtCoreInven.ContainsKey(m_TargetInventoryLevel + 1))
        {
            return;
        }

        m_TargetInventoryLevel++;
        UpdateUI();
    }

    public void OnClickMaxButton()
    {
        if (m_TargetInventoryLevel == Datatable.Inst.settingData.CoreMaxInvenLevel)
        {
            return;
        }

        m_TargetInventoryLevel = Datatable.Inst.settingData.CoreMaxInvenLevel;
        UpdateUI();
    }

    public void OnClickExtendButton()
    {
        if (!AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Cash, m_ExtendCost))
        {
            return;
        }

        // The request carries the number of levels to add, not the target level itself.
        GiantHandler.Inst.doCoreInventoryUP(m_TargetInventoryLevel - m_CurrentInventoryLevel)
            .SetSuccessAction(
            () =>
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_INVENTORY_EXTEND_MSG);
                Hide();
            });
    }

    private void UpdateUI()
    {
        // Shows the slot gain rather than the new total; e.g. 20 slots at the current level and 30
        // at the target shows 10.
        m_ExtendInventoryText.text = (Datatable.Inst.dtCoreInven[m_TargetInventoryLevel].SlotCount - Datatable.Inst.dtCoreInven[m_CurrentInventoryLevel].SlotCount).ToString();

        m_ExtendCost = CalcExtendCost();
        m_CostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Cash, true, m_ExtendCost);
    }

    private int CalcExtendCost()
    {
        var cost = 0;
        // Adds the cost of each level above the current one up to and including the target; e.g.
        // current 2 and target 4 add the costs of levels 3 and 4.
        for (var inventoryLevel = m_CurrentInventoryLevel + 1; inventoryLevel <= m_TargetInventoryLevel; inventoryLevel++)
        {
            cost += Datatable.Inst.dtCoreInven[inventoryLevel].CostItemVal;
        }

        return cost;
    }
}

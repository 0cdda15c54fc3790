/*
 * A tower detail subpage that shows the description, cooldown and level-up costs, and sends
 * level-up requests. UpdateControls fills in the text and calls CheckLevelUp. CheckLevelUp packs
 * the next level's nonzero costs into the first cost linkers and grays out the button when the
 * hall level requirement fails. OnClickBtn_LevelUp later reads those same linkers, so what it
 * sends depends on the last UpdateControls call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITowerSubPageHandler : UICharacterGrowthHandler
{
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Text m_SkillCooltimeText;
    [SerializeField]
    private UICostButtonLinker [] m_LevelUpCosts;
    [SerializeField]
    private STGrayScaleGroup m_LevelUpBtnGrayScaleGroup;
    [SerializeField]
    private Text m_TextNextLevelup;
    [SerializeField]
    private GameObject m_ObjectNextLevelup;
    
    // LevelUp
    public override void OnClickBtn_LevelUp()
    {
        // The grayscale group also serves as the hall level flag set in CheckLevelUp.
        if (m_LevelUpBtnGrayScaleGroup.active == true)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_HALL_LEVEL_LACK);
            return;
        }

        var isSent = true;
        var keyValuePairs = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>>();
        for (var i = 0; i < m_LevelUpCosts.Length; i++)
        {
            // Active linkers form an unbroken run from index 0 because CheckLevelUp fills them in
            // that order, so the first inactive one ends the list.
            if (!m_LevelUpCosts[i].gameObject.activeSelf)
                break;

            keyValuePairs.Add(new System.Collections.Generic.KeyValuePair<PlayerDataFieldType, int>(m_LevelUpCosts[i].GetCostType, m_LevelUpCosts[i].GetCostValue));
            if (m_LevelUpCosts[i].IsEnoughCost == false)
                isSent = false;
        }

        // If any cost falls short, the request goes out only after the player confirms the popup
        // listing all costs. That request passes 1 instead of the 0 used on the direct path.
        if (isSent == false)
        {
            SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), keyValuePairs).SetClickOKButtonAction(() =>
            {
                var result = GiantHandler.Inst.doLevelUpTower(m_TowerItem.GetID(), 1);
                result.SetSuccessAction(DoLevelUpResult);
            });
            return;
        }
        
        var normalResult = GiantHandler.Inst.doLevelUpTower(m_TowerItem.GetID(), 0);
        normalResult.SetSuccessAction(DoLevelUpResult);
    }
    
    protected override void UpdateControls()
    {
        // Without a tower, the controls are reset and base updates are skipped.
        if (m_TowerItem == null)
        {
            ResetControls();
            return;
        }

        base.UpdateControls();

        GiantTowerData towerData = m_TowerItem.GetTowerData();
        m_DescText.text = m_TowerItem.GetDesc();
        m_SkillCooltimeText.text = m_TowerItem.GetCooltimeString();

        CheckLevelUp(towerData);
    }

    private void CheckLevelUp(GiantTowerData data)
    {
        // Null or locked towers leave the cost linkers and the gray state as they were.
        if (data == null || data.isLocked) return;
        
        int nextLevel = data.level + 1;
        
        // Levels the table does not allow also leave the cost linkers unchanged.
        if(Datatable.Inst.IsPossibleLevelUp(CHARACTER_TYPE.TOWER, nextLevel))
        { 
            Datatable.TowerUpCost info = Datatable.Inst.dtTowerUpCost[nextLevel];
                
            // Cost
            int index = 0;
            
            // Zero costs are skipped so the shown costs stay contiguous. For example, values 0,
            // 500 and 20 fill slot 0 with item 1, fill slot 1 with item 2, and hide slot 2 onward.
            if (info.CostItemVal_0 > 0)
            {
                SetLevelUpCost(index, info.CostItemID_0, info.CostItemVal_0);
                index ++;
            }
            
            if (info.CostItemVal_1 > 0)
            {
                SetLevelUpCost(index, info.CostItemID_1, info.CostItemVal_1);
                index ++;
            }
            
            if (info.CostItemVal_2 > 0)
            {
                SetLevelUpCost(index, info.CostItemID_2, info.CostItemVal_2);
                index ++;
            }

            for (var i = index; i < m_LevelUpCosts.Length; i++)
            {
                m_LevelUpCosts[i].gameObject.SetActive(false);
            }

            // Grays the button when the hall level check fails, which later makes
            // OnClickBtn_LevelUp show the hall level message instead of sending a request.
            m_LevelUpBtnGrayScaleGroup.SetActive(DatatableExtensions.CheckEnableHallLevel(info) == false);
        }
    }

    private void SetLevelUpCost(int index, int idItem, int itemValue)
    {
        m_LevelUpCosts[index].gameObject.SetActive(true);
        m_LevelUpCosts[index].SetEnoughCostType(idItem, itemValue, BUFF_EVENT.NONE);
    }
    
    protected override void ResetControls()
    {
        base.ResetControls();
        m_LevelUpBtnObj.SetActive(false);
    }
}

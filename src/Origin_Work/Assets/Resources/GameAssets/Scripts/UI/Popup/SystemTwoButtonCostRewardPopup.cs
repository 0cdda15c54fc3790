/*
 * Shows a prompt listing resources the player still lacks, priced in cash on a cost button, with
 * OK and cancel actions. Show passes a list of resource type and amount pairs; ShowPopup fills one
 * cost linker per pair and sums the cash price. OK runs its action only when the cost button
 * reports enough cost, and the back button counts as cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SystemTwoButtonCostRewardPopup : SystemPopup
{
    protected Action m_ClickOKButtonDelegate;
    protected Action m_ClickCancelButtonDelegate;

    [UnityEngine.SerializeField]
    private UICostButtonLinker m_CostButtonItem;

    [UnityEngine.SerializeField]
    private UICostLinker[] m_ResourceCostLinker;

    public override void Show(params object[] values)
    {
        base.Show(values);
        
        if (values.Length > 2)
            ShowPopup((string)values[0], (List<KeyValuePair<PlayerDataFieldType, int>>)values[1], (string)values[2]);
    }

    private void ShowPopup(string bodyText, List<KeyValuePair<PlayerDataFieldType, int>> resourceList, string okButtonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = okButtonText;
        
        int cost = 0;
        
        // Walks the linker slots, not the list: pairs beyond the slot count are ignored and slots
        // without a pair are hidden. For example, with three slots and pairs whose needed counts
        // come out as 5 and 0, slot 0 shows 5, slots 1 and 2 are hidden, and the price is
        // GetBaseResourceCost(5).
        for (int i = 0; i < m_ResourceCostLinker.Length; i++)
        {
            if (i < resourceList.Count)
            {
                int needBaseResourceCount =
                    AccountDataStore.instance.GetNeedBaseResource(resourceList[i].Key, resourceList[i].Value);
                
                // A resource that needs nothing more is hidden and adds nothing to the price.
                if (needBaseResourceCount > 0)
                {
                    m_ResourceCostLinker[i].gameObject.SetActive(true);
                    m_ResourceCostLinker[i].SetCostTypeAndValue(resourceList[i].Key, needBaseResourceCount);

                    cost += Datatable.Inst.GetBaseResourceCost(needBaseResourceCount);
                }
                else
                {
                    m_ResourceCostLinker[i].gameObject.SetActive(false);
                }
            }
            else
            {
                m_ResourceCostLinker[i].gameObject.SetActive(false);
            }
        }
        
        m_CostButtonItem.SetEnoughCostType(PlayerDataFieldType.Cash, cost, BUFF_EVENT.NONE);
    }

    
    public SystemTwoButtonCostRewardPopup SetClickOKButtonAction(Action clickOKButtonAction)
    {
        if (null == clickOKButtonAction)
            m_ClickOKButtonDelegate = null;
        else
            m_ClickOKButtonDelegate += clickOKButtonAction;
        
        return this;
    } 

    public SystemTwoButtonCostRewardPopup SetClickCancelButtonAction(Action clickCancelButtonAction)
    {
        if (null == clickCancelButtonAction)
            m_ClickCancelButtonDelegate = null;
        else
            m_ClickCancelButtonDelegate += clickCancelButtonAction;
        
        return this;
    } 

    public override void OnClickButtonByBackButtonManager()
    {
        OnClickButton(1);
    }
    
    public override void OnClickButton(int index)
    {
        switch (index)
        {
            case 0:
                // Without enough cost the linker's default handling runs instead of the OK action;
                // the base click handling still follows in both cases.
                if (m_CostButtonItem.IsEnoughCost)
                {
                    CallAction(m_ClickOKButtonDelegate);
                }
                else
                {
                    m_CostButtonItem.DefaultNotEnoughAction();
                }
                break;
            case 1:
                CallAction(m_ClickCancelButtonDelegate);
                break;
        }
        
        base.OnClickButton(index);
    }
    
    protected override void ResetAction()
    {
        m_ClickOKButtonDelegate = null;
        m_ClickCancelButtonDelegate = null;
        
        base.ResetAction();
    }
} 

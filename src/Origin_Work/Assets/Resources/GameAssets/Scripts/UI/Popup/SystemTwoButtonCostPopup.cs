/*
 * Shows a confirmation with a cost button and OK and cancel actions. Show sets the body and OK
 * label and passes the cost, keyed either by an item id or by a player data field type, to the
 * cost button linker. The back button counts as cancel, and ResetAction clears both actions.
 */
using System;
using UnityEngine.UI;

public class SystemTwoButtonCostPopup : SystemPopup
{
    [UnityEngine.SerializeField]
    private UICostButtonLinker m_CostButtonItem;

    protected Action    m_ClickOKButtonDelegate;
    protected Action    m_ClickCancelButtonDelegate;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values.Length > 3)
        {
            // The runtime type of the second value picks the overload: a boxed int is read as an
            // item id, anything else is cast to PlayerDataFieldType. With exactly three values the
            // second is always cast to PlayerDataFieldType and the OK label is set to null.
            if (values[1].GetType() == typeof(int))
                ShowPopup((string)values[0], (int)values[1], (int)values[2], (string)values[3]);
            else
                ShowPopup((string)values[0], (PlayerDataFieldType)values[1], (int)values[2], (string)values[3]);
        }
        else if (values.Length > 2)
        {
            ShowPopup((string)values[0], (PlayerDataFieldType)values[1], (int)values[2], null);
        }
    }

    private void ShowPopup(string bodyText, PlayerDataFieldType costType, int cost, string okButtonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = okButtonText;
        m_CostButtonItem.SetEnoughCostType(costType, cost, BUFF_EVENT.NONE);
    }

    private void ShowPopup(string bodyText, int idItem, int cost, string okButtonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = okButtonText;
        m_CostButtonItem.SetEnoughCostType(idItem, cost, BUFF_EVENT.NONE);
    }

    public override void OnClickButtonByBackButtonManager()
    {
        // Index 1 is cancel, so the back button runs the cancel action.
        OnClickButton(1);
    }

    public SystemTwoButtonCostPopup SetClickOKButtonAction(Action clickOKButtonAction)
    {
        // Null clears the action and any other value is appended, so actions accumulate until
        // cleared.
        if (null == clickOKButtonAction)
            m_ClickOKButtonDelegate = null;
        else
            m_ClickOKButtonDelegate += clickOKButtonAction;
        
        return this;
    } 

    public SystemTwoButtonCostPopup SetClickCancelButtonAction(Action clickCancelButtonAction)
    {
        if (null == clickCancelButtonAction)
            m_ClickCancelButtonDelegate = null;
        else
            m_ClickCancelButtonDelegate += clickCancelButtonAction;
        
        return this;
    } 
  
    public override void OnClickButton(int index)
    {
        switch (index)
        {
            case 0:
                CallAction(m_ClickOKButtonDelegate);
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

/*
 * Shows a message with OK and cancel buttons and runs the action bound to whichever is clicked.
 * Show takes the body text and up to two button labels; the Set methods accumulate actions, a null
 * argument clears them, and ResetAction clears both. The back button counts as cancel.
 */
using System;

public class SystemTwoButtonPopup : SystemPopup
{
    protected Action m_ClickOKButtonAction;
    protected Action m_ClickCancelButtonAction;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        // Labels not given are set to null, so one value fills only the body; with no values no
        // text changes.
        if (values.Length > 2)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2]);
        }
        else if (values.Length > 1)
        {
            ShowPopup((string)values[0], (string)values[1], null);
        }
        else if (values.Length > 0)
        {
            ShowPopup((string)values[0], null, null);
        }
    }

    private void ShowPopup(string bodyText, string okButtonText, string cancelButtonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = okButtonText;
        m_ButtonTexts[1].text = cancelButtonText;
    }

    public override void OnClickButtonByBackButtonManager()
    {
        OnClickButton(1);
    }

    public SystemTwoButtonPopup SetClickOKButtonAction(Action clickOKButtonAction)
    {
        if (null == clickOKButtonAction)
            m_ClickOKButtonAction = null;
        else
            m_ClickOKButtonAction += clickOKButtonAction;
        
        return this;
    } 

    public SystemTwoButtonPopup SetClickCancelButtonAction(Action clickCancelButtonAction)
    {
        if (null == clickCancelButtonAction)
            m_ClickCancelButtonAction = null;
        else
            m_ClickCancelButtonAction += clickCancelButtonAction;
        
        return this;
    } 
  
    public override void OnClickButton(int index)
    {
        // Index 0 is OK and 1 is cancel; any other index runs only the base handling.
        switch (index)
        {
            case 0:
                CallAction(m_ClickOKButtonAction);
                break;
            case 1:
                CallAction(m_ClickCancelButtonAction);
                break;
        }
        
        base.OnClickButton(index);
    }
    
    protected override void ResetAction()
    {
        m_ClickOKButtonAction = null;
        m_ClickCancelButtonAction = null;

        base.ResetAction();
    }
}

/*
 * Shows a titled message with OK and cancel buttons, each bound to its own action. Show fills the
 * title, body and button labels from its arguments; the Set methods build up the actions,
 * OnClickButton invokes the one for the clicked index before the base handling, and ResetAction
 * clears both.
 */
using System;
using UnityEngine.UI;

public class SystemTitleTwoButtonPopup : SystemPopup
{
    [UnityEngine.SerializeField]
    private Text m_TitleText;
    
    protected Action    m_ClickOKButtonDelegate;
    protected Action    m_ClickCancelButtonDelegate;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        // Four values also set the cancel label; with three it is set to null; fewer than three
        // leave all texts as they were.
        if (values.Length > 3)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2], (string)values[3]);
        }
        else if (values.Length > 2)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2], null);
        }
    }

    private void ShowPopup(string title, string desc, string okBtn, string cancelBtn)
    {
        m_TitleText.text = title;
        m_BodyTexts.text = desc;
        m_ButtonTexts[0].text = okBtn;
        m_ButtonTexts[1].text = cancelBtn;
    }

    protected override void ResetAction()
    {
        m_ClickOKButtonDelegate = null;
        m_ClickCancelButtonDelegate = null;
        base.ResetAction();
    }

    public SystemTitleTwoButtonPopup SetClickOKButtonAction(Action clickOKButtonAction)
    {
        // Null clears the action; any other value is added to the multicast delegate, so two calls
        // with different actions make a click run both.
        if (null == clickOKButtonAction)
            m_ClickOKButtonDelegate = null;
        else
            m_ClickOKButtonDelegate += clickOKButtonAction;
        
        return this;
    } 
    
    public SystemTitleTwoButtonPopup SetClickCancelButtonAction(Action clickCancelButtonAction)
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
}

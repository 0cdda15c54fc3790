/*
 * Shows a titled message with one button and runs a caller-supplied action when that button is
 * clicked. Callers pass title, body and optional button text to Show, then chain
 * SetClickButtonAction; ResetAction drops the action.
 */
using System;
using UnityEngine.UI;
using STExtensions;

public class SystemTitleOneButtonPopup : SystemPopup
{
    [UnityEngine.SerializeField]
    protected Text m_TitleText;

    protected Action	m_ClickButtonAction;
    
    public override void Show(params object[] values)
    {
        base.Show(values);
        
        // Three values fill title, body and button; two leave the button text empty; fewer change
        // no text.
        if (values.Length > 2)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2]);
        }
        else if (values.Length > 1)
        {
            ShowPopup((string)values[0], (string)values[1], string.Empty);
        }
    }

    private void ShowPopup(string title, string bodyText, string buttonText)
    {
        m_TitleText.text = title;
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = buttonText;
    }

    /// <summary>
    /// 버튼 클릭 Action 설정하기
    /// </summary>
    public SystemTitleOneButtonPopup SetClickButtonAction(Action clickButtonAction)
    {
        m_ClickButtonAction = m_ClickButtonAction.AppendOrClear(clickButtonAction);
        return this;
    }
    
    public override void OnClickButton(int index)
    {
        // The action runs before the base click handling.
        CallAction(m_ClickButtonAction);
        
        base.OnClickButton(index);
    }

    protected override void ResetAction()
    {
        m_ClickButtonAction = null;
        
        base.ResetAction();
    }
}

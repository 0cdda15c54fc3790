// -------------------------------------------------------------
// 일반 팝업
// 버튼 1개
// - 확인
// -------------------------------------------------------------

using System;
using STExtensions;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SystemOneButtonPopup ]]
public class SystemOneButtonPopup : SystemPopup
{
    /// <summary>
    /// Run before the base index callback on each click, then cleared by ResetAction when Hide
    /// runs.
    /// </summary>
    protected Action m_ClickButtonAction = null;

    #region [[ Override SystemPopup ]]

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Two values set the body and button label; a single value sets the body and leaves the
        // button label empty.
        if( values.Length > 1)
        {
            ShowPopup((string)values[0], (string)values[1]);
        }
        else if(values.Length > 0)
        {
            ShowPopup((string)values[0], string.Empty);
        }
    }

    #endregion

    #region [[ function ]]
    void ShowPopup(string bodyText, string buttonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = buttonText;

    }

    public SystemOneButtonPopup SetClickButtonAction(Action clickButtonAction)
    {
        // Combined through AppendOrClear on the existing delegate; registrations last only until
        // the next Hide resets them.
        m_ClickButtonAction = m_ClickButtonAction.AppendOrClear(clickButtonAction);
        return this;
    }

    /// <summary>
    /// Its own action runs first, then the base runs the index callback and hides, which clears
    /// both.
    /// </summary>
    public override void OnClickButton(int index)
    {
        CallAction(m_ClickButtonAction);
        base.OnClickButton(index);
    }

    protected override void ResetAction()
    {
        m_ClickButtonAction = null;
        base.ResetAction();
    }
    #endregion
}

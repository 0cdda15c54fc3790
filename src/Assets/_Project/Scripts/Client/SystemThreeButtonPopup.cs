// -------------------------------------------------------------
// 일반 팝업
// 버튼 3개
// - 확인
// - 취소
// - 기타
// -------------------------------------------------------------

using System;
using UnityEngine;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SystemThreeButtonPopup ]]
public class SystemThreeButtonPopup : SystemPopup
{
    #region [[ Variables ]]
    protected Action m_ClickOKButtonAction = null;
    protected Action m_ClickCancelButtonAction = null;
    protected Action m_ClickMoreButtonAction = null;
    #endregion

    #region [[ Override SystemPopup ]]

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Labels are set only with at least four values: body, OK, cancel and extra.
        if (values.Length > 3)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2], (string)values[3]);
        }

    }

    void ShowPopup(string bodyText, string okButtonText, string cancelButtonText, string moreButtonText)
    {
        m_BodyTexts.text = bodyText;
        m_ButtonTexts[0].text = okButtonText;
        m_ButtonTexts[1].text = cancelButtonText;
        m_ButtonTexts[2].text = moreButtonText;
    }

    public override void OnClickButtonByBackButtonManager()
    {
        // The back button counts as a press on button 1, so it runs the cancel action rather than
        // OK.
        OnClickButton(1);
    }
    #endregion

    #region [[ functions ]]
    
    /// <summary>
    /// Passing null clears the action; any other value is added to the multicast delegate, so
    /// repeated calls stack until Hide resets them.
    /// </summary>
    public SystemThreeButtonPopup SetClickOKButtonAction(Action clickOKButtonAction)
    {
        if (clickOKButtonAction == null)
        {
            m_ClickOKButtonAction = null;
            return this;
        }
        m_ClickOKButtonAction += clickOKButtonAction;

        return this;
    }
    public SystemThreeButtonPopup SetClickCancelButtonAction(Action clickCancelButtonAction)
    {

        if (clickCancelButtonAction == null)
        {
            m_ClickCancelButtonAction = null;
            return this;
        }
        m_ClickCancelButtonAction += clickCancelButtonAction;
     
        return this;
    }
    
    public SystemThreeButtonPopup SetClickMoreButtonAction(Action clickMoreButtonAction)
    {

        if (clickMoreButtonAction == null)
        {
            m_ClickMoreButtonAction = null;
            return this;
        }
        m_ClickMoreButtonAction += clickMoreButtonAction;

        return this;
    }

    /// <summary>
    /// Indexes 0, 1 and 2 run the OK, cancel and extra actions; any other index runs none of them
    /// but still reaches the base callback and hides.
    /// </summary>
    public override void OnClickButton(int index)
    {
        switch (index)
        {
            case 0:
                CallAction(m_ClickOKButtonAction);
                break;
            case 1:
                CallAction(m_ClickCancelButtonAction);
                break;
            case 2:
                CallAction(m_ClickMoreButtonAction);
                break;
        }
        base.OnClickButton(index);
    }

    /// <summary>
    /// Clears all three button actions, then the base index callback.
    /// </summary>
    protected override void ResetAction()
    {
        m_ClickOKButtonAction = null;
        m_ClickCancelButtonAction = null;
        m_ClickMoreButtonAction = null;
        base.ResetAction();
    }

    #endregion
}

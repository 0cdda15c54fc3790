/*
 * Popup that asks the user to type a confirmation code before the account reset runs. The caller
 * supplies the reset action through SetClickOkButton, which returns the popup so calls can be
 * chained. The delete button compares the input with a text-table string and either runs that
 * action or shows a wrong-code message.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 설정 - 회원정보 초기화 팝업
/// </summary>
public class ResetAccountPopup : PopupUI
{
    #region SerializeField
    [SerializeField]
    InputField m_InputField = null;
    #endregion

    #region Private Fields
    Action m_DeleteAction = null;
    #endregion

    #region Base Methods
    public override void Show(params object[] values)
    {
        base.Show(values);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }
    #endregion

    #region On Methods
    public ResetAccountPopup SetClickOkButton(Action action)
    {
        m_DeleteAction = action;
        return this;
    }

    public void OnClickBtnDelete()
    {
        string compareCode = Datatable.Inst.GetUIText(UITextEnum.SETTING_ACCOUNT_DELETE);
        // A match does not hide the popup; closing it is left to the action or to OnClickBtnHide.
        if (m_InputField.text.CompareTo(compareCode) == 0)
        {
            m_DeleteAction?.Invoke();
        }
        else
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.SETTING_INPUT_WRONG_CODE);
        }
    }

    public void OnClickBtnHide()
    {
        Hide();
    }
    #endregion
}

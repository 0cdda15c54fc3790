/*
 * Asks the player to confirm an account change and reports the choice through a callback. Show
 * fills the description and stores the Action<bool> from the first argument. The Yes and No
 * buttons call it with true or false and then hide the popup.
 */
using System;
using UnityEngine;

public class ChangeAccountAlertPopup : PopupUI
{
    [SerializeField]
    private STText m_TextDesc;

    #region Method

    private Action<bool> m_Action;

    /// <summary>
    /// Popup 보여주기
    /// </summary>
    /// <param name="values"></param>
    public override void Show(params object[] values)
    {
        base.Show(values);

        InitUI();

        // A null first argument leaves the callback from an earlier Show in place.
        if(values.Length > 0 && !ReferenceEquals(values[0], null))
        {
            m_Action = (Action<bool>)values[0];
        }

        CompleteShowAnimation();
    }

    /// <summary>
    /// Popup 숨기기
    /// </summary>
    /// <param name="values"></param>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    #endregion

    public void OnClickBtnYes()
    {
        m_Action(true);
        Hide();
    }

    public void OnClickBtnNo()
    {
        m_Action(false);
        Hide();
    }

    public void InitUI()
    {
        m_TextDesc.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_CHANGE_ACCOUNT_ALERT_DESC_AOS);
    }

}

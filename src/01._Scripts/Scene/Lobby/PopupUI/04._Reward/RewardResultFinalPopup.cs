/*
 * Ends a reward flow with either a full-screen touch area or a button row, chosen by the first
 * Show argument. The one-more button appears only when a one-more action is passed. Touch, close
 * and the back button all run the caller's hide action, and one-more runs the other action. Hide
 * defers HidePopup through Global's task queue. Tutorial triggers are checked only when the button
 * row was shown.
 */
using System;
using UnityEngine;

public class RewardResultFinalPopup : PopupUI
{
    [SerializeField] GameObject m_TouchScreenObj;
    [SerializeField] GameObject m_BtnsObj;
    [SerializeField] GameObject m_OneMoreBtnObj;

    private Action m_OnClickOneMoreAction;
    private Action m_OnHideAction;

    /// <summary>
    /// Returning false keeps the back button manager from hiding the popup itself; the hide action
    /// decides. It needs a prior Show that set m_OnHideAction.
    /// </summary>
    public override bool WillHidePopupByBackButtonManager()
    {
        m_OnHideAction();

        return false;
    }
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        // With fewer than three values, the previous actions stay in place.
        if (values != null && values.Length >= 3)
        {
            ShowPopup((bool)values[0], (Action)values[1], (Action)values[2]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        Global.Inst.PushTask(HidePopup);
    }

    private void ShowPopup(bool isContinue, Action onClickOneMoreAction, Action onHideAction)
    {
        m_TouchScreenObj.SetActive(isContinue);
        m_BtnsObj.SetActive(!isContinue);
        // A null one-more action hides the button, so OnClickBtn_OneMore is not reachable without
        // one.
        m_OneMoreBtnObj.SetActive(onClickOneMoreAction != null);
        m_OnClickOneMoreAction = onClickOneMoreAction;
        m_OnHideAction = onHideAction;
            
        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();

        // activeSelf mirrors the !isContinue chosen in ShowPopup.
        if (m_BtnsObj.activeSelf)
        {
            UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.HERO_NUMBER, EVENT_TRIGGER.HERO_SUMMONED, EVENT_TRIGGER.BUY_COUNT_GOTCHA);
        }
    }

    public void OnClickBtn_TouchScreen()
    {
        m_OnHideAction();
    }

    public void OnClickBtn_Close()
    {
        m_OnHideAction();
    }

    public void OnClickBtn_OneMore()
    {
        m_OnClickOneMoreAction();
    }
}

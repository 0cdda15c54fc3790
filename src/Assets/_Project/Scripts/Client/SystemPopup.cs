// -------------------------------------------------------------
// 전체적으로 쓰일 상속클래스
// -------------------------------------------------------------

using System;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SystemPopup ]]
public class SystemPopup : PopupUI
{
    [SerializeField]
    protected Text m_BodyTexts;
    
    /// <summary>
    /// Button labels by index; subclasses write index 0 and, for three buttons, indexes 1 and 2.
    /// </summary>
    [SerializeField]
    protected Text[] m_ButtonTexts;

    // 콜백 함수 ( 각각의 버튼에 넣을 인덱스 )
    protected Action<int> m_ClickButtonWithIndexAction = null;

    #region [[ Override PopupUI ]]

    public override void Show(params object[] values)
    {
        base.Show(values);
        CompleteShowAnimation();
    }

    /// <summary>
    /// Callbacks are cleared on every hide, so each showing needs its callbacks registered again.
    /// </summary>
    public override void Hide(params object[] values)
    {
        base.Hide(values);
        ResetAction();
        CompleteHideAnimation();
    }

    /// <summary>
    /// The back button is handled as a button press instead of a plain hide, so the matching
    /// callback still runs.
    /// </summary>
    public override void HidePopupByBackButtonManager()
    {
        OnClickButtonByBackButtonManager();
    }

    #endregion

    #region [[ 함수 ]]

    /// <summary>
    /// Returns this cast to the requested type for chaining; the cast fails if the instance is not
    /// of that type.
    /// </summary>
    public TypeName SetClickButtonAction<TypeName>(Action<int> clickButtonAction) where TypeName : SystemPopup
    {
        m_ClickButtonWithIndexAction = m_ClickButtonWithIndexAction.AppendOrClear(clickButtonAction);
        return (TypeName)this;
    }

    public virtual void OnClickButtonByBackButtonManager()
    {
        // By default the back button counts as a press on button 0.
        OnClickButton(0);
    }

    /// <summary>
    /// The index callback runs before Hide, since Hide calls ResetAction and would clear it.
    /// </summary>
    public virtual void OnClickButton(int index)
    {
        CallAction(m_ClickButtonWithIndexAction, index);
        Hide();
    }

    /// <summary>
    /// Overrides clear their own delegates and then call this, so the base delegate is always
    /// cleared as well.
    /// </summary>
    protected virtual void ResetAction()
    {
        m_ClickButtonWithIndexAction = null;
    }

    /// <summary>
    /// Each overload skips a null delegate, so buttons without callbacks still close the popup.
    /// </summary>
    protected void CallAction(Action action)
    {
        if (action == null)
            return;
        else
            action();
    }

    protected void CallAction<TypeName>(Action<TypeName> action, TypeName value)
    {
        if (action == null)
            return;
        else
            action(value);
    }

    protected void CallAction<TypeName1, TypeName2>(Action<TypeName1, TypeName2> action, TypeName1 value1, TypeName2 value2)
    {
        if (action == null)
            return;
        else
            action(value1, value2);
    }


    #endregion
}

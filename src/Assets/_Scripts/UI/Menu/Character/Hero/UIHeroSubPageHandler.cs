/*
 * Base class for the hero sub-pages: it keeps the selected hero's data, the page's type id and the
 * callbacks set by the owner, and the close button reports this page's type to the registered
 * close callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSubPageHandler : UICharacterSubPageHandler
{
    protected System.Action m_OnUpdateAction;
    protected System.Action<int> m_OnClickCloseBtnAction;
    protected GiantHeroData m_HeroData;
    protected int m_SubPageType;

    public override void SetData(HeroListItem item)
    {
        m_HeroData = item.GetHeroData();
    }

    public override void SetSubPageType(int type)
    {
        m_SubPageType = type;
    }

    public override void SetOnClickCloseBtnAction(System.Action<int> action)
    {
        m_OnClickCloseBtnAction = action;
    }

    public void OnClickCloseBtn()
    {
        // Does nothing if no close callback was registered.
        m_OnClickCloseBtnAction?.Invoke(m_SubPageType);
    }

    public void SetOnUpdateAction(System.Action action)
    {
        m_OnUpdateAction = action;
    }
}

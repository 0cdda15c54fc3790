/*
 * One notice title in a list; a tap asks the owning NoticeMainPopup to show the stored notice.
 * SetData must run before any tap.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeListItem : STScrollRectItem
{
    [SerializeField] private Text m_TitleText;
    SingPlatformHandler.NoticeData m_NoticeData;
    NoticeMainPopup m_Parent;

    public void SetData( NoticeMainPopup main, SingPlatformHandler.NoticeData Data )
    {
        m_Parent = main;
        m_NoticeData = Data;

        m_TitleText.text = Data.title;
    }

    public void OnClickNotice( )
    {
        m_Parent.ShowNotice( m_NoticeData );
    }
}

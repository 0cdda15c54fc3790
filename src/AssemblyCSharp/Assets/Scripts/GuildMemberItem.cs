/*
 * A scroll list row for one guild member. SetData stores the member id and data. When the data
 * isn't null, it fills the name, level, grade label and points, plus the time since the last
 * action, but only for the viewer's own guild. It also swaps the background and icon by authority.
 * Clicking passes the row itself to the registered callback, so the handler can read IDMember and
 * MemberData.
 */
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class GuildMemberItem : STScrollRectItem
{
	[SerializeField]	STText	m_TextUserName 		= null;

	[SerializeField]	STText	m_TextUserGrade 	= null;

	[SerializeField]	STText	m_TextLevel 		= null;

	[SerializeField]	STText	m_TextGuildPoint 	= null;

	[SerializeField]	STText	m_TextGuildTotalPoint 	= null;

	[SerializeField]	STText	m_TextVisitTime 	= null;

	[SerializeField]
	GameObject					m_BgImage			= null;

	[SerializeField]
	GameObject					m_MasterBgImage		= null;

	[SerializeField]
	GameObject					m_MasterIcon		= null;
	System.Action<GuildMemberItem> m_OnClickItemAction;

	public long				IDMember	{ get { return m_IDMember; } }
	public GuildMemberData	MemberData	{ get { return m_MemberData; } }
	long					m_IDMember;

	GuildMemberData			m_MemberData;

	public void	SetOnClickBtnItemAction( System.Action<GuildMemberItem> action )
	{
		m_OnClickItemAction = m_OnClickItemAction.AppendOrClear( action );
	}

	public void SetData( long idMember, GuildMemberData memberData, bool isMyGuild )
	{
		m_IDMember 		= idMember;
		m_MemberData 	= memberData;

		// With null data only the id and data fields change. The texts and images keep their
		// previous contents.
		if ( memberData != null )
		{
			m_TextUserName.text 	  	= memberData.GetNickname();
			m_TextLevel.text 		  	= memberData.level.ToString();
			m_TextUserGrade.text 	  	= GuildInfoPopup.GetGuildAuthorityString( memberData.authority );
			m_TextGuildPoint.text 	  	= memberData.point.ToString();
			m_TextGuildTotalPoint.text 	  	= memberData.totalPoint.ToString();
			m_TextVisitTime.text	  	= isMyGuild ? Giant.Util.GetBeforeTimeString( memberData.lastActionTime ) : string.Empty;

			// Authority 0 or 1 shows the master background and icon. Any other value shows the
			// plain background, so reusing the row never leaves both visible.
			if ( memberData.authority == 0 || memberData.authority == 1 )
			{
				m_BgImage.SetActive( false );
				m_MasterBgImage.SetActive( true );
				m_MasterIcon.SetActive( true );
			}
			else
			{
				m_BgImage.SetActive( true );
				m_MasterBgImage.SetActive( false );
				m_MasterIcon.SetActive( false );
			}
		}
	}

    public void OnClickBtn_Item()
    {
        if ( m_OnClickItemAction != null )
            m_OnClickItemAction( this );
    }
}

/*
 * A scroll list row for one guild. SetData stores the GuildInfoData and fills the name, level,
 * join method label and member count from it. Clicking the row passes that same stored data to the
 * registered callback.
 */
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class GuildListItem : STScrollRectItem
{
	[SerializeField]
	private Text	m_TextGuildName;

	[SerializeField]
	private Text	m_TextGuildLevel;

	[SerializeField]
	private Text	m_TextMemberCount;

	[SerializeField]
	private Text	m_TextJoinMethod;

	private System.Action<GuildInfoData>	m_OnClickItemAction;

	private string		m_IDGuild;
    private GuildInfoData	m_GuildInfoData;
    public void SetData(GuildInfoData data)
    {
		m_GuildInfoData = data;

		UpdateUI();
    }

	private void UpdateUI()
	{
		m_TextGuildName.text = m_GuildInfoData.name;
		m_TextGuildLevel.text = m_GuildInfoData.level.ToString();
		m_TextJoinMethod.text = GuildInfoPopup.GetJoinMethodString( (GuildJoinMehod)m_GuildInfoData.joinMethod );
		// Shows current members over the maximum; for example, 12 and 30 give "12 / 30".
		m_TextMemberCount.text = AL.Util.StringFormat( "{0} / {1}", m_GuildInfoData.memberCount, m_GuildInfoData.maxHeadCount );
	}

	public void SetOnClickItem( System.Action<GuildInfoData> onClickItemAction )
	{
		m_OnClickItemAction = m_OnClickItemAction.AppendOrClear( onClickItemAction );
	}

	public void	OnClickItemList()
	{
		// Clicks made before any handler is registered do nothing.
		if ( m_OnClickItemAction != null )
			m_OnClickItemAction( m_GuildInfoData );
	}
}

/*
 * Writes an enemy giant owner's level, guild role text from
 * GuildInfoPopup.GetGuildAuthorityString, and nickname into three labels.
 */
using UnityEngine;

public class GuildEnemyUserItem : MonoBehaviour
{
	[SerializeField] private STText m_LevelText;
	[SerializeField] private STText m_GuildJobText;
	[SerializeField] private STText m_NicknameText;

	public void SetData(int level, int authority, string nickname)
	{
		m_LevelText.text = level.ToString();
		m_GuildJobText.text = GuildInfoPopup.GetGuildAuthorityString(authority);
		m_NicknameText.text = nickname;
	}
}

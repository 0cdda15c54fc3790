/*
 * Shows a level number and a name, and, when an authority text is assigned, a guild role label.
 */
using UnityEngine;

public class NameLevelInfoItem : MonoBehaviour
{
    [SerializeField] private STText m_LevelText;
    [SerializeField] private STText m_NameText;
    [SerializeField] private STText m_GuildAuthority;
    
    public void SetData(int level, string name)
    {
        m_LevelText.text = level.ToString();
        m_NameText.text = name;
    }

    public void SetGuildAuthority(GuildAuthority guildAuthority)
    {
        // Without an assigned authority text this does nothing. The enum goes to GuildInfoPopup as
        // its int value.
        if (m_GuildAuthority != null)
        {
            m_GuildAuthority.text = GuildInfoPopup.GetGuildAuthorityString((int)guildAuthority);
        }
    }
}

/*
 * A defense-log row that adds to the base log row a 1-based index, the enemy guild's level and
 * name, and a marker when the log's guild id is the player's own guild.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildDefenseLogListItem : GuildBattleLogListItem
{
    [SerializeField]
    private STText m_IndexText;
    [SerializeField]
    private STPrefabGenerator m_GuildItemGenerator;
    [SerializeField]
    private GameObject m_MyObject;


    private NameLevelInfoItem m_EnemyGuildItem;

    public void SetData(GuildBattleLogData data, long serverTime, int index)
    {
        base.SetData(data, serverTime, false);

        MakeItem();
        m_IndexText.text = index.ToString();
        m_EnemyGuildItem.SetData(data.guildLevel, data.guildName);
        m_MyObject.SetActive(AccountDataStore.instance.IsOurGuild(data.gid));
    }

    private void MakeItem()
    {
        // The name/level item is generated on the first SetData and reused afterwards.
        if (m_EnemyGuildItem != null)
            return;
        
        m_EnemyGuildItem = m_GuildItemGenerator.Get<NameLevelInfoItem>();
    }
}

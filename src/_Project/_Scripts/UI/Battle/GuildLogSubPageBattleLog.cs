/*
 * Fills a recycled scroll list with guild battle logs each time the object is enabled; m_isAttack
 * chooses the attack or the defense log list from AccountDataStore. Server time is read once per
 * Init, so every row's relative time uses the same moment.
 */
using UnityEngine;

public class GuildLogSubPageBattleLog : MonoBehaviour
{
	[SerializeField] private GameObject m_EmptyObject;
	[SerializeField] private STDynamicScrollRect m_ScrollRect;
	[SerializeField] private GuildBattleLogListItem m_GuildBattleLogListItemPrefab;
	[SerializeField] private bool m_isAttack;

	private long m_ServerTime;

	private void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		var logs = m_isAttack ? AccountDataStore.instance.guildBattleAttackLogs : AccountDataStore.instance.guildBattleDefenseLogs;
		m_ServerTime = GiantHandler.Inst.serverTime;

		m_ScrollRect.Clear();
		m_ScrollRect.InitList(logs.Count,
			(index, item) =>
			{
				return MakeItem(index, (GuildBattleLogListItem)item, logs[index]);
			});

		// The empty marker shows only when there are no logs.
		m_EmptyObject.SetActive(logs.Count <= 0);
	}

	/// <summary>
	/// An active row already bound to this index is returned unchanged; otherwise a new or recycled
	/// row is filled.
	/// </summary>
	private GuildBattleLogListItem MakeItem(int index, GuildBattleLogListItem item, GuildBattleLogData data)
	{
		if (item == null)
		{
			item = m_ScrollRect.GetReuseItem(m_GuildBattleLogListItemPrefab);
		}
		else if (item.IsActive() && item.idItemInitData == index)
		{
			return item;
		}

		item.SetData(data, m_ServerTime, m_isAttack);

		return item;
	}

}

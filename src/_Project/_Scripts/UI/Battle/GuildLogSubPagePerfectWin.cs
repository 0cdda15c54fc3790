/*
 * Lists perfect-win logs from AccountDataStore.instance.guildBattleFullyLogs in a recycled scroll
 * list on every enable, showing the empty marker when there are none. Rows share the server time
 * read once per Init, and an active row already at its index is returned without rebinding.
 */
using UnityEngine;

public class GuildLogSubPagePerfectWin : MonoBehaviour
{
	[SerializeField] private GameObject m_EmptyObject;
	[SerializeField] private STDynamicScrollRect m_ScrollRect;
	[SerializeField] private GuildPerfectWinLogListItem m_GuildPerfectWinListItemPrefab;

	private long m_ServerTime;

	private void OnEnable()
	{
		Init();
	}

	private void Init()
	{
		var logs = AccountDataStore.instance.guildBattleFullyLogs;
		m_ServerTime = GiantHandler.Inst.serverTime;
		m_ScrollRect.Clear();
		m_ScrollRect.InitList(logs.Count,
			(index, item) =>
			{
				return MakeItem(index, (GuildPerfectWinLogListItem)item, logs[index]);
			});

		m_EmptyObject.SetActive(logs.Count <= 0);
	}

	private GuildPerfectWinLogListItem MakeItem(int index, GuildPerfectWinLogListItem item, GuildBattleFullyLogData data)
	{
		if (item == null)
		{
			item = m_ScrollRect.GetReuseItem(m_GuildPerfectWinListItemPrefab);
		}
		else if (item.IsActive() && item.idItemInitData == index)
		{
			return item;
		}

		item.SetData(data, m_ServerTime);
		return item;
	}
}

/*
 * Fills one perfect-win log row: the relative time from serverTime and the log's action time, the
 * enemy guild's level and name, and one numbered giant item per giant.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildPerfectWinLogListItem : STScrollRectItem
{
	[SerializeField] private STText m_TimeText;
	[SerializeField] private STPrefabGenerator m_EnemyGuildGenerator;
	[SerializeField] private Transform m_GiantParentTransform;
	[SerializeField] private GameObject m_GuildGiantListItemPrefab;

	private NameLevelInfoItem m_GuildItem;
	private List<GuildGiantListItem> m_GiantItemList = new List<GuildGiantListItem>();

	public void SetData(GuildBattleFullyLogData data, long serverTime)
	{
		// The guild item is created on first use only.
		MakeGuildItem();
		m_TimeText.text = Giant.Util.GetBeforeTimeString(serverTime, data.actionTime);
		m_GuildItem.SetData(data.level, data.name);

		var giantCount = data.giant.Count;
		for (int i = 0; i < giantCount; i++)
		{
			// Giant items are added only when needed; MakeListItem must append to m_GiantItemList,
			// since index i is read right after.
			if (i >= m_GiantItemList.Count)
			{
				MakeGiantItem();
			}

			m_GiantItemList[i].gameObject.SetActive(true);
			m_GiantItemList[i].SetData(data.giant[i], i + 1);
		}

		// Surplus items are hidden, not destroyed: a row that showed 5 giants and now shows 3
		// hides its fourth and fifth items.
		for (int i = giantCount; i < m_GiantItemList.Count; i++)
		{
			m_GiantItemList[i].gameObject.SetActive(false);
		}
	}

	private void MakeGuildItem()
	{
		if (m_GuildItem != null)
		{
			return;
		}

		m_GuildItem = m_EnemyGuildGenerator.Get<NameLevelInfoItem>();
	}

	private void MakeGiantItem()
	{
		Giant.Util.MakeListItem(m_GuildGiantListItemPrefab, m_GiantParentTransform, false, m_GiantItemList);
	}
}

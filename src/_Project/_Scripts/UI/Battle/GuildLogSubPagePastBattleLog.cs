/*
 * Builds a ten-row recycled list each time the object is enabled; each new or recycled row gets
 * SetData with no arguments, while an active row already at that index is returned unchanged.
 */
using UnityEngine;

public class GuildLogSubPagePastBattleLog : MonoBehaviour
{
	[SerializeField] private STDynamicScrollRect m_ScrollRect;
	[SerializeField] private GuildPastBattleLogListItem m_GuildPastLogListItemPrefab;

	private void OnEnable()
	{
		Init();
	}

	private void Init()
	{
		m_ScrollRect.Clear();
		m_ScrollRect.InitList(10,
			(index, item) => { return MakeItem(index, (GuildPastBattleLogListItem)item, 1000); });
	}

	private GuildPastBattleLogListItem MakeItem(int index, GuildPastBattleLogListItem item, int itemData)
	{
		if (item == null)
		{
			item = m_ScrollRect.GetReuseItem(m_GuildPastLogListItemPrefab);
		}
		else if (item.IsActive() && item.idItemInitData == index)
		{
			return item;
		}

		item.SetData();

		return item;
	}

}

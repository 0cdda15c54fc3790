/*
 * Lists every guild battle research skill from the table in a scroll view, pairing each row with
 * the guild's level in that skill. Each Show rebuilds the list from scratch.
 */
using System.Collections.Generic;

public class GuildLaboratoryPanel : Panel
{
	[UnityEngine.SerializeField]
	private STScrollRect m_ScrollRect;

	[UnityEngine.SerializeField]
	private GuildLaboratoryListItem m_GuildBattleLaboratoryListItemPrefab;

	protected override void Show(params object[] values)
	{
		ShowPanel();
		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
	}

	private void ShowPanel()
	{
		m_ScrollRect.Clear();
		Dictionary<int, Datatable.GBResearchSkill>.Enumerator enumerator = Datatable.Inst.dtGBResearchSkill.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// A skill the guild has not researched yet is passed level 0.
			m_ScrollRect.GetReuseItem(m_GuildBattleLaboratoryListItemPrefab).SetData(enumerator.Current.Value, AccountDataStore.instance.guildData.guildResearchSkill.ContainsKey(enumerator.Current.Key) ? AccountDataStore.instance.guildData.guildResearchSkill[enumerator.Current.Key] : 0);
		}
	}
}

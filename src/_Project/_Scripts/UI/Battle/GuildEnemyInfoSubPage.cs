/*
 * Shows the selected enemy guild's guild battle defense. It shows one of three panels: an empty
 * panel, a cleared panel, or an active panel that lists every giant slot and features one giant
 * with its towers, its owner and a stat summary. SetData reads
 * AccountDataStore.instance.targetGuildBattleData and picks the panel, and only the active branch
 * builds the slot rows, featured giant, tower items, user item and description. SetDesc runs the
 * owned StatCalculator over the featured slot to write the combat text. OnClickBtnHistory later
 * sends m_IdSelectedGuild, which SetData stores, with the defense log request.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildEnemyInfoSubPage : MonoBehaviour
{
	[SerializeField] private GuildBattleGiantListItem m_GuildBattleTargetGiantListPrefab;
	[SerializeField] private STScrollRect m_ScrollRect;
	[SerializeField] private GameObject m_EmptyObject;
	[SerializeField] private GameObject m_ActiveObject;
	[SerializeField] private GameObject m_ClearObject;
	[SerializeField] private STText m_EmptyText;
	[SerializeField] private GuildDefenseLogPopup m_GuildDefenseLog;

	[SerializeField] private STText m_CombatValueText;
	[SerializeField] private STText m_DefenseCountTotalText;
	[SerializeField] private STPrefabGenerator[] m_TowerItemPrefabGenerator;
	[SerializeField] private STPrefabGenerator m_GuildFormEditGiantPrefabGenerator;
	[SerializeField] private STPrefabGenerator m_GuildEnemyUserPrefabGenerator;

	/// <summary>
	/// Tower items keyed by tower slot number starting at 1 (generator index plus one); cleared and
	/// refilled on each active SetData.
	/// </summary>
	private Dictionary<int, GameFormEditPlusListItem> m_GameFormEditPlusDic = new Dictionary<int, GameFormEditPlusListItem>();

	private StatCalculator m_StatCalculator = new StatCalculator();
	private GuildEnemyUserItem m_GuildEnemyUserItem;
	private GuildFormEditGiantListItem m_GiantItem;
	private string m_IdSelectedGuild;

	/// <summary>
	/// Clears the rows and shows only the empty panel with the caller's message; m_IdSelectedGuild
	/// is left as it was.
	/// </summary>
	public void SetEmptyMode(string msg)
	{
		m_ScrollRect.Clear();
		m_EmptyObject.SetActive(true);
		m_ActiveObject.SetActive(false);
		m_ClearObject.SetActive(false);
		m_EmptyText.text = msg;
	}

	/// <summary>
	/// The guild id is stored before any early return, so the history button uses the latest id in
	/// every panel state; the list is cleared first so old rows never carry over into the empty or
	/// clear panel.
	/// </summary>
	public void SetData(string idSelectedGuild, bool defeat = false)
	{
		m_IdSelectedGuild = idSelectedGuild;
		m_ScrollRect.Clear();
		var data = AccountDataStore.instance.targetGuildBattleData;

		if (string.IsNullOrEmpty(idSelectedGuild))
		{
			m_EmptyObject.SetActive(true);
			m_ActiveObject.SetActive(false);
			m_ClearObject.SetActive(false);
			m_EmptyText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_NO_GIANT_SELECT);
			return;
		}

		// A broken state above zero, or a defeat flag from the caller, shows the clear panel and
		// skips all row and detail building.
		if (data.brokenState > 0 || defeat)
		{
			m_EmptyObject.SetActive(false);
			m_ActiveObject.SetActive(false);
			m_ClearObject.SetActive(true);
			return;
		}

		m_EmptyObject.SetActive(false);
		m_ActiveObject.SetActive(true);
		m_ClearObject.SetActive(false);

		var totalGiantSlot = data.giantSlot;
		// Slots are read by number 1 through Count, not 0 to Count-1; with three slots the rows
		// get numbers 1, 2 and 3.
		for (int i = 1; i < totalGiantSlot.Count + 1; i++)
		{
			var slot = totalGiantSlot[i];
			var item = m_ScrollRect.GetReuseItem(m_GuildBattleTargetGiantListPrefab, null);

			item.SetData(slot, i);
		}

		// Giant Item
		var index = 1;
		// The featured slot is numbered by the alive count: with 3 alive giants slot 3 is shown,
		// and with none alive it falls back to slot 1.
		var aliveGiantCount = data.GetSlotStatusCount(GiantSlotStatus.Alive);
		if (aliveGiantCount > 0)
		{
			index = aliveGiantCount;
		}

		var giantSlot = totalGiantSlot[index];
		m_GiantItem = m_GuildFormEditGiantPrefabGenerator.Get<GuildFormEditGiantListItem>();
		// SetData returns the item, so SetIndex chains on to label it with the same slot number.
		m_GiantItem.SetData(giantSlot, data.guildResearchSkill, GuildFormEditGiantListItem.GianSlotUIMode.Defense)
			.SetIndex(index);

		// Tower Item
		m_GameFormEditPlusDic.Clear();
		for (int i = 0; i < m_TowerItemPrefabGenerator.Length; i++)
		{
			var item = m_TowerItemPrefabGenerator[i].Get<GameFormEditPlusListItem>();
			m_GameFormEditPlusDic.Add(i + 1, item);
			item.gameObject.SetActive(false);
		}

		// Every tower item is made visible; keys missing from the slot's tower map get SetData(0,
		// false) instead of a tower id and level.
		var towerEnumerator = m_GameFormEditPlusDic.GetEnumerator();
		while (towerEnumerator.MoveNext())
		{
			var item = towerEnumerator.Current.Value;
			item.gameObject.SetActive(true);
			if (giantSlot.tower.ContainsKey(towerEnumerator.Current.Key))
			{
				item.SetData(giantSlot.tower[towerEnumerator.Current.Key].idTower, giantSlot.tower[towerEnumerator.Current.Key].level, false);
			}
			else
			{
				item.SetData(0, false);
			}
		}

        m_GuildEnemyUserItem = m_GuildEnemyUserPrefabGenerator.Get<GuildEnemyUserItem>();
		m_GuildEnemyUserItem.SetData(giantSlot.level, giantSlot.authority, giantSlot.GetNickname());

		// Desc
		SetDesc(giantSlot, data.guildResearchSkill);
		// The total defense count comes from the battle data, not from the featured slot.
		m_DefenseCountTotalText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_DEFENSE_TOTAL_COUNT, data.defense);
	}

	/// <summary>
	/// Fills m_CombatValueText with the combat point at size 40, then physical, magical and max HP
	/// lines, then the guild battle max HP multiplier, in the same layout as
	/// GuildFormEditGiantListItem's info text.
	/// </summary>
	private void SetDesc(GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkill)
	{
        var childStatList = new List<CHILD_STAT>();
        childStatList.Add(CHILD_STAT.PHYSICAL);
        childStatList.Add(CHILD_STAT.MAGICAL);
        childStatList.Add(CHILD_STAT.MAX_HP);

        // CalculateStat must run after SetData and before any Get call, since every value below is
        // read from this calculator.
        m_StatCalculator.SetData(giantSlot, giantSlot.researchSkill, guildResearchSkill, null);
        m_StatCalculator.CalculateStat(true);

        var builder = Giant.Util.GetStringBuilder();
        for (int i = 0; i < childStatList.Count; i++)
        {
            var type = (int)childStatList[i];
            var colorType = Giant.Util.GetStatColorType(childStatList[i]);
            builder.AppendFormat("{0} <color=#{1}>{2}</color>",
                Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, type),
                GlobalDataStore.Inst.GetGameColorString(colorType),
                m_StatCalculator.GetStatValueString(STAT_TYPE.CHILD_STAT, type));

            // Line breaks go between stats only, so three stats give two breaks and no trailing
            // one.
            if (i < childStatList.Count - 1)
            {
                builder.AppendLine();
            }
        }

        var combatValue = (long)m_StatCalculator.GetCombatPoint();

        m_CombatValueText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1} <color=#ffffff> x {2}</color>",
            Datatable.Inst.GetCombatPointString(combatValue),
            builder.ToString(),
            m_StatCalculator.GetGBMaxHPMultiplier());
    }

	/// <summary>
	/// The popup opens only after the log request succeeds; nothing here handles a failure.
	/// </summary>
	public void OnClickBtnHistory()
	{
		GiantHandler.Inst.doGetGuildBattleDefenseLog(m_IdSelectedGuild).SetSuccessAction(() =>
		{
			GlobalPopupManager.Inst.ShowPopup(m_GuildDefenseLog, m_IdSelectedGuild);
		});
	}

}

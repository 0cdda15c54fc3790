/*
 * Shows the target guild and one defending giant slot for a guild battle: name, level, giant card,
 * combat point and towers. Awake takes one giant item and one tower item per tower generator, in
 * order. SetData reads everything from AccountDataStore, using data.gid for the guild and
 * data.value for the slot index.
 */
using UnityEngine;

public class GameFormEditGuildBattleInfoItem : MonoBehaviour
{
	[SerializeField]
	private STText m_GuildNameText;

	[SerializeField]
	private STText m_GuildLevelText;

	[SerializeField]
	private STPrefabGenerator m_GuildFormEditGiantListGenerator;

	[SerializeField]
	private STPrefabGenerator[] m_GuildTowerGenerators;

	[SerializeField]
	private STText m_CombatPointText;

	private GuildFormEditGiantListItem m_GiantListItem;

	private GameFormEditPlusListItem[] m_TowerListItems;

	private void Awake()
	{
		m_GiantListItem = m_GuildFormEditGiantListGenerator.Get<GuildFormEditGiantListItem>();
		// Makes one tower item for each generator, so the number of generators sets how many
		// towers can be shown.
		int num = m_GuildTowerGenerators.Length;
		m_TowerListItems = new GameFormEditPlusListItem[num];
		for (int i = 0; i < num; i++)
		{
			GameFormEditPlusListItem gameFormEditPlusListItem = m_GuildTowerGenerators[i].Get<GameFormEditPlusListItem>();
			m_TowerListItems[i] = gameFormEditPlusListItem;
		}
	}

	public void SetData(GiantEPData data)
	{
		int value = data.value;
		// Indexing the dictionary with a gid that is not present throws KeyNotFoundException.
		GuildBattleTarget guildBattleTarget = AccountDataStore.instance.guildBattleTargetDic[data.gid];
		GuildBattleData targetGuildBattleData = AccountDataStore.instance.targetGuildBattleData;
		GiantSlot giantSlot = targetGuildBattleData.giantSlot[value];
		m_GuildNameText.text = guildBattleTarget.name;
		m_GuildLevelText.text = guildBattleTarget.level.ToString();
		m_GiantListItem.SetData(giantSlot, targetGuildBattleData.guildResearchSkill, GuildFormEditGiantListItem.GianSlotUIMode.Defense).SetIndex(value);
		m_CombatPointText.text = Datatable.Inst.GetCombatPointString(Giant.Util.GetGiantCombatPoint(giantSlot, targetGuildBattleData.guildResearchSkill), false);
		// The tower entry at index i + 1 fills item i. The tower count must not exceed the number
		// of tower items.
		int count = giantSlot.tower.Count;
		for (int i = 0; i < count; i++)
		{
			GuildTowerData guildTowerData = giantSlot.tower[i + 1];
			m_TowerListItems[i].SetData(guildTowerData.idTower, guildTowerData.level, false);
		}
	}
}

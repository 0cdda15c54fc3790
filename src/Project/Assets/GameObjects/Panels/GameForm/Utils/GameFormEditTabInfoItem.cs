/*
 * Info panel for the battle formation screen that switches between a rewards view and a battle
 * info view for each battle type. Each Set*EPData call runs PrepareTabInfoObjects, which hides the
 * previous tab's objects when the type changes. It then calls InitMode, which always starts on the
 * rewards view, and fills the matching sub-item. The change-mode button switches between the two
 * views by turning on and off the object arrays in the TabInfo at the enum index of m_TabType.
 * m_TabInfos needs an entry for each type from 0 to 4.
 */
using UnityEngine;

public class GameFormEditTabInfoItem : MonoBehaviour
{
	/// <summary>
	/// Objects listed here are only turned on and off; they are never created or destroyed.
	/// </summary>
	[System.Serializable]
	public class TabInfo
	{
		public GameObject[] rewardObjs;

		public GameObject[] battleInfoObjs;
	}

	private enum TabType
	{
		StageBattle = 0,
		RaidBattle = 1,
		GroupBattle = 2,
		WorldBossBattle = 3,
		GuildBattle = 4,
		Max = 5
	}

	[SerializeField]
	private STButton m_ChangeModeButton;

	[SerializeField]
	private SpriteSet m_GameFormEditSpriteSet;

	[SerializeField]
	private TabInfo[] m_TabInfos;

	[SerializeField]
	private GameFormEditBaseRaidInfoItem m_BaseRaidInfoItem;

	[SerializeField]
	private GameFormEditBattleInfoItem m_BattleInfoItem;

	[SerializeField]
	private RaceRewardsPreviewItem m_GroupRewardsItem;

	[SerializeField]
	private WorldBossInfoItem m_WorldBossInfoItem;

	[SerializeField]
	private GameFormEditGuildBattleInfoItem m_GuildBattleInfoItem;

	/// <summary>
	/// Max means no tab has been shown yet, so there is nothing to hide the first time.
	/// </summary>
	private TabType m_TabType = TabType.Max;

	private bool m_IsShowReward;

	/// <summary>
	/// Puts the pooled skill rows and reward items back when the panel is disabled.
	/// </summary>
	private void OnDisable()
	{
		m_BattleInfoItem.Release();
		m_GroupRewardsItem.Release();
	}

	public void SetStageEPData(GiantEPData epData)
	{
		PrepareTabInfoObjects(TabType.StageBattle);
		Datatable.MonsterData monsterData = Datatable.Inst.dtMonsterData[epData.idEnemy];
		int enemySkillLv = epData.enemySkillLv;
		m_BattleInfoItem.SetData(monsterData.CharID, enemySkillLv);
		InitMode(false);
	}

	public void SetRaidEPData(GiantEPData epData)
	{
		GiantGiantData mainGiant = epData.baseRaid.mainGiant;
		PrepareTabInfoObjects(TabType.RaidBattle);
		// Without a main giant the button is disabled and grayed out, so only the rewards view can
		// show.
		InitMode(mainGiant == null);
		m_BaseRaidInfoItem.SetData(epData);
		if (mainGiant != null)
		{
			m_BattleInfoItem.SetData(mainGiant.idCharData, mainGiant.giantExp.BattleRank);
		}
	}

	public void SetGroupEPData(GiantEPData epData)
	{
		PrepareTabInfoObjects(TabType.GroupBattle);
		InitMode(false);
		m_GroupRewardsItem.SetData();
	}

	public void SetWorldBossEPData(GiantEPData epData)
	{
		PrepareTabInfoObjects(TabType.WorldBossBattle);
		InitMode(false);
		m_WorldBossInfoItem.SetData(epData.worldBossData);
		Datatable.MonsterData monsterData = Datatable.Inst.dtMonsterData[epData.idEnemy];
		int enemySkillLv = epData.enemySkillLv;
		m_BattleInfoItem.SetData(monsterData.CharID, enemySkillLv);
	}

	public void SetGuildBattleEPData(GiantEPData epData)
	{
		PrepareTabInfoObjects(TabType.GuildBattle);
		InitMode(false);
		m_GuildBattleInfoItem.SetData(epData);
		GiantSlot giantSlot = epData.giantSlot;
		int charID;
		Datatable.Inst.GetCharInfo(CHARACTER_TYPE.GIANT, giantSlot.idGiant, out charID);
		// The skill level comes from the giant's level and not from the episode data.
		int giantSkillLevel = Datatable.Inst.GetGiantSkillLevel(giantSlot.level);
		m_BattleInfoItem.SetData(charID, giantSkillLevel);
	}

	public void HideChangeMode()
	{
		// The next Set*EPData call makes the object active again through PrepareTabInfoObjects.
		base.gameObject.SetActive(false);
	}

	private void InitMode(bool isEmptyEnemy)
	{
		// Disabling only the component stops clicks, and SetGrayScale shows that state on the
		// image.
		m_ChangeModeButton.enabled = !isEmptyEnemy;
		m_ChangeModeButton.image.SetGrayScale(isEmptyEnemy);
		ChangeMode(true);
	}

	public void OnClickBtn_ChangeMode()
	{
		ChangeMode(!m_IsShowReward);
	}

	private void ChangeMode(bool isShowReward)
	{
		m_IsShowReward = isShowReward;
		// The OFF sprite goes with the rewards view and the ON sprite with the battle info view.
		m_ChangeModeButton.image.sprite = m_GameFormEditSpriteSet.GetSprite(isShowReward ? SpriteType.PVP_CHEACK_OFF : SpriteType.PVP_CHEACK_ON);
		ShowTabInfoObjects(isShowReward, !isShowReward);
	}

	private void ShowTabInfoObjects(bool isShowReward, bool isShowBattleInfo)
	{
		TabInfo tabInfo = m_TabInfos[(int)m_TabType];
		for (int i = 0; i < tabInfo.rewardObjs.Length; i++)
		{
			tabInfo.rewardObjs[i].SetActive(isShowReward);
		}
		for (int j = 0; j < tabInfo.battleInfoObjs.Length; j++)
		{
			tabInfo.battleInfoObjs[j].SetActive(isShowBattleInfo);
		}
	}

	private void PrepareTabInfoObjects(TabType tabType)
	{
		// Hides the old tab's objects only when the type changes; the same type is handled by the
		// next ShowTabInfoObjects call.
		if (m_TabType != TabType.Max && m_TabType != tabType)
		{
			ShowTabInfoObjects(false, false);
		}
		m_TabType = tabType;
		base.gameObject.SetActive(true);
	}
}

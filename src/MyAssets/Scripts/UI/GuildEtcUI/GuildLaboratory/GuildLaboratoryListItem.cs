/*
 * Fills one row of the guild research list. SetData looks up the cost entry for the skill's next
 * level and shows the lock state, name, level and description. Only a guild master or sub-master
 * sees the cost button or the max marker. The cost button opens an upgrade popup. When the popup
 * reports a finished upgrade, the row reloads from the guild's stored level and passes the new
 * data back into the still-open popup.
 */
using UnityEngine;

public class GuildLaboratoryListItem : STScrollRectItem
{
	[SerializeField]
	private STText m_NameText = null;
	[SerializeField]
	private STText m_DescText = null;
	[SerializeField]
	private STText m_LevelText = null;
	[SerializeField]
	private GameObject	m_LockObject = null;
	[SerializeField]
	private GameObject	m_UnlockObject = null;
	[SerializeField]
	private GameObject	m_MaxButtonObject = null;
	[SerializeField]
	private GuildLaboratoryCostButtonItem m_GBLaboratoryCostButtonItem = null;
	[SerializeField]
	private GuildLaboratoryUpgradePopup m_GuildLaboratoryUpgradePopupPrefab = null;

	private int m_CurrentLevel = 0;
	private int m_CostDarkEther = 0;
	private int m_CostLumber = 0;
	private int m_CostCubic = 0;
	private int m_CostGuildCoin = 0;

	private bool m_IsMaxLevel = false;

	private GuildLaboratoryUpgradePopup m_GuildLaboratoryUpgradePopup = null;

	private Datatable.GBResearchSkill m_GBResearchSkill;
	private Datatable.GBResearchCost m_GBResearchCost;

	public void SetData(Datatable.GBResearchSkill gbResearchSkill, int level)
	{
		m_GBResearchSkill = gbResearchSkill;

		// With no cost table for this skill's cost type, it returns before setting anything, so
		// the row keeps whatever it showed before.
		if (Datatable.Inst.dtGBResearchCostByCosttype.ContainsKey(gbResearchSkill.ResearchCostType) == false)
			return;

		m_CurrentLevel = level;
		int nextLevel = level + 1;

		m_IsMaxLevel = false;
		// A missing entry for level + 1 marks the skill as maxed; at level 5 with entries only up
		// to 5, the row shows the max marker.
		if (Datatable.Inst.dtGBResearchCostByCosttype[gbResearchSkill.ResearchCostType].TryGetValue(nextLevel, out m_GBResearchCost) == false)
			m_IsMaxLevel = true;


		m_LockObject.SetActive(level == 0);
		m_UnlockObject.SetActive(level != 0);

		GuildAuthority myAuth = (GuildAuthority)AccountDataStore.instance.guildData.GetGuildMyMemberData().authority;
		bool isAuthLevel = myAuth == GuildAuthority.Master || myAuth == GuildAuthority.SubMaster;
		
		m_MaxButtonObject.SetActive(m_IsMaxLevel && isAuthLevel);
		m_GBLaboratoryCostButtonItem.gameObject.SetActive(!m_IsMaxLevel && isAuthLevel);
		

		m_NameText.text = gbResearchSkill.Name;
		m_LevelText.text = level.ToString();
		// At level 0 the description of level 1 is shown.
		m_DescText.text = gbResearchSkill.DescByLevel(level == 0 ? 1 : level, level == 0);

		if (!m_IsMaxLevel)
			m_GBLaboratoryCostButtonItem.SetData(m_GBResearchCost, false).SetOnClick(OnClickUpgradeButton);
	}

	public void OnClickUpgradeButton()
	{
		m_GuildLaboratoryUpgradePopup = GlobalPopupManager.Inst.ShowPopup(m_GuildLaboratoryUpgradePopupPrefab,
			m_CurrentLevel, m_IsMaxLevel, m_GBResearchSkill, m_GBResearchCost)
			.SetOnCompleteUpgrade(OnCompleteUpgrade);
		// The reference is cleared when the popup hides, so it only points at an open popup.
		m_GuildLaboratoryUpgradePopup.SetHidePopupAction(() => m_GuildLaboratoryUpgradePopup = null);
	}

	private void OnCompleteUpgrade()
	{
		SetData(m_GBResearchSkill, AccountDataStore.instance.guildData.guildResearchSkill[m_GBResearchSkill.ID]);
		m_GuildLaboratoryUpgradePopup.InitData(m_CurrentLevel, m_IsMaxLevel, m_GBResearchSkill, m_GBResearchCost);
	}
}

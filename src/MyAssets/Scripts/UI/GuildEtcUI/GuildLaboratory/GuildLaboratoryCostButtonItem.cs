/*
 * Shows the resource and guild-coin cost of one research step on a button and gates its click.
 * SetData works out which of three guild storage resources the cost uses and shows an icon for
 * each. It sets a warning colour on the cost text when storage is short and grays the button when
 * the guild hall level is too low. SetOnClick stores the callback that OnClickItem runs once its
 * checks pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildLaboratoryCostButtonItem : MonoBehaviour
{
	[SerializeField]
	private STImage[] m_ResIconImages = null;
	[SerializeField]
	private GameObject m_GuildCoinObject = null;
	[SerializeField]
	private RectTransform m_IconRectTransform = null;
	[SerializeField]
	private RectTransform m_GuildCoinRectTransform = null;
	[SerializeField]
	private STText m_ResCostValueText = null;
	[SerializeField]
	private STText m_GuildCoinCostValueText = null;
	[SerializeField]
	private SpriteSet m_CommonIconSpriteSet = null;
	[SerializeField]
	private STGrayScaleGroup m_GrayScaleGroup = null;

	private System.Action m_OnClickItem = null;

	private int m_DarkEtherCostValue = 0;
	private int m_LumberCostValue = 0;
	private int m_CubicCostValue = 0;
	private int m_GuildCoinCostValue = 0;
	private int m_GuildHallLevel = 0;

	/// <summary>
	/// Captured in Awake so SetData can restore the inspector colours after an earlier call set a
	/// warning colour.
	/// </summary>
	private Color m_OriginalResTextColor;
	private Color m_OriginalGuildCoinTextColor;

	/// <summary>
	/// m_IsEnable goes false when any used resource exceeds its storage points; m_IsCheckCost
	/// decides whether OnClickItem runs its checks.
	/// </summary>
	private bool m_IsEnable;
	private bool m_IsCheckCost;

	private void Awake()
	{
		m_OriginalResTextColor = m_ResCostValueText.color;
		m_OriginalGuildCoinTextColor = m_GuildCoinCostValueText.color;
	}

	public GuildLaboratoryCostButtonItem SetData(Datatable.GBResearchCost gbResearchCost, bool isCheckCost)
	{
		m_IsCheckCost = isCheckCost;
		// Each flag decides whether the single CostResVal applies to that resource. If several
		// flags are 1, each of those resources gets the same value and its own icon.
		m_DarkEtherCostValue = gbResearchCost.CostRes_Dark == 1 ? gbResearchCost.CostResVal : 0;
		m_LumberCostValue = gbResearchCost.CostRes_Lumber == 1 ? gbResearchCost.CostResVal : 0;
		m_CubicCostValue = gbResearchCost.CostRes_Cubic == 1 ? gbResearchCost.CostResVal : 0;
		m_GuildCoinCostValue = gbResearchCost.CostGuildCoinVal;
		m_GuildHallLevel = gbResearchCost.EnableGuildLevel;

		// Counts the icon slots filled so far, so used resources fill slots from the front in dark
		// ether, lumber, cubic order; a lumber-only cost uses slot 0.
		int activeIndex = 0;
		m_IsEnable = true;
		if (m_DarkEtherCostValue != 0)
		{
			if(m_DarkEtherCostValue > AccountDataStore.instance.guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_DARK))
				m_IsEnable = false;

			m_ResIconImages[activeIndex].gameObject.SetActive(true);
			m_ResIconImages[activeIndex].sprite = m_CommonIconSpriteSet.GetSprite(SpriteType.Icon_DarkEther);

			++activeIndex;
		}
		
		if (m_LumberCostValue != 0)
		{
			if (m_LumberCostValue > AccountDataStore.instance.guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_LUMBER))
				m_IsEnable = false;

			m_ResIconImages[activeIndex].gameObject.SetActive(true);
			m_ResIconImages[activeIndex].sprite = m_CommonIconSpriteSet.GetSprite(SpriteType.Icon_Lumber);

			++activeIndex;
		}

		if (m_CubicCostValue != 0)
		{
			if (m_CubicCostValue > AccountDataStore.instance.guildData.GetGuildBuildingPoint(GUILD_BUILDING.STORAGE_CUBIC))
				m_IsEnable = false;

			m_ResIconImages[activeIndex].gameObject.SetActive(true);
			m_ResIconImages[activeIndex].sprite = m_CommonIconSpriteSet.GetSprite(SpriteType.Icon_Cubic);

			++activeIndex;
		}

		// Hides leftover slots that may still be active from an earlier SetData on the same item.
		for (int i = activeIndex; i < m_ResIconImages.Length; ++i)
			m_ResIconImages[i].gameObject.SetActive(false);


		m_GuildCoinObject.SetActive(m_GuildCoinCostValue != 0);

		// The text shows CostResVal even when no resource flag is set, and its colour follows only
		// the storage check.
		m_ResCostValueText.text = Giant.Util.GetGuildResourceUnit(gbResearchCost.CostResVal);
		m_ResCostValueText.color = m_IsEnable ? m_OriginalResTextColor : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);

		m_GuildCoinCostValueText.text = gbResearchCost.CostGuildCoinVal.ToString();
		m_GuildCoinCostValueText.color = AccountDataStore.instance.CheckEnoughCostType((int)CostType.GuildCoin, m_GuildCoinCostValue) ? m_OriginalGuildCoinTextColor : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);

		// A required level of zero means no hall level requirement.
		m_GrayScaleGroup.SetActive(m_GuildHallLevel != 0 && m_GuildHallLevel > AccountDataStore.instance.guildData.level);

		// Rebuilding now lets the icon and coin groups size to their new content in the same
		// frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_IconRectTransform);
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_GuildCoinRectTransform);

		return this;
	}

	public GuildLaboratoryCostButtonItem SetOnClick(System.Action onClickItem)
	{
		m_OnClickItem = onClickItem;

		return this;
	}

	public void OnClickItem()
	{
		// With checks off and a callback set, the click goes straight through. Otherwise the
		// checks run in order: hall level, then storage resources, then guild coin.
		if (m_IsCheckCost == false && m_OnClickItem != null)
		{
			m_OnClickItem();
			return;
		}

		if (m_GuildHallLevel != 0 && m_GuildHallLevel > AccountDataStore.instance.guildData.level)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(
				Datatable.Inst.GetUIText(
					UITextEnum.GUILD_UNLOCK_HALL_LEVEL_1, 
					m_GuildHallLevel));
			return;
		}

		if (m_IsEnable == false)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
			return;
		}

		// A failed coin check returns without running the callback.
		if (m_GuildCoinCostValue != 0 && AccountDataStore.instance.CheckEnoughCostType((int)CostType.GuildCoin, m_GuildCoinCostValue, true) == false)
			return;

		m_OnClickItem?.Invoke();		
	}
}

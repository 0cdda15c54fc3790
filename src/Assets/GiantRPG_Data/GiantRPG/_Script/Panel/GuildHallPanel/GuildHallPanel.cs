/*
 * Shows the guild hall's upgrade screen: hall level and member cap now and at the next level, the
 * three guild resource stocks against their storage caps, and the upgrade cost. UpdateUI rebuilds
 * all of this from AccountDataStore and the Datatable tables. It also records in m_BuildingStatus
 * whether an upgrade may be requested, so Show runs it before the upgrade button can be used.
 * OnClickUpgrade reads that status, sends the upgrade for building 1 and refreshes on success. On
 * a guild refresh error it fetches the guild data again and rebuilds the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildHallPanel : Panel
{
	[SerializeField]
	private STText m_TextCurrentLevel;

	[SerializeField]
	private STText m_TextNextLevel;

	[SerializeField]
	private STText m_TextCurrentMemberCount;

	[SerializeField]
	private STText m_TextNextMemberCount;

	[SerializeField]
	private STText m_TextMaxLevel;

	[SerializeField]
	private STText m_TextMaxMemberCount;

	[SerializeField]
	private STText m_TextDarkEther;

	[SerializeField]
	private STText m_TextLumber;

	[SerializeField]
	private STText m_TextCubic;

	[SerializeField]
	private STText m_TextCost;

	[SerializeField]
	private STImage m_ImageBuilding;

	[SerializeField]
	private STGauge m_GaugeDarkEther;

	[SerializeField]
	private STGauge m_GaugeLumber;

	[SerializeField]
	private STGauge m_GaugeCubic;

	[SerializeField]
	private GameObject m_MaxUpgradeButton;

	[SerializeField]
	private GameObject m_UpgradeButton;

	[SerializeField]
	private RectTransform m_CostLayout;

	[SerializeField]
	private STEffectGenerator m_EffectGenerator;

	[SerializeField]
	private RectTransform m_InfoRectTransform;

	[SerializeField]
	private GameObject[] m_CostIconObject;

	[SerializeField]
	private GameObject m_NextLevelInfo;

	[SerializeField]
	private GameObject m_MaxLevelInfo;

	/// <summary>
	/// Set by UpdateUI and read by OnClickUpgrade; reset to normal at the start of each refresh and
	/// changed to lack of money only when a cost check fails.
	/// </summary>
	private GuildBuildingStatus m_BuildingStatus;

	/// <summary>
	/// Colour the cost text had in the scene, restored when the guild can pay again after the text
	/// was painted in the warning colour.
	/// </summary>
	private Color m_DefaultCostTextColor;

	protected override void Awake()
	{
		base.Awake();
		m_DefaultCostTextColor = m_TextCost.color;
	}

	private void OnEnable()
	{
		// Keeps the upgrade effect hidden until a successful upgrade turns it on; the completion
		// action switches it off again once the effect finishes.
		m_EffectGenerator.gameObject.SetActive(false);
		m_EffectGenerator.SetOnCompleteAction(delegate
		{
			m_EffectGenerator.gameObject.SetActive(false);
		});
	}

	protected override void Show(params object[] values)
	{
		UpdateUI();
		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
	}

	private void UpdateUI()
	{
		// The hall is building 1 in the building table; its row gives the level cap and which
		// resources an upgrade consumes.
		Datatable.GuildBuilding dtGuildBuilding = Datatable.Inst.dtGuildBuilding[1];
		m_BuildingStatus = GuildBuildingStatus.GuildBuildingNormal;
		int maxUpgradeLevel = dtGuildBuilding.GetMaxUpgradeLevel();
		int level = AccountDataStore.instance.guildData.level;
		// Row key of the next level, e.g. hall level 4 looks up upgrade row 5 for the next member
		// cap and cost.
		int index = level + 1;
		HudManager.inst.SetTitle(Datatable.Inst.GetGuildBuildingName(1));
		GuildBuilding value = new GuildBuilding();
		GuildBuilding value2 = new GuildBuilding();
		GuildBuilding value3 = new GuildBuilding();
		// Buildings 2, 3 and 4 hold the dark ether, lumber and cubic stocks shown below; a
		// building missing from the guild data falls back to a newly constructed GuildBuilding, so
		// the later lookups still have an object to read.
		if (AccountDataStore.instance.guildData.building.ContainsKey(2L))
		{
			value = AccountDataStore.instance.guildData.building[2L];
		}
		if (AccountDataStore.instance.guildData.building.ContainsKey(3L))
		{
			value2 = AccountDataStore.instance.guildData.building[3L];
		}
		if (AccountDataStore.instance.guildData.building.ContainsKey(4L))
		{
			value3 = AccountDataStore.instance.guildData.building[4L];
		}
		// Each stock's own level picks its storage row, while the hall level picks guildUpgrade4
		// for the current member cap.
		Datatable.GuildUpgrade guildUpgrade = Datatable.Inst.dtGuildUpgrade[value.level];
		Datatable.GuildUpgrade guildUpgrade2 = Datatable.Inst.dtGuildUpgrade[value2.level];
		Datatable.GuildUpgrade guildUpgrade3 = Datatable.Inst.dtGuildUpgrade[value3.level];
		Datatable.GuildUpgrade guildUpgrade4 = Datatable.Inst.dtGuildUpgrade[level];
		Datatable.GuildUpgrade guildUpgrade5 = null;
		m_TextCurrentLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, level, 35);
		m_TextCurrentMemberCount.text = guildUpgrade4.MaxMember.ToString();
		// Next-level texts are filled only when the table has a row for that level.
		if (Datatable.Inst.dtGuildUpgrade.ContainsKey(index))
		{
			guildUpgrade5 = Datatable.Inst.dtGuildUpgrade[index];
			m_TextNextMemberCount.text = guildUpgrade5.MaxMember.ToString();
			m_TextNextLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, index, 35);
		}
		// Only the master and vice master get upgrade controls; any other authority has both
		// buttons hidden and the status stays normal.
		switch ((GuildAuthority)AccountDataStore.instance.guildData.GetGuildMyMemberData().authority)
		{
		case GuildAuthority.MASTER:
		case GuildAuthority.VICE_MASTER:
			if (level >= maxUpgradeLevel)
			{
				m_MaxUpgradeButton.SetActive(value: true);
				m_UpgradeButton.SetActive(value: false);
			}
			else
			{
				m_CostIconObject[0].SetActive(dtGuildBuilding.UpgradeRes_Dark == 1);
				m_CostIconObject[1].SetActive(dtGuildBuilding.UpgradeRes_Lumber == 1);
				m_CostIconObject[2].SetActive(dtGuildBuilding.UpgradeRes_Cubic == 1);
				// Cost per resource, indexed dark, lumber, cubic; an unused resource stays 0, so
				// its check reduces to point >= 0. Example: Dark and Lumber flags set and
				// HallUpCost 500 give {500, 500, 0}, so the guild needs at least 500 of each of
				// the first two.
				int[] array = new int[3];
				if (dtGuildBuilding.UpgradeRes_Dark == 1)
				{
					array[0] = guildUpgrade5.HallUpCost;
				}
				if (dtGuildBuilding.UpgradeRes_Lumber == 1)
				{
					array[1] = guildUpgrade5.HallUpCost;
				}
				if (dtGuildBuilding.UpgradeRes_Cubic == 1)
				{
					array[2] = guildUpgrade5.HallUpCost;
				}
				m_TextCost.text = Giant.Util.GetGuildResourceUnit(guildUpgrade5.HallUpCost);
				// All three stocks must cover their share; a single short resource marks the whole
				// upgrade as lacking money and paints the cost in the warning colour.
				if (value.point >= array[0] && value2.point >= array[1] && value3.point >= array[2])
				{
					m_TextCost.color = m_DefaultCostTextColor;
				}
				else
				{
					m_BuildingStatus = GuildBuildingStatus.GuildBuildingLackOfMoney;
					m_TextCost.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
				}
			}
			break;
		default:
			m_MaxUpgradeButton.SetActive(value: false);
			m_UpgradeButton.SetActive(value: false);
			break;
		}
		// Below the cap the next-level block is shown; at the cap the max block repeats the
		// current level and member count instead.
		if (level < maxUpgradeLevel)
		{
			m_NextLevelInfo.SetActive(value: true);
			m_MaxLevelInfo.SetActive(value: false);
		}
		else
		{
			m_NextLevelInfo.SetActive(value: false);
			m_MaxLevelInfo.SetActive(value: true);
			m_TextMaxLevel.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, level, 35);
			m_TextMaxMemberCount.text = guildUpgrade4.MaxMember.ToString();
		}
		m_TextDarkEther.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade.GetStorageCapacityUnit());
		m_TextLumber.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value2.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade2.GetStorageCapacityUnit());
		m_TextCubic.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value3.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade3.GetStorageCapacityUnit());
		// Gauge fill is the stock over its storage capacity, e.g. 300 points in a store of
		// capacity 1000 fills 0.3.
		m_GaugeDarkEther.fillAmount = (float)value.point / (float)guildUpgrade.StorageCapacity;
		m_GaugeLumber.fillAmount = (float)value2.point / (float)guildUpgrade2.StorageCapacity;
		m_GaugeCubic.fillAmount = (float)value3.point / (float)guildUpgrade3.StorageCapacity;
		// Rebuilds the cost layout at once so its icons and text, whose visibility and length just
		// changed, are placed correctly this frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_CostLayout);
	}

	public void OnClickUpgrade()
	{
		// Acts on the status worked out by the last UpdateUI; the upgrade request goes out only
		// when the guild can pay.
		switch (m_BuildingStatus)
		{
		case GuildBuildingStatus.GuildBuildingNormal:
			GiantHandler.Inst.doUpgradeGuildBuilding(1).SetSuccessAction(delegate
			{
				// Turns on the effect, which the OnEnable completion action hides again, and
				// redraws with the new level.
				m_EffectGenerator.gameObject.SetActive(value: true);
				UpdateUI();
			}).SetFailureAction(OnRequestFailure);
			break;
		case GuildBuildingStatus.GuildBuildingLackOfMoney:
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
			break;
		}
	}

	public void OnClickUpgradeMax()
	{
		GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVELUP_MAXLEVEL));
	}

	public void OnClickBtnInfo()
	{
		TooltipManager.Inst.ShowTooltip(TooltipType.GuildBuilding, m_InfoRectTransform, 1);
	}

	/// <summary>
	/// Hands the error to the default failure handler with a follow-up that, for a guild refresh
	/// error, reloads guild data and redraws the panel.
	/// </summary>
	private void OnRequestFailure(object error)
	{
		GiantHandler.DefaultRequestFailure(error, delegate
		{
			if (Giant.Util.IsGuildRefreshError(error))
			{
				GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
				{
					UpdateUI();
				});
			}
		});
	}
}

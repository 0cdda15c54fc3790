/*
 * Shows one of the three guild storage buildings, chosen by the GUILD_BUILDING id passed to Show:
 * its stock against capacity, the other two stocks, its current and next capacity, and the upgrade
 * cost. UpdateUI starts from the dark ether layout and, for the lumber or cubic storage, rotates
 * which building fills the main, second and third slots. It also stores in m_BuildingStatus and
 * m_UnlockLevel what OnClickUpgradeBtn needs: whether the hall is too low, the guild is short of
 * resources, or the request can be sent. After a successful upgrade or a guild refresh error,
 * UpdateUI redraws the panel.
 */
using Giant;
using UnityEngine;
using UnityEngine.UI;

public class GuildStoragePanel : Panel
{
	[SerializeField]
	private STText m_TextCurrentStorage;

	[SerializeField]
	private STText m_TextNextStorage;

	[SerializeField]
	private STText m_TextMaxStorage;

	[SerializeField]
	private STText m_TextCost;

	[SerializeField]
	private STImage m_ImageBuilding;

	[SerializeField]
	private STGauge m_GaugeMainResource;

	[SerializeField]
	private STText m_TextMainResourceCount;

	[SerializeField]
	private STText m_TextSecondResourceCount;

	[SerializeField]
	private STText m_TextThirdResourceCount;

	[SerializeField]
	private STImage m_ImageMainResource;

	[SerializeField]
	private STImage m_ImageSecondResource;

	[SerializeField]
	private STImage m_ImageThirdResource;

	[SerializeField]
	private SpriteSet m_BaseSpriteSet;

	[SerializeField]
	private SpriteSet m_GuildBaseSpriteSet;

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
	/// Which storage is shown; kept between calls so upgrade, refresh and tooltip all act on the
	/// building from the last Show that carried an id.
	/// </summary>
	private GUILD_BUILDING m_IdBuilding;

	/// <summary>
	/// Result of the last UpdateUI; starts as normal and may become locked by hall level or short
	/// of resources.
	/// </summary>
	private GuildBuildingStatus m_BuildingStatus;

	private Color m_DefaultCostTextColor;

	/// <summary>
	/// Hall level needed for the next storage level, saved for the locked message in
	/// OnClickUpgradeBtn.
	/// </summary>
	private int m_UnlockLevel;

	protected override void Awake()
	{
		base.Awake();
		m_DefaultCostTextColor = m_TextCost.color;
	}

	private void OnEnable()
	{
		m_EffectGenerator.gameObject.SetActive(value: false);
		m_EffectGenerator.SetOnCompleteAction(delegate
		{
			m_EffectGenerator.gameObject.SetActive(value: false);
		});
	}

	protected override void Show(params object[] values)
	{
		// Without an id argument the panel keeps its earlier building and does not redraw.
		if (values != null && values.Length > 0)
		{
			m_IdBuilding = (GUILD_BUILDING)values[0];
			UpdateUI();
		}
		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
	}

	private void UpdateUI()
	{
		m_BuildingStatus = GuildBuildingStatus.GuildBuildingNormal;
		// The building id doubles as the row key in the building table.
		Datatable.GuildBuilding dtGuildBuilding = Datatable.Inst.dtGuildBuilding[(int)m_IdBuilding];
		HudManager.inst.SetTitle(Datatable.Inst.GetGuildBuildingName((int)m_IdBuilding));
		GuildBuilding value = new GuildBuilding();
		GuildBuilding value2 = new GuildBuilding();
		GuildBuilding value3 = new GuildBuilding();
		// A storage building missing from the guild data falls back to a newly constructed
		// GuildBuilding.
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
		Datatable.GuildUpgrade guildUpgrade = Datatable.Inst.dtGuildUpgrade[value.level];
		Datatable.GuildUpgrade guildUpgrade2 = Datatable.Inst.dtGuildUpgrade[value2.level];
		Datatable.GuildUpgrade guildUpgrade3 = Datatable.Inst.dtGuildUpgrade[value3.level];
		// The defaults describe the dark storage (building 2): its art, its own stock in the main
		// slot, then buildings 3 and 4.
		SpriteType spriteType = SpriteType.Guild_Base_Storage_Dark;
		SpriteType spriteType2 = SpriteType.Base_ResourceIcon0_Building_2;
		SpriteType spriteType3 = SpriteType.Base_ResourceIcon0_Building_3;
		SpriteType spriteType4 = SpriteType.Base_ResourceIcon0_Building_4;
		int maxUpgradeLevel = dtGuildBuilding.GetMaxUpgradeLevel();
		// num becomes the level of the storage being shown; the switch replaces it for lumber or
		// cubic.
		int num = value.level;
		// Fill is points over capacity, e.g. 250 of 1000 gives 0.25.
		m_GaugeMainResource.fillAmount = (float)value.point / (float)guildUpgrade.StorageCapacity;
		m_TextMainResourceCount.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade.GetStorageCapacityUnit());
		m_TextSecondResourceCount.text = value2.guildPointUnit;
		m_TextThirdResourceCount.text = value3.guildPointUnit;
		// The cases rotate the slots: for STORAGE_LUMBER the main slot shows building 3, then 4
		// and 2; for STORAGE_CUBIC it shows 4, then 2 and 3.
		switch (m_IdBuilding)
		{
		case GUILD_BUILDING.STORAGE_LUMBER:
			spriteType = SpriteType.Guild_Base_Storage_Lumber;
			spriteType2 = SpriteType.Base_ResourceIcon0_Building_3;
			spriteType3 = SpriteType.Base_ResourceIcon0_Building_4;
			spriteType4 = SpriteType.Base_ResourceIcon0_Building_2;
			m_GaugeMainResource.fillAmount = (float)value2.point / (float)guildUpgrade2.StorageCapacity;
			m_TextMainResourceCount.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value2.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade2.GetStorageCapacityUnit());
			m_TextSecondResourceCount.text = value3.guildPointUnit;
			m_TextThirdResourceCount.text = value.guildPointUnit;
			num = value2.level;
			break;
		case GUILD_BUILDING.STORAGE_CUBIC:
			spriteType = SpriteType.Guild_Base_Storage_Cubic;
			spriteType2 = SpriteType.Base_ResourceIcon0_Building_4;
			spriteType3 = SpriteType.Base_ResourceIcon0_Building_2;
			spriteType4 = SpriteType.Base_ResourceIcon0_Building_3;
			m_GaugeMainResource.fillAmount = (float)value3.point / (float)guildUpgrade3.StorageCapacity;
			m_TextMainResourceCount.text = AL.Util.StringFormat("{0} / <color=#{1}> {2} </color>", value3.guildPointUnit, GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), guildUpgrade3.GetStorageCapacityUnit());
			m_TextSecondResourceCount.text = value.guildPointUnit;
			m_TextThirdResourceCount.text = value2.guildPointUnit;
			num = value3.level;
			break;
		}
		m_ImageBuilding.sprite = m_GuildBaseSpriteSet.GetSprite(spriteType);
		m_ImageMainResource.sprite = m_BaseSpriteSet.GetSprite(spriteType2);
		m_ImageSecondResource.sprite = m_BaseSpriteSet.GetSprite(spriteType3);
		m_ImageThirdResource.sprite = m_BaseSpriteSet.GetSprite(spriteType4);
		// Current and next capacity come from the rows for num and num + 1, e.g. a storage at
		// level 2 reads rows 2 and 3.
		Datatable.GuildUpgrade guildUpgrade4 = Datatable.Inst.dtGuildUpgrade[num];
		Datatable.GuildUpgrade guildUpgrade5 = Datatable.Inst.dtGuildUpgrade[num + 1];
		m_TextCurrentStorage.text = guildUpgrade4.GetStorageCapacityUnit();
		m_TextNextStorage.text = guildUpgrade5.GetStorageCapacityUnit();
		// Below the cap the current-to-next block is shown; at the cap only the max block, holding
		// the current capacity, is shown.
		if (num < maxUpgradeLevel)
		{
			m_MaxLevelInfo.SetActive(value: false);
			m_NextLevelInfo.SetActive(value: true);
		}
		else
		{
			m_MaxLevelInfo.SetActive(value: true);
			m_NextLevelInfo.SetActive(value: false);
			m_TextMaxStorage.text = guildUpgrade4.GetStorageCapacityUnit();
		}
		// Only the master and vice master get upgrade controls; other members see neither button.
		switch ((GuildAuthority)AccountDataStore.instance.guildData.GetGuildMyMemberData().authority)
		{
		case GuildAuthority.MASTER:
		case GuildAuthority.VICE_MASTER:
			if (num >= maxUpgradeLevel)
			{
				m_MaxUpgradeButton.SetActive(value: true);
				m_UpgradeButton.SetActive(value: false);
				break;
			}
			m_MaxUpgradeButton.SetActive(value: false);
			m_UpgradeButton.SetActive(value: true);
			m_CostIconObject[0].SetActive(dtGuildBuilding.UpgradeRes_Dark == 1);
			m_CostIconObject[1].SetActive(dtGuildBuilding.UpgradeRes_Lumber == 1);
			m_CostIconObject[2].SetActive(dtGuildBuilding.UpgradeRes_Cubic == 1);
			// Cost per resource in dark, lumber, cubic order, using the next level's
			// StorageUpCost; a resource the building does not consume stays 0.
			int[] array = new int[3];
			if (dtGuildBuilding.UpgradeRes_Dark == 1)
			{
				array[0] = guildUpgrade5.StorageUpCost;
			}
			if (dtGuildBuilding.UpgradeRes_Lumber == 1)
			{
				array[1] = guildUpgrade5.StorageUpCost;
			}
			if (dtGuildBuilding.UpgradeRes_Cubic == 1)
			{
				array[2] = guildUpgrade5.StorageUpCost;
			}
			// The next level may require a minimum hall level. Example: with the hall at level 3
			// and StorageEnableHallLevel 5, the building is marked locked, and a tap reports level
			// 5 instead of sending a request.
			m_UnlockLevel = Datatable.Inst.dtGuildUpgrade[num + 1].StorageEnableHallLevel;
			// The hall check comes first, so a locked building is reported as locked even when
			// resources would also fall short.
			if (AccountDataStore.instance.guildData.level < m_UnlockLevel)
			{
				m_BuildingStatus = GuildBuildingStatus.GuildBuildingLockLevel;
				m_TextCost.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
			}
			else if (value.point >= array[0] && value2.point >= array[1] && value3.point >= array[2])
			{
				m_TextCost.color = m_DefaultCostTextColor;
			}
			else
			{
				m_BuildingStatus = GuildBuildingStatus.GuildBuildingLackOfMoney;
				m_TextCost.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
			}
			// Cost text and the layout rebuild are set only here, because every other path hides
			// the upgrade button.
			m_TextCost.text = Giant.Util.GetGuildResourceUnit(guildUpgrade5.StorageUpCost);
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_CostLayout);
			break;
		default:
			m_MaxUpgradeButton.SetActive(value: false);
			m_UpgradeButton.SetActive(value: false);
			break;
		}
	}

	public void OnClickUpgradeBtn()
	{
		// Uses the status set by the last UpdateUI: sends the upgrade for the shown storage, or
		// tells the player why it cannot be sent.
		switch (m_BuildingStatus)
		{
		case GuildBuildingStatus.GuildBuildingNormal:
			GiantHandler.Inst.doUpgradeGuildBuilding((int)m_IdBuilding).SetSuccessAction(delegate
			{
				// Shows the effect, which its completion action hides again, and redraws at the
				// new level.
				m_EffectGenerator.gameObject.SetActive(value: true);
				UpdateUI();
			}).SetFailureAction(OnRequestFailure);
			break;
		case GuildBuildingStatus.GuildBuildingLackOfMoney:
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
			break;
		case GuildBuildingStatus.GuildBuildingLockLevel:
			// The message carries the hall level saved in m_UnlockLevel.
			GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.GUILD_UNLOCK_HALL_LEVEL_1, m_UnlockLevel));
			break;
		}
	}

	public void OnClickUpgradeMaxBtn()
	{
		GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVELUP_MAXLEVEL));
	}

	public void OnClickBtnInfo()
	{
		// The tooltip is for the storage currently shown.
		TooltipManager.Inst.ShowTooltip(TooltipType.GuildBuilding, m_InfoRectTransform, m_IdBuilding);
	}

	/// <summary>
	/// Passes the error to the default handler; its follow-up reloads guild data and redraws when
	/// the error calls for a guild refresh.
	/// </summary>
	private void OnRequestFailure(object error)
	{
		GiantHandler.DefaultRequestFailure(error, delegate
		{
			if (Util.IsGuildRefreshError(error))
			{
				GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
				{
					UpdateUI();
				});
			}
		});
	}
}

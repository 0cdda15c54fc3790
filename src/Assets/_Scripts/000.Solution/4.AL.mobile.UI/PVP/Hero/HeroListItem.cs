/*
 * Shows one hero in a hero list on top of CharListItem's face, level, lock and grayscale.
 * UpdateControl redraws rank, stars, role and group icons from the held GiantHeroData.
 * Mode-specific Check methods for group battle, world boss, guild war and duel only switch markers
 * on, so ResetUsableData should run before them when an item is reused.
 */
using System.Collections.Generic;
using UnityEngine;

// 영웅 리스트 아이템
public class HeroListItem : CharListItem
{
	[SerializeField]
	private STImage m_GroupImage = null;
	[SerializeField]
	private STImage m_RoleImage = null;
	[SerializeField]
	private STText m_RankText = null;
	[SerializeField]
	private EvoStarItem m_EvoStarItem = null;
	[SerializeField]
	private SpriteSet m_HeroSpriteSet = null;
	[SerializeField]
	private GameObject m_NotiObj = null;
	[SerializeField]
	private GameObject m_AssignObj = null;
	[SerializeField]
	private GameObject m_BrokenObj = null;
	[SerializeField]
	private GameObject m_EliteObj = null;
	[SerializeField]
	private GameObject m_SupporterObj = null;
	[SerializeField]
	private GameObject m_PenaltyBgObj = null;
	[SerializeField]
	private STImage[] m_StatIcons = null;
	[SerializeField]
	private GameObject m_BuffAnimationObj = null;

	private GiantHeroData m_MyData = null;

	public GiantHeroData GetHeroData() { return m_MyData; }

	/// <summary>
	/// Redraws, then either recomputes the notification dot or clears it.
	/// </summary>
	public void SetHeroData(GiantHeroData data, bool isCheckNotification = true)
	{
		m_MyData = data;
		UpdateControl();

		if (isCheckNotification)
		{
			CheckNotification();
		}
		else
		{
			ResetNotification();
		}
	}

	public override void UpdateData()
	{
		// Refetches the hero by its current id and clears the notification dot instead of
		// rechecking it.
		SetHeroData(AccountDataStore.instance.GetHeroData(m_MyData.idHero), false);
	}

	// 가진 데이터로 다시 보여준다
	public void RefreshData()
	{
		// Redraws from the held object without refetching and leaves notifications alone.
		UpdateControl();
	}

	public override int GetID()
	{
		return m_MyData.idHero;
	}

	public void SetSelectType(HeroSelectType type)
	{
		m_EliteObj.SetActive(type == HeroSelectType.Elite);
		m_SupporterObj.SetActive(type == HeroSelectType.Supporter);
		// Any type other than Default also turns on the base selection marker.
		Selected(type != HeroSelectType.Default);
	}

	public override void Release()
	{
		m_EliteObj.SetActive(false);
		m_SupporterObj.SetActive(false);
		base.Release();
	}

	private void UpdateControl()
	{
		SetData(m_MyData.faceImage, m_MyData.level, m_MyData.isLocked);
		SetGrayScale(m_MyData.isLocked);

		SetRank(m_MyData.rank);
		m_EvoStarItem.SetEvo(m_MyData.evo);
		// The role is a 1-based offset: role 1 uses SpriteCommonClass_000_01 and role 2 the next
		// sprite type.
		m_RoleImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteCommonClass_000_01 + m_MyData.role - 1));

		// A group of 0 or less hides the group icon; group g uses the sprite g − 1 members after
		// SpriteGuild_000_01.
		if (m_MyData.group > 0)
		{
			m_GroupImage.gameObject.SetActive(true);
			m_GroupImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteGuild_000_01 + m_MyData.group - 1));
		}
		else
		{
			m_GroupImage.gameObject.SetActive(false);
		}
	}

	private void SetRank(int rank)
	{
		if (rank > 0)
		{
			m_RankText.gameObject.SetActive(true);
			m_RankText.text = rank.ToString();
		}
		else
		{
			m_RankText.gameObject.SetActive(false);
		}
	}

	#region Notification
	public void CheckNotification()
	{
		// A locked hero shows only the summon notification and ignores the other flags.
		if (m_MyData.isLocked)
		{
			m_NotiObj.SetActive(m_MyData.isSummonNotification);
			return;
		}

		m_NotiObj.SetActive(m_MyData.isLevelUpNotification
			|| m_MyData.isEquipNotification
			|| m_MyData.isRankUpNotification
			|| m_MyData.isSkillNotification
			|| m_MyData.isEvolutionNotification);
	}

	public void ResetNotification()
	{
		m_NotiObj.SetActive(false);
	}
	#endregion

	#region Usable
	// 채집이나 NPC 에 배치된 영웅인지 보여준다
	public void CheckAssignData()
	{
		m_AssignObj.SetActive(m_MyData.isGatherDispatch);
	}

	/// <summary>
	/// Turns off every marker the usable checks can set, including all stat icons.
	/// </summary>
	public void ResetUsableData()
	{
		m_PenaltyBgObj.SetActive(false);
		m_BuffAnimationObj.SetActive(false);
		m_BrokenObj.SetActive(false);

		for (int i = 0; i < m_StatIcons.Length; ++i)
		{
			m_StatIcons[i].gameObject.SetActive(false);
		}
	}

	// 그룹 전투 : 버프 받는 그룹이면 버프 연출
	public void CheckUsableData(int groupBuff)
	{
		m_BuffAnimationObj.SetActive(m_MyData.group == groupBuff);
	}

	// 월드 보스 : 영웅에게 맞는 옵션 아이콘
	public void CheckUsableData(GiantWorldBossData worldBossData)
	{
		if (worldBossData == null)
		{
			return;
		}

		List<Datatable.WorldBossOption> optionList = worldBossData.options;
		// The loop is capped at the smaller of icon count and option count. For example, with 3
		// icons and 5 options, options 3 and 4 are never tested. Matching options fill icons from
		// the front: if only options 0 and 2 fit, they take icons 0 and 1.
		int iconCount = Mathf.Min(m_StatIcons.Length, optionList.Count);
		int iconPos = 0;

		for (int i = 0; i < iconCount; ++i)
		{
			if (optionList[i].IsFitTarget(m_MyData.role, m_MyData.group))
			{
				m_StatIcons[iconPos].gameObject.SetActive(true);
				m_StatIcons[iconPos++].sprite = AssetBundleManager.Inst.GetBuffIcon(optionList[i].Icon);
			}
		}
	}

	// 길드전 : 랭크 제한과 부상
	public void CheckUsableGuildData(int minRank)
	{
		// A minRank of 0 means no limit. With minRank 5, a rank-3 hero is banned.
		bool isBanRank = minRank > 0 && m_MyData.rank < minRank;

		m_PenaltyBgObj.SetActive(isBanRank);
		m_BrokenObj.SetActive(m_MyData.isBroken);

		if (isBanRank && m_StatIcons.Length > 0)
		{
			m_StatIcons[0].gameObject.SetActive(true);
			m_StatIcons[0].sprite = m_HeroSpriteSet.GetSprite(SpriteType.IconHero_Ban_Rank);
		}
	}

	// 결투 : 금지 영웅, 버프 그룹
	public void CheckUsableDuelData(int groupBuff)
	{
		// A banned hero returns early, so the buff animation is left in its previous state.
		if (AccountDataStore.instance.duelSeasonInfo.IsBannedHero(m_MyData.idHero) && m_StatIcons.Length > 0)
		{
			m_StatIcons[0].gameObject.SetActive(true);
			m_StatIcons[0].sprite = m_HeroSpriteSet.GetSprite(SpriteType.IconHero_Ban);
			return;
		}

		m_BuffAnimationObj.SetActive(m_MyData.group == groupBuff);
	}
	#endregion
}

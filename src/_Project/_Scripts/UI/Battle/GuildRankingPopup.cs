/*
 * Popup for guild battle rankings, with a current ranking tab and reward tabs. Awake sorts the
 * reward table once. Show clears old data and requests fresh rankings unless
 * GetGBCalculateSeasonID is above zero, and in every branch it ends by calling ShowPopup and
 * completing the show animation. ShowPopup sets the title and selects the nowBattle tab.
 * UpdateScroll rebuilds the recycled list for the chosen tab from either the account ranking data
 * or the sorted reward table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildRankingPopup : PopupUI
{
	/// <summary>
	/// Values 0 to 2 match the tab indices; only nowBattle is tested, so nowReward and afterReward
	/// both show the reward table.
	/// </summary>
	public enum RankingType
	{
		nowBattle,
		nowReward,
		afterReward
	}

	[SerializeField] private STText m_NowRankingTitleText;
	[SerializeField] private GameObject m_MyGuildObject;
	[SerializeField] private TabButtonGroup m_TabButtonGroup;
	[SerializeField] private STDynamicScrollRect m_RankingScrollRect;
	[SerializeField] private GameObject m_EmptyObject;
	[SerializeField] private GuildBattleRankingListItem m_GuildBattleRankingListItemPrefab;
	[SerializeField] private WorldBossRewardListItem m_WorldBossRewardListItemPrefab;

	/// <summary>
	/// Row count of the current tab, also passed to each reward row.
	/// </summary>
	private int m_RankingCount;

	private List<Datatable.GBRanking> m_GBRankingList;

	protected override void Awake()
	{
		base.Awake();
		m_GBRankingList = Datatable.Inst.dtGBRanking.Values.ToList();
		// Positive rankings sort before negative ones, and each sign group sorts ascending;
		// rankings 3, -1, 1 become 1, 3, -1.
		m_GBRankingList.Sort(delegate (Datatable.GBRanking x, Datatable.GBRanking y)
		{
			if (x.Ranking > 0 && y.Ranking < 0)
			{
				return -1;
			}

			if (x.Ranking < 0 && y.Ranking > 0)
			{
				return 1;
			}

			return x.Ranking > y.Ranking ? 1 : x.Ranking < y.Ranking ? -1 : 0;
		});
	}

	public override void Show(params object[] values)
	{
		// Used by every outcome, so the popup always finishes opening, with or without ranking
		// data.
		Action onEndInit = delegate
		{
			ShowPopup();
			CompleteShowAnimation();
		};

		base.Show(values);

		m_NowRankingTitleText.text = string.Empty;
		m_RankingScrollRect.Clear();
		// Stored rankings are cleared before any request, so a skipped or failed request leaves
		// the nowBattle tab empty.
		AccountDataStore.instance.guildBattleRankingData.guildBattleRanking.Clear();

		// While a calculation season ID is set, no request is sent; the message is shown and the
		// popup opens with the cleared list.
		if (Datatable.Inst.GetGBCalculateSeasonID() > 0)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BATTLE_TOWER_CALCULATE_TIME);
			onEndInit();
			return;
		}

		GiantHandler.Inst.doGuildBattleRanking()
			.SetSuccessAction(onEndInit)
			.SetFailureAction(delegate (object error)
			{
				// The popup opens before the default failure handling runs.
				onEndInit();
				GiantHandler.DefaultRequestFailure(error);
			});
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		// Hide completes at once, with no wait for a hide animation.
		CompleteHideAnimation();
	}

	private void ShowPopup()
	{
		UITextEnum textKey = UITextEnum.NONE;
		// The title uses the reward text while a calculation season ID is set, or once the ranking
		// data reports isComplete; otherwise it uses the battle text.
		if (Datatable.Inst.GetGBCalculateSeasonID() > 0)
		{
			textKey = UITextEnum.BATTLE_RANKING_NOW_REWARD;
		}
		else
		{
			textKey = (!AccountDataStore.instance.guildBattleRankingData.isComplete) ? UITextEnum.BATTLE_RANKING_NOW_BATTLE : UITextEnum.BATTLE_RANKING_NOW_REWARD;
		}

		m_NowRankingTitleText.text = Datatable.Inst.GetUIText(textKey);
		m_TabButtonGroup.Init(OnClickTabButton);
		// Selects the nowBattle tab, index 0, as the opening tab.
		m_TabButtonGroup.OnTouchTabButton((int)RankingType.nowBattle);
	}

	private void OnClickTabButton(int index)
	{
		UpdateScroll(index);
	}

	public void OnClickBtnClose()
	{
		Hide();
	}

	private void UpdateScroll(int tabIndex)
	{
		m_RankingScrollRect.Clear();

		if (tabIndex == (int)RankingType.nowBattle)
		{
			m_RankingCount = AccountDataStore.instance.guildBattleRankingData.guildBattleRanking.Count;
			m_MyGuildObject.SetActive(false);
			m_EmptyObject.SetActive(m_RankingCount == 0);

			// isComplete is read once here and captured, so every row of this build uses the same
			// value.
			var isComplte = AccountDataStore.instance.guildBattleRankingData.isComplete;
			m_RankingScrollRect.InitList(m_RankingCount,
				delegate (int index, STScrollRectItem item)
				{
					return MakeRankingItem(index, isComplte, (GuildBattleRankingListItem)item, index);
				});
		}
		else
		{
			// dtGBRanking.Count equals the length of m_GBRankingList, which Awake built from the
			// same table's values.
			m_RankingCount = Datatable.Inst.dtGBRanking.Count;
			m_MyGuildObject.SetActive(false);
			m_EmptyObject.SetActive(m_RankingCount == 0);
			m_RankingScrollRect.InitList(m_RankingCount,
				delegate (int index, STScrollRectItem item)
				{
					return MakeRewardItem(index, (WorldBossRewardListItem)item, m_GBRankingList[index]);
				});
		}
	}

	private GuildBattleRankingListItem MakeRankingItem(int index, bool isComplete, GuildBattleRankingListItem item, int itemData)
	{
		if (item == null)
		{
			item = m_RankingScrollRect.GetReuseItem(m_GuildBattleRankingListItemPrefab);
		}
		else if (item.IsActive() && item.idItemInitData == index)
		{
			return item;
		}

		// Ranks are one-based, so index 0 shows rank 1; recording idItemInitData lets a later call
		// for the same active row return early.
		item.SetData(index + 1, isComplete, AccountDataStore.instance.guildBattleRankingData.guildBattleRanking[index]);
		item.idItemInitData = index;
		return item;
	}

	private WorldBossRewardListItem MakeRewardItem(int index, WorldBossRewardListItem item, Datatable.GBRanking gbRanking)
	{
		if (item == null)
		{
			item = m_RankingScrollRect.GetReuseItem(m_WorldBossRewardListItemPrefab);
		}
		else if (item.IsActive() && item.idItemInitData == index)
		{
			return item;
		}

		// Reward rows get the zero-based index and the tab's total row count.
		item.SetData(index, m_RankingCount, gbRanking);
		item.idItemInitData = index;
		return item;
	}
}

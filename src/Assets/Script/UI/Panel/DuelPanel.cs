/*
 * Shows the duel lobby. On show it requests the duel ranking, and whether that succeeds or fails
 * it fills in rank, points, the season timer and the tab pages. A coroutine then waits for a new
 * season and reloads the lobby, which runs UpdateUI again.
 */
using System.Collections;
using Giant;
using UnityEngine;

public class DuelPanel : Panel
{
	[SerializeField]
	private STText m_RankingText;

	[SerializeField]
	private STText m_PointText;

	[SerializeField]
	private TabButtonGroup m_TabButtonGroup;

	[SerializeField]
	private STText m_RemainTimeStateText;

	[SerializeField]
	private TimeTextLinker m_RemainTimeTextLinker;

	[SerializeField]
	private DuelSubPageBase[] m_SubPages;

	/// <summary>
	/// All sub-pages start hidden; the tab group activates one on the first UpdateUI.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < m_SubPages.Length; i++)
		{
			m_SubPages[i].gameObject.SetActive(false);
		}
	}

	protected override void Show(params object[] values)
	{
		m_RankingText.text = string.Empty;
		m_PointText.text = string.Empty;
		ShowPanel();
		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
	}

	public void OnClickShopButton()
	{
		PanelManager.inst.PushPanel(PanelType.Purchase, false, PURCHASE_GROUP.SPECIAL, Datatable.Inst.settingData.PurchaseSubCategoryArena);
	}

	private void ShowPanel()
	{
		TimeTextInit();
		// On failure, UpdateUI still runs after the default error handling, so the panel fills
		// with the ranking data already stored.
		GiantHandler.Inst.doDuelRanking().SetSuccessAction(UpdateUI).SetFailureAction(delegate(object error)
		{
			GiantHandler.DefaultRequestFailure(error, null);
			UpdateUI();
		});
	}

	private void UpdateUI()
	{
		m_RemainTimeTextLinker.timeEndAction = TimeTextInit;
		MyInfoInit();
		TimeTextInit();
		int selectedIndex = m_TabButtonGroup.SelectedIndex;
		// SelectedIndex -1 means the tabs were never set up, so they are initialized and tab 0 is
		// opened. Later updates switch the current page off and on to refresh it.
		if (selectedIndex == -1)
		{
			m_TabButtonGroup.Init(OnClickTabButton);
			m_TabButtonGroup.OnTouchTabButton(0);
		}
		else
		{
			m_SubPages[selectedIndex].gameObject.SetActive(false);
			m_SubPages[selectedIndex].gameObject.SetActive(true);
		}
		// Started by name so this StopCoroutine ends any previous run, leaving only one check loop
		// active.
		StopCoroutine("CheckTime");
		StartCoroutine("CheckTime");
	}

	private IEnumerator CheckTime()
	{
		SeasonInfo seasonInfo = AccountDataStore.instance.duelSeasonInfo;
		// Polls once per frame until the season turns over.
		while (!seasonInfo.IsNewSeason())
		{
			yield return null;
		}
		StartCoroutine(seasonInfo.UpdateLobbySub(UpdateUI));
	}

	private void MyInfoInit()
	{
		int rank = AccountDataStore.instance.duelUserRanking.rank;
		m_RankingText.text = Util.GetRankFormat(rank);
		m_PointText.text = Util.GetPointFormat(AccountDataStore.instance.duelSeasonInfo.duelPoint);
	}

	private void TimeTextInit()
	{
		SeasonInfo duelSeasonInfo = AccountDataStore.instance.duelSeasonInfo;
		// While on season, the timer counts to the season end. During the checking time it counts
		// to the reward start. Otherwise it counts to the next season's start, or shows a dash
		// when idSeasonNext is 0.
		if (duelSeasonInfo.IsOnSeason())
		{
			m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_SEASON_TIME);
			m_RemainTimeTextLinker.SetServerEndTime(duelSeasonInfo.endDate);
			return;
		}
		if (duelSeasonInfo.IsCheckingTime())
		{
			m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_CHECK_TIME);
			m_RemainTimeTextLinker.SetServerEndTime(duelSeasonInfo.rewardStartDate);
			return;
		}
		m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_NEXT_TIME);
		if (duelSeasonInfo.idSeasonNext == 0)
		{
			m_RemainTimeTextLinker.SetText("-");
		}
		else
		{
			m_RemainTimeTextLinker.SetServerEndTime(duelSeasonInfo.startDateNext);
		}
	}

	private void OnClickTabButton(int index)
	{
		for (int i = 0; i < m_SubPages.Length; i++)
		{
			m_SubPages[i].gameObject.SetActive(i == index);
		}
	}
}

/*
 * Runs the PvP screen. On show it marks PvP as the account's current content and hides every page.
 * It then asks the server for the hero ranking and builds the UI whether the request succeeds or
 * fails. UpdateUI wires the tab group, gates the defense buttons by area ownership and sets the
 * season countdown. It also starts a coroutine that rebuilds the UI once a new season begins.
 * Hiding clears the content type and invokes the PvP log's update delegate if one is set.
 */
using System.Collections;
using UnityEngine;

public class PvpDetailPanel : Panel
{
	#region 에디터 연결
    [SerializeField] private UIPvpHistoryPageHandler	m_PvpHistoryHandler;
	[SerializeField] private UIPvpRewardPageHandler		m_PvpRewardHandler;
	[SerializeField] private UIPvpRankingListPageHandler 	m_RankingListHandler;
	[SerializeField] private UIPvpMyRankingInfoPageHandler 	m_MyRankingInfoHandler;
	[SerializeField] private UIPvpDeckPageHandler m_PvpDeckHandler;

	[SerializeField] private TabButtonGroup	m_TabButtonGroup;

	[SerializeField] private GameObject m_RevengeNoti;

	[SerializeField] private STGrayScaleGroup[] m_pvpGrayGroup;
	[SerializeField] private CanvasGroup[] m_pvpCanvasGroup;
	[SerializeField] private STButton[] m_pvpButtons;

	[SerializeField] private STText m_RemainTimeStateText;
	[SerializeField] private TimeTextLinker m_RemainTimeTextLinker;
    #endregion

	/// <summary>
	/// The tab reopened on each rebuild. It is set from the first Show argument and overwritten on
	/// every tab selection, so a season rebuild returns to the last chosen tab.
	/// </summary>
	PvpMainTabType m_CurrentTab;

	//----------------------------------------------------------------------
	protected override void Show(params object[] values)
	{
		AccountDataStore.instance.currentContentType = CONTENT_TYPE.PVP;

		// With no arguments, the previously stored tab is kept, which is the enum's default on a
		// first show.
		if(values.Length >= 1)
			m_CurrentTab = (PvpMainTabType)values[0];
		
		ShowPanel();
		CompleteShowAnimation();
	}
	//----------------------------------------------------------------------
	protected override void Hide(params object[] values)
	{
		AccountDataStore.instance.currentContentType = CONTENT_TYPE.NONE;
		if(AccountDataStore.instance.pvpLog.updateDelegate != null)
			AccountDataStore.instance.pvpLog.updateDelegate();
		
		CompleteHideAnimation();
	}
	//----------------------------------------------------------------------

	private void ShowPanel()
	{
		SetPrepareUI();	
		
		// UpdateUI runs on both outcomes, so the tabs are still built after the default failure
		// handling.
		GiantHandler.Inst.doPvpHeroRanking()
		.SetSuccessAction(()=>
		{
			UpdateUI();
		})
		.SetFailureAction((object error) => 
		{
			GiantHandler.DefaultRequestFailure(error);
			UpdateUI();
		});
	}

	/// <summary>
	/// Hides all five page handlers until the ranking request answers; OnSelectTab then turns on
	/// only those for the chosen tab.
	/// </summary>
	private void SetPrepareUI()
	{
		//미리 비활성화
		m_PvpHistoryHandler.gameObject.SetActive(false);
		m_PvpRewardHandler.gameObject.SetActive(false);
		m_RankingListHandler.gameObject.SetActive(false);
		m_MyRankingInfoHandler.gameObject.SetActive(false);
		m_PvpDeckHandler.gameObject.SetActive(false);
	}

	private void UpdateUI()
	{
		m_TabButtonGroup.Init(OnSelectTab);
		// Touches the stored tab right after registering OnSelectTab, so each rebuild reopens that
		// tab.
		m_TabButtonGroup.OnTouchTabButton((int)m_CurrentTab);

		m_RevengeNoti.SetActive(AccountDataStore.instance.pvpLog.CheckRevengeNoti());

		//방어덱 설정시 범위
		if(AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.PvpDefenseEnableArea) == false)
        {
            // Without the required area, the defense controls are greyed and drawn at half alpha,
            // and each button is given OnCheckButtonRunEnable as its run check.
            for(int i = 0 ; i < m_pvpGrayGroup.Length; ++i)
            {
                m_pvpGrayGroup[i].SetActive(true);
            }

			for(int i = 0 ; i < m_pvpCanvasGroup.Length ; ++i)
			{
				m_pvpCanvasGroup[i].alpha = 0.5f;
			}

			for(int i = 0 ; i < m_pvpButtons.Length; ++i)
			{
				m_pvpButtons[i].isCheckRunEnableFunc = OnCheckButtonRunEnable;
			}
        }
        else
        {
            for(int i = 0 ; i < m_pvpGrayGroup.Length; ++i)
            {
                m_pvpGrayGroup[i].SetActive(false);
            }

			for(int i = 0 ; i < m_pvpCanvasGroup.Length ; ++i)
			{
				m_pvpCanvasGroup[i].alpha = 1;
			}
        }

		//말풍선
		m_RemainTimeTextLinker.timeEndAction = TimeTextInit;
		// Registered as the end action, so when a countdown expires the text moves on to the next
		// season phase.
		TimeTextInit();


		//타이머
		StopCoroutine(nameof(CheckTime));
		StartCoroutine(nameof(CheckTime));
	}

	/// <summary>
	/// Polls once per frame until the season info reports a new season. It then runs the lobby
	/// update with UpdateUI as its callback, which restarts this coroutine.
	/// </summary>
	private IEnumerator CheckTime()
	{
		while(AccountDataStore.instance.pvpSeasonInfo.IsNewSeason() == false)
		{
			yield return null;
		}

		StartCoroutine(AccountDataStore.instance.pvpSeasonInfo.UpdateLobbySub(UpdateUI));
	}
	
	/// <summary>
	/// Picks one of three phases. During a season it counts down to endDate, and during the
	/// checking time to rewardStartDate. Otherwise it counts to the next season's start, or shows
	/// "-" when idSeasonNext is 0.
	/// </summary>
	private void TimeTextInit()
	{
		var curPvpSeasonInfo = AccountDataStore.instance.pvpSeasonInfo;
		
		if(curPvpSeasonInfo.IsOnSeason() == true)
		{
			m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_SEASON_TIME);
			m_RemainTimeTextLinker.SetServerEndTime(curPvpSeasonInfo.endDate);
		}
		else if(curPvpSeasonInfo.IsCheckingTime() == true)
		{
			m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_CHECK_TIME);
			m_RemainTimeTextLinker.SetServerEndTime(curPvpSeasonInfo.rewardStartDate);
		}
		else
		{
			//다음시즌 준비중
			m_RemainTimeStateText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_NEXT_TIME);
			
			if(curPvpSeasonInfo.idSeasonNext == 0)
				m_RemainTimeTextLinker.SetText("-");
			else
				m_RemainTimeTextLinker.SetServerEndTime(curPvpSeasonInfo.startDateNext);
		}
	}

	/// <summary>
	/// Shows a message naming the missing area, then returns the area's ownership to the button.
	/// </summary>
	private bool OnCheckButtonRunEnable()
    {
		int areaID = Datatable.Inst.settingData.PvpDefenseEnableArea;
        if (AccountDataStore.instance.IsExistArea(areaID) == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.LOBBY_MAIN_AREA_DISABLE_MODE, Datatable.Inst.GetAreaName(areaID));   
        }
        return AccountDataStore.instance.IsExistArea(areaID);
    }

	/// <summary>
	/// A value matching no case is still stored but changes no page. The attack and defense logs
	/// share the history handler: InitUI(true) for attacks, false for defense, each only when its
	/// log is non-null.
	/// </summary>
	private void OnSelectTab(int tabIdx)
	{
		m_CurrentTab = (PvpMainTabType)tabIdx;
		switch((PvpMainTabType)tabIdx)
		{
			case PvpMainTabType.PvpRanking:
			{
				m_RankingListHandler.gameObject.SetActive(true);	
				m_MyRankingInfoHandler.gameObject.SetActive(true);
				m_PvpHistoryHandler.gameObject.SetActive(false);
				m_PvpDeckHandler.gameObject.SetActive(false);
				m_PvpRewardHandler.gameObject.SetActive(false);
				m_RankingListHandler.InitData();
				m_MyRankingInfoHandler.SetData();	
			}
			break;
			case PvpMainTabType.PvpReward:
			{
				m_RankingListHandler.gameObject.SetActive(false);	
				m_MyRankingInfoHandler.gameObject.SetActive(false);
				m_PvpHistoryHandler.gameObject.SetActive(false);
				m_PvpDeckHandler.gameObject.SetActive(false);	
				m_PvpRewardHandler.gameObject.SetActive(true);
				m_PvpRewardHandler.Init();
			}
			break;
			case PvpMainTabType.PvpAttackLog:
			{
				m_PvpHistoryHandler.gameObject.SetActive(true);	
				m_RankingListHandler.gameObject.SetActive(false);	
				m_MyRankingInfoHandler.gameObject.SetActive(false);
				m_PvpDeckHandler.gameObject.SetActive(false);
				m_PvpRewardHandler.gameObject.SetActive(false);
				if(AccountDataStore.instance.pvpLog.battleLog != null)	
					m_PvpHistoryHandler.InitUI(true);
			}
			break;
			case PvpMainTabType.PvpDefenseLog:
			{
				// Opening the defense log clears the revenge notice set in UpdateUI.
				m_RevengeNoti.SetActive(false);	
				m_PvpHistoryHandler.gameObject.SetActive(true);		
				m_RankingListHandler.gameObject.SetActive(false);	
				m_MyRankingInfoHandler.gameObject.SetActive(false);
				m_PvpDeckHandler.gameObject.SetActive(false);	
				m_PvpRewardHandler.gameObject.SetActive(false);
				if(AccountDataStore.instance.pvpLog.defenseLog != null)
					m_PvpHistoryHandler.InitUI(false);
			}
			break;
			case PvpMainTabType.PvpDefenseDeck:
			{
				m_PvpDeckHandler.gameObject.SetActive(true);
				m_PvpHistoryHandler.gameObject.SetActive(false);
				m_RankingListHandler.gameObject.SetActive(false);	
				m_MyRankingInfoHandler.gameObject.SetActive(false);
				m_PvpRewardHandler.gameObject.SetActive(false);
			}
			break;
		}
	}	
}

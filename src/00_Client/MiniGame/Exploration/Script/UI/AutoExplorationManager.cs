using System;
using System.Collections;
using EnumExtensions;
using UnityEngine;

/// <summary>
/// 자동 탐색 : 탐색 화면에서 설정이 허락한 카드를 하나씩 열고 (전투 카드는 자동 탐색 편성으로 싸운다), 남은 카드가 없으면
/// 정한 횟수만큼 다시 탐색한다. 진행 상황(탐색/피버/전투 횟수, 시간)을 모으고,
/// 로비/전투 진행 팝업과 끝났을 때 결과 팝업을 보여준다.
/// 설정의 비트: play*Type 은 열지 않을 카드, stopCardType 은 멈출 카드(EP_CATEGORY - 1), stopItemType 은 멈출 아이템 등급.
/// </summary>
public class AutoExplorationManager : MonoBehaviour
{
	// 설정 팝업의 플레이 버튼 (PlayMonsterStage, PlayBattle, PlayBattleReward, PlayGather) : 버튼 번호별 카드. 앞의 둘은 전투.
	private static readonly EP_CATEGORY[][] s_PlayCards =
	{
		new[] { EP_CATEGORY.STAGE_MONSTER, EP_CATEGORY.STAGE_BOSS, EP_CATEGORY.STAGE_EXTRABOSS, EP_CATEGORY.STAGE_DUNGEON_TARGET },
		new[] { EP_CATEGORY.GROUP_BATTLE, EP_CATEGORY.STAGE_WORLDBOSS },
		new[] { EP_CATEGORY.GOLD, EP_CATEGORY.TREASURE_SINGLE, EP_CATEGORY.TREASURE_NORMAL },
		new[] { EP_CATEGORY.GATHER_HERB, EP_CATEGORY.GATHER_VEIN, EP_CATEGORY.GATHER_TREE },
	};

	[SerializeField] private AutoExplorationPopup m_LobbyPopupPrefab;
	[SerializeField] private AutoExplorationPopup m_BattlePopupPrefab;
	[SerializeField] private AutoExplorationResultPopup m_ResultPopupPrefab;

	private static AutoExplorationManager m_Inst;
	public static AutoExplorationManager Inst { get { return m_Inst; } }

	private AutoExplorationSettingData m_SettingData;
	private AutoExplorationResultData m_ResultData;
	private Coroutine m_PlayCoroutine;

	public bool isPlaying { get; private set; }
	public bool isReserveStop { get; set; }
	public bool isNeedShowPopup { get; private set; }

	private void Awake()
	{
		m_Inst = this;
	}

	private void Update()
	{
		if (isPlaying)
			m_ResultData.time += Time.unscaledDeltaTime;
	}

	public void StartPlay(AutoExplorationSettingData settingData)
	{
		m_SettingData = settingData;
		m_ResultData = new AutoExplorationResultData();
		m_ResultData.Check(AccountDataStore.instance.user);	// 시작할 때의 재화 기준

		isPlaying = true;
		isReserveStop = false;

		ShowAutoExplorationLobbyPopup();
		ResumePlay();
	}

	/// <summary>
	/// 탐색 화면이 보일 때 (시작할 때, 전투나 다른 화면에서 돌아왔을 때) : 카드 열기와 탐색을 이어간다.
	/// </summary>
	public void ResumePlay()
	{
		if (m_PlayCoroutine == null)
			m_PlayCoroutine = StartCoroutine(Play());
	}

	public void StopPlay(AutoExplorationStopReason reason, int reasonValue = 0)
	{
		isPlaying = false;
		isReserveStop = false;

		HideAutoExplorationPopup();

		GlobalPopupManager.Inst.ShowPopup(m_ResultPopupPrefab, m_SettingData, m_ResultData, reason, reasonValue);
	}

	public void AddSearchCount()
	{
		m_ResultData.searchCount++;
	}

	public void AddFeverCount()
	{
		m_ResultData.feverCount++;
	}

	public void AddBattleCount(bool isWin)
	{
		if (isWin)
			m_ResultData.succBattleCount++;
		else
			m_ResultData.failBattleCount++;
	}

	public void ShowAutoExplorationLobbyPopup()
	{
		isNeedShowPopup = false;
		GlobalPopupManager.Inst.ShowPopup(m_LobbyPopupPrefab, m_SettingData, m_ResultData);
	}

	public void ShowAutoExplorationBattlePopup()
	{
		isNeedShowPopup = false;
		GlobalPopupManager.Inst.ShowPopup(m_BattlePopupPrefab, m_SettingData, m_ResultData);
	}

	/// <summary>
	/// 진행 팝업을 닫는다. (씬을 떠날 때) 다음 탐색 화면에서 다시 보여준다.
	/// </summary>
	public void HideAutoExplorationPopup()
	{
		GlobalPopupManager.Inst.HidePopup(m_LobbyPopupPrefab);
		GlobalPopupManager.Inst.HidePopup(m_BattlePopupPrefab);
		isNeedShowPopup = true;
	}

	/// <summary>
	/// 탐색 화면이 떠 있는 동안 AutoExplorationCardOpenTime 마다 한 걸음 (카드 연출과 요청이 끝난 뒤).
	/// 전투를 시작하거나 다른 화면으로 가면 끝나고, 돌아와 ResumePlay 로 이어간다.
	/// </summary>
	private IEnumerator Play()
	{
		bool isGoOn = true;
		while (isGoOn)
		{
			yield return new WaitForSeconds(Datatable.Inst.settingData.AutoExplorationCardOpenTime);

			if (isPlaying == false || PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain) == false)
				break;

			ExplorationMainPanel panel = (ExplorationMainPanel)PanelManager.inst.currentPanelData.panel;
			if (panel.isPlayingShowExplorationCardAnimation == false && GiantHandler.Inst.isRequesting == false && PanelManager.inst.isShowingPanel == false)
				isGoOn = PlayNext(panel);
		}
		m_PlayCoroutine = null;
	}

	/// <summary>
	/// 멈출 카드면 멈추고, 아니면 허락된 첫 카드를 연다. 열 카드가 없으면 다시 탐색한다. 탐색 화면을 떠나거나 끝나면 false.
	/// </summary>
	private bool PlayNext(ExplorationMainPanel panel)
	{
		foreach (ExplorationCardItem item in panel.explorationCardItems)
		{
			GiantEPData epData = item.epData;
			if (item.isClear)
				continue;

			if (IsSet(m_SettingData.stopCardType, epData.category - 1))
			{
				StopPlay(AutoExplorationStopReason.StopCard, epData.category - 1);
				return false;
			}

			if ((EP_CATEGORY)epData.category == EP_CATEGORY.TREASURE_SINGLE && Datatable.Inst.IsSystemResource(epData.value) == false
				&& IsSet(m_SettingData.stopItemType, Datatable.Inst.dtItemBase[epData.value].Rank))
			{
				StopPlay(AutoExplorationStopReason.StopItem, epData.value);
				return false;
			}

			int group = GetPlayGroup((EP_CATEGORY)epData.category);
			if (group < 0)
				continue;

			// 골드/보물은 받고, 채집은 편성 화면에서 영웅을 보내고 돌아와 이어간다.
			if (group >= 2)
			{
				item.DoOpen();
				return true;
			}

			// 자동 탐색 편성이 없으면 (힘의 시험은 제 편성으로 싸운다) 전투는 버튼이 꺼진 카드처럼 넘긴다.
			if ((EP_CATEGORY)epData.category != EP_CATEGORY.GROUP_BATTLE && DeviceSaveManager.Inst.LoadGameFormAutoData(epData.gameFormBattleType.GetGameFormType()) == null)
				continue;

			// 전투는 한 번만 : 이미 싸운 카드는 남겨 둔다.
			if (epData.isFirstBattle)
			{
				GameFormEditPanel.StartBattle(epData, HideAutoExplorationPopup);
				return false;
			}
		}

		int idSearch = AccountDataStore.instance.idSearchCurrent;
		if (m_ResultData.searchCount >= m_SettingData.searchCount)
		{
			StopPlay(AutoExplorationStopReason.SearchCount);
		}
		else if (AccountDataStore.instance.CheckEnoughCostType(Datatable.Inst.GetAreaCostItemID(idSearch), Datatable.Inst.GetAreaCost(idSearch), false) == false)
		{
			StopPlay(AutoExplorationStopReason.NotEnoughCost);
		}
		else
		{
			panel.OnClickExplorationButton();
			return true;
		}
		return false;
	}

	// 카드의 플레이 묶음 (s_PlayCards 번호). 버튼이 꺼졌거나 자동 탐색이 열지 않는 카드면 -1.
	private int GetPlayGroup(EP_CATEGORY category)
	{
		int[] playTypes = { m_SettingData.playMonsterStageType, m_SettingData.playBattleType, m_SettingData.playRewardType, m_SettingData.playGatherType };
		for (int i = 0; i < s_PlayCards.Length; i++)
		{
			int index = Array.IndexOf(s_PlayCards[i], category);
			if (index >= 0)
				return IsSet(playTypes[i], index) ? -1 : i;
		}
		return -1;
	}

	private static bool IsSet(int value, int index)
	{
		return (value & (1 << index)) != 0;
	}
}

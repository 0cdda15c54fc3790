/*
 * Shows live progress for a running auto exploration, with a stop button whose action depends on
 * where the player is. Start subscribes to PanelManager's will-show event and, when an info text
 * exists, to user-data updates; OnDestroy removes both subscriptions. Show expects setting data in
 * values[0] and result data in values[1]. Each user-data update first runs the result data's Check
 * against the current user, then queues an info text refresh through Global. The button stops play
 * at once only in the lobby with the exploration main panel shown, or after a forced stop;
 * anywhere else it toggles a reserved stop on AutoExplorationManager.
 */
using UnityEngine;

public class AutoExplorationPopup : PopupUI
{
	[SerializeField]
	private STText		m_InfoText;			//정보 UI

	[SerializeField]
	private STText		m_StopButtonText;
	[SerializeField]
	private GameObject	m_EffectObject;


	private AutoExplorationSettingData	m_SettingData;
	private AutoExplorationResultData	m_ResultData;

	private bool	m_isForceStop;



	protected override void Start()
	{
		if(PanelManager.inst != null)			PanelManager.inst.willShowPanelAction += OnWillShowPanel;
		if(m_InfoText != null)					GiantHandler.Inst.updateUserDelegate += OnUpdateUserData;
	}

	void	OnDestroy()
	{
		if(PanelManager.inst != null)			PanelManager.inst.willShowPanelAction -= OnWillShowPanel;
		if(m_InfoText != null)					GiantHandler.Inst.updateUserDelegate -= OnUpdateUserData;
	}

	public override void Show(params object[] values)
	{
		base.Show(values);

		// With fewer than two values the popup is shown without data, and CompleteShowAnimation is
		// not called.
		if(values == null || values.Length < 2)			return;

		ShowPopup((AutoExplorationSettingData)values[0], (AutoExplorationResultData)values[1]);
	}

	void	ShowPopup(AutoExplorationSettingData settingData, AutoExplorationResultData resultData)
	{
		m_SettingData	= settingData;
		m_ResultData	= resultData;

		SetInfoText();
		SetStopButton();

		CompleteShowAnimation();
	}

	public override void	Hide(params object[] values)
	{
		base.Hide(values);

		HidePopup();
	}

	void	HidePopup()
	{
		CompleteHideAnimation();
	}

	public	void	OnClickStopBtn()
	{
		if(IsEnableStop() == true)
		{
			AutoExplorationManager.Inst.StopPlay(AutoExplorationStopReason.UserAction);
		}
		else
		{
			ChangeReserveStop(!AutoExplorationManager.Inst.isReserveStop);
		}
	}

	public	void	OnExecuteBackButton()
	{
		OnClickStopBtn();
	}

	/// <summary>
	/// Once this flag is set, IsEnableStop returns true regardless of scene or panel. Nothing in
	/// this class clears the flag.
	/// </summary>
	public	void	SetForceStop()
	{
		m_isForceStop	= true;
		SetStopButton();
	}

	void SetInfoText()
	{
		if(m_InfoText == null)			return;

		m_InfoText.text = Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_PROGRESS_INFO,
			m_ResultData.searchCount, m_SettingData.searchCount, m_ResultData.feverCount, m_ResultData.gold, m_ResultData.ether,
			m_ResultData.succBattleCount, m_ResultData.failBattleCount);
	}

	void	SetStopButton()
	{
		if(IsEnableStop() == true)
		{
			m_StopButtonText.text = Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_STOP);
			m_EffectObject.SetActive(false);
		}
		else
		{
			bool	isReserveStop = AutoExplorationManager.Inst.isReserveStop;

			// The label tells whether a stop is already reserved. The effect object is visible
			// only while a stop is reserved.
			m_StopButtonText.text = Datatable.Inst.GetUIText(isReserveStop == false ? UITextEnum.AUTO_EXPLORATION_RESERVE_STOP_BEFORE : UITextEnum.AUTO_EXPLORATION_RESERVE_STOP_AFTER);
			m_EffectObject.SetActive(isReserveStop);
		}
	}

	void	ChangeReserveStop(bool value)
	{
		AutoExplorationManager.Inst.isReserveStop	= value;
		SetStopButton();
	}

	bool	IsEnableStop()
	{
		return (BaseOperatorUnit.instance.sceneType == PlaySceneType.Lobby && PanelManager.IsShowCurrentPanel(PanelType.ExplorationMain)) || m_isForceStop;
	}

	void	OnWillShowPanel(PanelManager.PanelData panelData)
	{
		// Only these two panels refresh the button, and only while the popup is active, because
		// IsEnableStop depends on which panel is current.
		switch(panelData.type)
		{
		case PanelType.ExplorationMain :
		case PanelType.GameFormEdit :
			if(gameObject.activeInHierarchy == true)
			{
				SetStopButton();
			}
			break;
		}
	}

	void	OnUpdateUserData(UserDataFlag flag)
	{
		UpdateUserData();

		// The result data is updated immediately, while the text refresh is handed to Global's
		// task queue.
		Global.Inst.PushTask(SetInfoText);
	}

	void	UpdateUserData()
	{
		m_ResultData.Check(AccountDataStore.instance.user);
	}
}

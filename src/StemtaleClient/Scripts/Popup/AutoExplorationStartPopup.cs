/*
 * Quick-start popup for auto exploration. It loads the saved settings, lets the search count be
 * changed with a slider, and then either starts play or opens the full setting popup with the same
 * data. Every hide path saves the current settings to device storage, so any count change
 * persists.
 */
using UnityEngine;

public class AutoExplorationStartPopup : PopupUI
{
	[SerializeField]
	private AutoExplorationSettingPopup		m_SettingPopup;

	[SerializeField]
	private STText							m_SearchCountText;						//탐색 횟수 텍스트
	[SerializeField]
	private STSlider						m_SearchCountSlider;					//탐색 횟수 탭


	private AutoExplorationSettingData		m_SettingData;							//세팅 데이터


	public override void	Show(params object[] values)
	{
		base.Show(values);

		ShowPopup();
	}

	public override void	Hide(params object[] values)
	{
		base.Hide(values);

		HidePopup();
	}

	void	ShowPopup()
	{
		// The settings are reloaded from the device on each show, so this popup always starts from
		// the last saved state.
		m_SettingData	= DeviceSaveManager.Inst.LoadAutoExplorationSetting();

		int	maxCount			= Datatable.Inst.settingData.AutoExplorationMaxCount;
		m_SearchCountSlider.minValue	= 1;
		m_SearchCountSlider.maxValue	= maxCount;
		SetSearchCount(m_SettingData.searchCount);

		CompleteShowAnimation();
	}
	
	void	HidePopup()
	{
		Save();

		CompleteHideAnimation();
	}

	public	void	OnClickSettingBtn()
	{
		// The setting popup receives this popup's data object. Hiding this popup afterwards saves
		// the data before any edits are made there.
		GlobalPopupManager.Inst.ShowPopup(m_SettingPopup, m_SettingData).SetAlias("autoexploration");

		Hide();
	}

	public	void	OnClickStartBtn()
	{
		AutoExplorationManager.Inst.StartPlay(m_SettingData);

		Hide();
	}

	public	void	OnValueChangedSearchCountSlider(float value)
	{
		SetSearchCount((int)value);
	}

	void	SetSearchCount(int value)
	{
		int		maxCount			= Datatable.Inst.settingData.AutoExplorationMaxCount;
		// The value is clamped to 1 through the table maximum, and the label shows it through the
		// common count format rather than as a plain number.
		int		finalValue			= Mathf.Clamp(value, 1, maxCount);
		m_SettingData.searchCount	= finalValue;

		m_SearchCountSlider.value	= finalValue;
		m_SearchCountText.text		= Datatable.Inst.GetUIText(UITextEnum.COMMON_COUNT_FORMAT, finalValue);
	}	

	void	Save()
	{
		DeviceSaveManager.Inst.SaveAutoExplorationSetting(m_SettingData);
	}
}

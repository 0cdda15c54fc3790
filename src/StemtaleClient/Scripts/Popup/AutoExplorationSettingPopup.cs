/*
 * Edits an AutoExplorationSettingData: a search count clamped to 1 through the table maximum, six
 * bitmask filters each shown as an array of buttons, and an alarm flag. Show takes the data from
 * values[0], sets up the tabs and the slider range in InitUI, then pushes every stored value into
 * the controls in UpdateUI. Each filter button click flips one bit in its mask, and reset reloads
 * all controls from the data. Hiding always saves the data to device storage, so pressing start,
 * which hides the popup, also saves.
 */
using UnityEngine;

public class AutoExplorationSettingPopup : PopupUI
{
	private enum	TabType
	{
		Stop,
		Play,
	}


	[SerializeField]
	private TabButtonGroup				m_TabButtonGroup;						//탭 버튼 그룹
	[SerializeField]
	private STScrollRect[]				m_ScrollRects;							//스크롤 렉트(탭마다 각각), 컨텐츠 높이를 다이나믹하게 변경해야 함
	[SerializeField]
	private STText						m_SearchCountText;						//탐색 횟수 텍스트
	[SerializeField]
	private STSlider					m_SearchCountSlider;					//탐색 횟수 탭
	[SerializeField]
	private CoreListFilterButtonItem[]	m_StopItemButtons;						//정지 아이템 버튼
	[SerializeField]
	private CoreListFilterButtonItem[]	m_StopCardButtons;						//정지 카드 버튼
	[SerializeField]
	private CoreListFilterButtonItem[]	m_PlayMonsterStageButtons;				//플레이 몬스터 스테이지 버튼
	[SerializeField]
	private CoreListFilterButtonItem[]	m_PlayBattleButtons;					//플레이 전투 버튼
	[SerializeField]
	private CoreListFilterButtonItem[]	m_PlayRewardButtons;					//플레이 전투 보상 버튼
	[SerializeField]
	private CoreListFilterButtonItem[]	m_PlayGatherButtons;					//플레이 채집 버튼
	[SerializeField]
	private UICheckBox					m_AlarmCheckBox;						//알림 체크박스


	private AutoExplorationSettingData	m_SettingData;							//세팅 데이터


	public override void	Show(params object[] values)
	{
		base.Show(values);

		// With no values the popup shows without data and does not complete its animation.
		if(values == null || values.Length <= 0)	return;

		ShowPopup((AutoExplorationSettingData)values[0]);
	}

	public override void	Hide(params object[] values)
	{
		base.Hide(values);

		HidePopup();
	}

	void	ShowPopup(AutoExplorationSettingData data)
	{
		m_SettingData	= data;

		InitUI();
		UpdateUI();
		
		CompleteShowAnimation();
	}
	
	void	HidePopup()
	{
		Save();

		CompleteHideAnimation();
	}

	public	void	OnClickStartBtn()
	{
		// Play starts with the current data, and then Hide runs HidePopup, which saves that data.
		AutoExplorationManager.Inst.StartPlay(m_SettingData);

		Hide();
	}

	public	void	OnClickResetBtn()
	{
		m_SettingData.Reset();

		UpdateUI();
	}

	public	void	OnClickTabButton(int index)
	{
		// Only the scroll rect at index stays active, and its content offset is reset to 0 so the
		// tab opens at the top. An index past the array hides every scroll rect.
		for(int i = 0;i < m_ScrollRects.Length;++i)
		{
			bool	isActive	= i == index;
			m_ScrollRects[i].gameObject.SetActive(isActive);
			if(isActive == true)			m_ScrollRects[i].SetContentOffset(0);
		}
	}

	public	void	OnClickSearchCountMinusBtn()
	{
		ChangeSearchCount(-1);
	}

	public	void	OnClickSearchCountMinusXBtn()
	{
		ChangeSearchCount(-10);
	}

	public	void	OnClickSearchCountPlusBtn()
	{
		ChangeSearchCount(1);
	}

	public	void	OnClickSearchCountPlusXBtn()
	{
		ChangeSearchCount(10);
	}

	public	void	OnValueChangedSearchCountSlider(float value)
	{
		// The slider value is truncated to int. SetSearchCount then clamps it and writes it back
		// to the slider.
		SetSearchCount((int)value);
	}

	public	void	OnClickAlarmCheckBox()
	{
		bool	value					= !m_SettingData.isAlarm;
		m_SettingData.isAlarm			= value;

		m_AlarmCheckBox.SetCheckBoxOn(value);
	}

	void	InitUI()
	{
		// The group is given its callback first, then tab 0 is touched, so every show starts on
		// the first tab.
		m_TabButtonGroup.Init(OnClickTabButton);
		m_TabButtonGroup.OnTouchTabButton(0);

		int	maxCount			= Datatable.Inst.settingData.AutoExplorationMaxCount;
		m_SearchCountSlider.minValue	= 1;
		m_SearchCountSlider.maxValue	= maxCount;
	}

	void	UpdateUI()
	{
		SetSearchCount(m_SettingData.searchCount);
		SetStopItemButtons(m_SettingData.stopItemType);
		SetStopCardButtons(m_SettingData.stopCardType);
		SetPlayMonsterStageButtons(m_SettingData.playMonsterStageType);
		SetPlayBattleButtons(m_SettingData.playBattleType);
		SetPlayBattleRewardButtons(m_SettingData.playRewardType);
		SetPlayGatherButtons(m_SettingData.playGatherType);
		SetAlarmCheckBox(m_SettingData.isAlarm);
	}

	void	ChangeSearchCount(int delta)
	{
		SetSearchCount(m_SettingData.searchCount + delta);
	}

	void	SetSearchCount(int value)
	{
		int		maxCount			= Datatable.Inst.settingData.AutoExplorationMaxCount;
		// The count is clamped to the range 1 to max. With a count of 5, pressing minus 10 gives
		// -5, which is stored as 1.
		int		finalValue			= Mathf.Clamp(value, 1, maxCount);
		m_SettingData.searchCount	= finalValue;

		m_SearchCountSlider.value	= finalValue;
		m_SearchCountText.text		= finalValue.ToString();
	}

	void SetStopItemButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.StopItem, typeValue, m_StopItemButtons);
	}

	void SetStopCardButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.StopCard, typeValue, m_StopCardButtons);
	}

	void SetPlayMonsterStageButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.PlayMonsterStage, typeValue, m_PlayMonsterStageButtons);
	}

	void	SetPlayBattleButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.PlayBattle, typeValue, m_PlayBattleButtons);
	}

	void	SetPlayBattleRewardButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.PlayBattleReward, typeValue, m_PlayRewardButtons);
	}

	void	SetPlayGatherButtons(int typeValue)
	{
		SetFilterItems((int)AutoExplorationFilterType.PlayGather, typeValue, m_PlayGatherButtons);
	}

	void	SetAlarmCheckBox(bool value)
	{
		m_AlarmCheckBox.SetCheckBoxOn(value);
	}

	void	SetFilterItems(int type, int typeValue, CoreListFilterButtonItem[] items)
	{
		for(int i = 0;i < items.Length;++i)
		{
			// The checkbox is switched on when bit i is clear. For a typeValue of 5 (binary 101),
			// buttons 0 and 2 are off and button 1 is on. Each button is tagged with its filter
			// type and index so that OnClickFilterItem can find its mask and bit.
			items[i].SetData(type, i).SetOnClickItem(OnClickFilterItem).SetCheckBox(IsSet(typeValue, i) == false);
		}

	}

	void	OnClickFilterItem(CoreListFilterButtonItem item)
	{
		switch((AutoExplorationFilterType)item.type)
		{
		// XOR with 1 << index toggles a single bit. A stopItemType of 5 with index 1 becomes 7,
		// and a second click returns it to 5.
		case AutoExplorationFilterType.StopItem :			m_SettingData.stopItemType				^= 1 << item.index;			break;
		case AutoExplorationFilterType.StopCard :			m_SettingData.stopCardType				^= 1 << item.index;			break;
		case AutoExplorationFilterType.PlayMonsterStage :	m_SettingData.playMonsterStageType		^= 1 << item.index;			break;
		case AutoExplorationFilterType.PlayBattle :			m_SettingData.playBattleType			^= 1 << item.index;			break;
		case AutoExplorationFilterType.PlayBattleReward :	m_SettingData.playRewardType			^= 1 << item.index;			break;
		case AutoExplorationFilterType.PlayGather :			m_SettingData.playGatherType			^= 1 << item.index;			break;
		}

		// The checkbox is refreshed from the item's own isEnableFilterActive state rather than
		// being recomputed from the mask.
		item.SetCheckBox(item.isEnableFilterActive == false);
	}

	bool	IsSet(int value, int index)
	{
		return (value & (1 << index)) != 0;
	}

	void	Save()
	{
		DeviceSaveManager.Inst.SaveAutoExplorationSetting(m_SettingData);
	}
}

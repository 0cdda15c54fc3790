/*
 * Shows the final summary of an auto exploration run and the reason it stopped. Show needs at
 * least four values: settings, result, stop reason and an integer reason value. With fewer values
 * it shows nothing and does not complete the animation. The reason value is used only for the item
 * and card reasons, where it becomes a name inserted into the reason text.
 */
using UnityEngine;

public class AutoExplorationResultPopup : PopupUI
{
	[SerializeField]
	private	STText		m_InfoText;			//정보 UI
	[SerializeField]
	private	STText		m_ReasonText;		//이유 UI

	
	public override void Show(params object[] values)
	{
		base.Show(values);

		if(values == null || values.Length <= 3)		return;

		ShowPopup((AutoExplorationSettingData)values[0], (AutoExplorationResultData)values[1], (AutoExplorationStopReason)values[2], (int)values[3]);
	}

	public override void	Hide(params object[] values)
	{
		base.Hide(values);

		HidePopup();
	}

	void	ShowPopup(AutoExplorationSettingData settingData, AutoExplorationResultData resultData, AutoExplorationStopReason reason, int reasonValue)
	{
		// The elapsed time is truncated to int and formatted at the info text's font size.
		string	timeString		= Giant.Util.GetFormattedTime((int)resultData.time, m_InfoText.fontSize);
		
		m_InfoText.text	= Datatable.Inst.GetUIText(UITextEnum.AUTO_EXPLORATION_RESULT_INFO,
			resultData.searchCount, settingData.searchCount, timeString, resultData.feverCount, resultData.gold, resultData.ether,
			resultData.succBattleCount, resultData.failBattleCount);

		UITextEnum	uiTextEnum		= UITextEnum.NONE;
		string		reasonValueString	= null;

		switch(reason)
		{
		case AutoExplorationStopReason.SearchCount :
			uiTextEnum	= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_SEARCH_COUNT;
			break;
		case AutoExplorationStopReason.UserAction :
			uiTextEnum	= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_USER_ACTION;
			break;
		case AutoExplorationStopReason.ServerError :
			uiTextEnum	= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_SERVER_ERROR;
			break;
		case AutoExplorationStopReason.NotEnoughCost :
			uiTextEnum	= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_COST;
			break;
		case AutoExplorationStopReason.StopItem :
			{
				uiTextEnum	= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_ITEM;
				reasonValueString	= Datatable.Inst.GetItemName(reasonValue);
			}
			break;
		case AutoExplorationStopReason.StopCard :
			{
				uiTextEnum				= UITextEnum.AUTO_EXPLORATION_RESULT_REASON_CARD;
				// The card name is found by offset from ITEM_NAME_CARD_NORMAL. A reasonValue of 2
				// selects the entry three places after it.
				UITextEnum	cardName	= UITextEnum.ITEM_NAME_CARD_NORMAL + (reasonValue + 1);
				reasonValueString		= Datatable.Inst.GetUIText(cardName);
			}
			break;
		}

		// Reasons without a resolved name use the bare text. A reason not listed in the switch
		// leaves uiTextEnum as NONE.
		if(string.IsNullOrEmpty(reasonValueString) == true)
		{
			m_ReasonText.text	= Datatable.Inst.GetUIText(uiTextEnum);
		}
		else
		{
			m_ReasonText.text	= Datatable.Inst.GetUIText(uiTextEnum, reasonValueString);
		}

		CompleteShowAnimation();
	}

	void	HidePopup()
	{
		CompleteHideAnimation();
	}
}

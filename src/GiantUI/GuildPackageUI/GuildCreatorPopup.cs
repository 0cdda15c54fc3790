/*
 * Lets the player name and create a guild for a gold cost. On a create click it checks the gold,
 * loads the prohibited-name table if this opening has not loaded it yet, and validates the name. A
 * valid name hides the popup and sends the create request; on success the player joins the guild
 * chat and m_GuildCreateAction gets false. Hide unloads the table and clears the flag, so the next
 * opening loads it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildCreatorPopup : PopupUI
{
	[SerializeField]
	private UICostButtonLinker m_CostButton;

	[SerializeField]
	private InputField m_Inputfield;

	public Action<bool> m_GuildCreateAction;

	/// <summary>
	/// True only between a successful table load and the next Hide, so further clicks in the same
	/// opening skip the reload.
	/// </summary>
	private bool m_IsProhibitedNickLoaded;

	public override void Show(params object[] values)
	{
		base.Show(values);
		m_Inputfield.onValidateInput = Giant.Util.CheckValidateInput;
		UpdateUI();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		Datatable.Inst.UnloadProhibitedNick();
		m_IsProhibitedNickLoaded = false;
		CompleteHideAnimation();
	}

	private void UpdateUI()
	{
		m_CostButton.SetEnoughCostType(PlayerDataFieldType.Gold, Datatable.Inst.settingData.GuildCreationGold, BUFF_EVENT.NONE);
	}

	public void OnClickBtn_Hide()
	{
		Hide();
	}

	public void OnClickBtnCreateGuild()
	{
		Action checkName = delegate
		{
			Giant.Util.CheckValidName(m_Inputfield.text, TextLimitType.GuildName, delegate(bool success)
			{
				if (success)
				{
					// The popup hides before the request is sent, so the success callback runs
					// after Hide has already unloaded the name table.
					Hide();
					GiantHandler.Inst.doCreateGuild(m_Inputfield.text).SetSuccessAction(delegate
					{
						ChatManager.Inst.JoinChat(CHAT_TYPE.GUILD, AccountDataStore.instance.guildData._id);
						m_GuildCreateAction(false);
					});
				}
			});
		};
		if (m_CostButton.IsEnoughCost)
		{
			if (m_IsProhibitedNickLoaded)
			{
				checkName();
				return;
			}
			// Input stays blocked until the load callback runs, whether the load failed or
			// succeeded.
			InputBlocker.inst.SetBlock(this);
			Datatable.Inst.LoadProhibitedNick(delegate(bool failure)
			{
				InputBlocker.inst.ResetBlock(this);
				// The callback's argument is true on failure.
				if (failure)
				{
					m_IsProhibitedNickLoaded = false;
					SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.BUILTIN_DATA_FAIL, UITextEnum.COMMON_OK);
				}
				else
				{
					m_IsProhibitedNickLoaded = true;
					checkName();
				}
			});
		}
		else
		{
			m_CostButton.DefaultNotEnoughAction();
		}
	}
}

/*
 * Collects a join message and sends a sign-up request for the guild passed to Show, calling
 * m_JoinAction when the request succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildJoinPopup : PopupUI
{
	[SerializeField]
	private InputField m_InputFieldJoinMsg;

	public Action m_JoinAction;

	private GuildData m_TargetGuildData;

	public override void Show(params object[] values)
	{
		// The default message is restored on every show.
		m_InputFieldJoinMsg.text = "I Want to Join Guild";
		base.Show(values);
		m_TargetGuildData = (GuildData)values[0];
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	public void OnClickBtn_Hide()
	{
		Hide();
	}

	public void OnClickBtn_Join()
	{
		if (Datatable.Inst.CheckProhibitedChat(m_InputFieldJoinMsg.text))
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_PROHIBITED_WORD_ALERT);
			return;
		}
		// The popup closes straight away; m_JoinAction runs later, only on a successful response.
		GiantHandler.Inst.doSignUpGuild(m_TargetGuildData._id, m_InputFieldJoinMsg.text).SetSuccessAction(m_JoinAction);
		Hide();
	}
}

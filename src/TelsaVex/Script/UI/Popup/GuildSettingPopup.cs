/*
 * Edits the current guild's introduction, rule, join method and minimum join level. Show copies
 * the stored guild data into the input boxes and two local fields. The arrow buttons and the
 * hold-to-repeat coroutines change only those local copies, and UpdateUI redraws the labels after
 * each change. Save rejects text containing prohibited words; otherwise it sends all four values
 * in one request and hides on success. Every hide, whether from the close button or after saving,
 * runs m_UpdateAction.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuildSettingPopup : PopupUI
{
	[SerializeField] private InputField m_InputFieldIntroduction;
	[SerializeField] private InputField m_InputFieldRule;
	
	[SerializeField] private Text m_TextJoinType;
	[SerializeField] private Text m_TextJoinLevel;
	[SerializeField] private Text m_TextGuildName;

	//----------------------------------------------------------------
	private GuildJoinMehod	m_CurrentJoinMethod;
	/// <summary>
	/// These are working copies edited by the buttons. The stored guild data is not touched here;
	/// only the save request carries them to the server.
	/// </summary>
	private int				m_CurrentJoinLevel;

	//----------------------------------------------------------------
	public Action			m_UpdateAction;

	public override void Show(params object[] values)
	{
		base.Show(values);

		m_InputFieldIntroduction.text = AccountDataStore.instance.guildData.introduction;
		m_InputFieldRule.text = AccountDataStore.instance.guildData.rule;

		m_CurrentJoinLevel = AccountDataStore.instance.guildData.joinLevel;
		// The join method is stored as an int in the guild data and cast to the enum here; Save
		// casts it back to an int.
		m_CurrentJoinMethod = (GuildJoinMehod)AccountDataStore.instance.guildData.joinMethod;

		UpdateUI();

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide();

		if(m_UpdateAction != null)
			m_UpdateAction();

		CompleteHideAnimation();
	}

	void UpdateUI()
	{
		m_TextJoinType.text = GuildInfoPopup.GetJoinMethodString(m_CurrentJoinMethod);
		m_TextJoinLevel.text = m_CurrentJoinLevel.ToString();
		m_TextGuildName.text = AccountDataStore.instance.guildData.name;
	}

	//----------------------------------------------------------------
	public void OnClickBtn_Hide()
	{
		Hide();
	}

	//----------------------------------------------------------------
	public void OnClickBtn_JoinMethodLeft()
	{
		// Stepping below the first value wraps around to Private.
		m_CurrentJoinMethod = m_CurrentJoinMethod - 1;
		if((int)m_CurrentJoinMethod<0)
			m_CurrentJoinMethod = GuildJoinMehod.Private;

		UpdateUI();
	}
	
	public void OnClickBtn_JoinMethodRight()
	{
		// Stepping past the value 2 wraps back to Public, so together with the left button this
		// cycles through three values.
		m_CurrentJoinMethod = m_CurrentJoinMethod + 1;
		if((int)m_CurrentJoinMethod>2)
			m_CurrentJoinMethod = GuildJoinMehod.Public;
		
		UpdateUI();
	}

	//----------------------------------------------------------------
	public void OnClickBtn_JoinLevelLeft()
	{
		m_CurrentJoinLevel--;
		// The join level cycles within 0 to 30, so stepping down from 0 gives 30.
		if(m_CurrentJoinLevel<0) m_CurrentJoinLevel = 30;
		UpdateUI();
	}

	public void OnPointDown_JoinLevelLeft()
	{
		// The coroutine is started and stopped by name because StopCoroutine with a string only
		// stops coroutines started with the string overload. Stopping first keeps at most one
		// repeater running.
		StopCoroutine("StartLevelDown");
		StartCoroutine("StartLevelDown");
	}
	public void OnPointUp_JoinLevelLeft()
	{
		StopCoroutine("StartLevelDown");
	}

	public void OnClickBtn_JoinLevelRight()
	{
		m_CurrentJoinLevel++;
		if(m_CurrentJoinLevel>30) m_CurrentJoinLevel = 0;
		UpdateUI();		
	}

	public void OnPointDown_JoinLevelRight()
	{
		StopCoroutine("StartLevelUp");
		StartCoroutine("StartLevelUp");
	}
	public void OnPointUp_JoinLevelRight()
	{
		StopCoroutine("StartLevelUp");
	}

	//----------------------------------------------------------------
	IEnumerator StartLevelDown()
	{
		// Steps once immediately, then again every 0.1 seconds of real time until the pointer-up
		// handler stops it. Holding for half a second steps about six times.
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		while(true){
			OnClickBtn_JoinLevelLeft();
			yield return waitTime.SetWaitTime(0.1f);
		}
	}

	IEnumerator StartLevelUp()
	{
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		while(true){
			OnClickBtn_JoinLevelRight();
			yield return waitTime.SetWaitTime(0.1f);
		}
	}

	//----------------------------------------------------------------
	public void OnClickBtn_Save()
	{
		// A prohibited word in either field blocks the whole save and leaves the popup open with
		// the edits intact.
		if(Datatable.Inst.CheckProhibitedChat(m_InputFieldIntroduction.text) ||
			Datatable.Inst.CheckProhibitedChat(m_InputFieldRule.text))
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_PROHIBITED_WORD_ALERT);
			return;
		}

		GiantHandler.Inst.doChangeGuildSetting(AccountDataStore.instance.guildData._id,
			m_InputFieldIntroduction.text,
			m_InputFieldRule.text,
			m_CurrentJoinLevel,
			(int)m_CurrentJoinMethod).SetSuccessAction(() =>
		{
			// The popup hides only after the server accepts the change, so the edits stay on
			// screen if the request does not succeed.
			Hide();
		});
	}
}

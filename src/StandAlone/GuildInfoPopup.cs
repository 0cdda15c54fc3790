/*
 * Shows one guild's details and member list, and lets a member of that guild act on other members
 * through a pop-up toolbox. Show stores the GuildData and calls UpdateUI, which fills the scroll
 * list sorted by authority, sets the header texts, restarts the service-period coroutine and picks
 * which of the join, secede and setting buttons appear. Clicking a member row calls ShowToolBox,
 * which chooses action buttons from the viewer's and the target's authority, sizes and places the
 * toolbox, and records the target in m_IDSelectedMember. Confirmed actions read that id, send a
 * request and call UpdateUI again on success, and Hide passes a bool to the registered callback.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuildInfoPopup : PopupUI
{
	[SerializeField]
	private RectTransform m_ToolBoxRectTransform;

	[SerializeField]
	private GridLayoutGroup m_ToolBoxBgLayoutGroup;

	[SerializeField]
	private STScrollRect m_ScrollRect;

	[SerializeField]
	private GuildMemberItem m_GuildMemberItemPrefab;

	[SerializeField]
	private GuildJoinPopup m_GuildJoinPopupPrefab;

	[SerializeField]
	private GuildSettingPopup m_GuildSettingPopupPrefab;

	[SerializeField]
	private GameObject m_ToolBoxTail;

	[SerializeField]
	private GameObject m_ToolBoxTail_Up;

	[SerializeField]
	private GameObject m_ToolBoxTail_Down;

	[SerializeField]
	private RectTransform m_InfoBackgroundRectTransform;

	[SerializeField]
	private GameObject m_BtnJoin;

	[SerializeField]
	private GameObject m_BtnSecede;

	[SerializeField]
	private GameObject m_BtnSetting;

	[SerializeField]
	private GameObject[] m_BtnToolBox;

	[SerializeField]
	private Text[] m_TextToolBox;

	[SerializeField]
	private Image m_ImageTouchOfToolBox1;

	[SerializeField]
	private Image m_ImageTouchOfToolBox2;

	[SerializeField]
	private Text m_TextLevel;

	[SerializeField]
	private Text m_TextMemberCount;

	[SerializeField]
	private Text m_TextServicePeriod;

	[SerializeField]
	private Text m_TextJoinType;

	[SerializeField]
	private Text m_TextIntroduction;

	[SerializeField]
	private Text m_TextRule;

	[SerializeField]
	private Text m_TextGuildName;

	/// <summary>
	/// Called once per Hide with values[0] when it is present and non-null, otherwise with false;
	/// secession passes true and the close button passes false.
	/// </summary>
	private Action<bool> m_UpdateCallBackAction;

	/// <summary>
	/// Member id the open toolbox acts on; it is set to -1 whenever the toolbox is closed.
	/// </summary>
	private long m_IDSelectedMember;

	private GuildData m_TargetGuildData;

	/// <summary>
	/// Scale the toolbox snaps to when hidden and before each pop-in animation.
	/// </summary>
	private static float m_BeginToolBoxScale = 0.9f;

	/// <summary>
	/// Extra height added to the toolbox beyond the rows of visible buttons.
	/// </summary>
	private static float m_ToolBoxMargin = 70f;

	/// <summary>
	/// Names for the slots of m_BtnToolBox and m_TextToolBox; ShowToolBox indexes those arrays with
	/// the raw numbers 0 to 3 in this order.
	/// </summary>
	private enum ToolBoxButton
	{
		PROFILE = 0,
		PROMOTION = 1,
		DEMOTION = 2,
		EXILE_MEMBER = 3,
		MAX = 4
	}

	public override void Show(params object[] values)
	{
		base.Show(values);
		// values[0] must be a GuildData or null; with null, UpdateUI clears the list and returns
		// early.
		m_TargetGuildData = (GuildData)values[0];
		UpdateUI();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		m_ScrollRect.Clear();
		if (m_UpdateCallBackAction != null)
		{
			// A non-null first value is unboxed directly, so it must be a bool.
			if (values.Length != 0 && values[0] != null)
			{
				m_UpdateCallBackAction((bool)values[0]);
			}
			else
			{
				m_UpdateCallBackAction(obj: false);
			}
		}
		CompleteHideAnimation();
	}

	public void SetUpdateCallBack(Action<bool> cb)
	{
		m_UpdateCallBackAction = cb;
	}

	private void UpdateUI()
	{
		m_ScrollRect.Clear();
		if (m_TargetGuildData == null)
		{
			return;
		}
		List<KeyValuePair<long, GuildMemberData>> list = m_TargetGuildData.member.ToList();
		// Members are copied out of the dictionary and sorted ascending by authority value; since
		// promotion subtracts one, the highest ranks come first.
		list.Sort((KeyValuePair<long, GuildMemberData> item1, KeyValuePair<long, GuildMemberData> item2) => item1.Value.authority.CompareTo(item2.Value.authority));
		using (List<KeyValuePair<long, GuildMemberData>>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<long, GuildMemberData> current = enumerator.Current;
				// Each row comes from the scroll rect's reuse pool, with InitGuildMemberItem
				// passed to hook the row's click to OnClickItemList; the bool tells the row
				// whether the viewer belongs to this guild.
				m_ScrollRect.GetReuseItem<GuildMemberItem>(m_GuildMemberItemPrefab, InitGuildMemberItem).SetData(current.Key, current.Value, AccountDataStore.instance.IsOurGuild(m_TargetGuildData._id));
			}
		}
		m_ScrollRect.ScrollToFirst();
		// A zero-duration scale puts the hidden toolbox back at 0.9 so the next open animates from
		// there.
		m_ToolBoxRectTransform.DOScale(m_BeginToolBoxScale, 0f);
		// Defaults fit a member viewing their own guild; the branches below adjust them.
		m_BtnJoin.SetActive(value: false);
		m_BtnSecede.SetActive(value: true);
		m_TextGuildName.text = m_TargetGuildData.name;
		m_TextLevel.text = m_TargetGuildData.level.ToString();
		m_TextMemberCount.text = AL.Util.StringFormat("{0} / {1}", m_TargetGuildData.memberCount, m_TargetGuildData.maxHeadCount);
		m_TextIntroduction.text = m_TargetGuildData.introduction;
		m_TextRule.text = m_TargetGuildData.rule;
		m_TextJoinType.text = GetJoinMethodString((GuildJoinMehod)m_TargetGuildData.joinMethod);
		// Stopping by name first keeps a single UpdateTime loop running when UpdateUI is called
		// again after a join, promotion, exile or settings change.
		StopCoroutine("UpdateTime");
		StartCoroutine("UpdateTime");
		if (AccountDataStore.instance.IsOurGuild(m_TargetGuildData._id))
		{
			// Settings are offered when the viewer's own authority value is 0 or 1, the two
			// highest ranks under the promote and demote arithmetic.
			if (m_TargetGuildData.GetGuildMyMemberData().authority <= 1)
			{
				m_BtnSetting.SetActive(value: true);
			}
			else
			{
				m_BtnSetting.SetActive(value: false);
			}
		}
		else
		{
			// For another guild, settings and secede are hidden, and join appears only to a player
			// who belongs to no guild; a joinMethod of 2 keeps it hidden.
			m_BtnSetting.SetActive(value: false);
			m_BtnSecede.SetActive(value: false);
			if (!AccountDataStore.instance.IsOnGuildMembership() && m_TargetGuildData.joinMethod != 2)
			{
				m_BtnJoin.SetActive(value: true);
			}
		}
		// Closes any toolbox left open from a previous state and clears the selection.
		ShowToolBox(visible: false);
	}

	private void InitGuildMemberItem(GuildMemberItem guildMember)
	{
		guildMember.SetOnClickBtnItemAction(OnClickItemList);
	}

	public void OnClickBtn_Hide()
	{
		Hide(false);
	}

	public void ShowToolBox(bool visible, GuildMemberItem targetmember = null)
	{
		// targetmember must be non-null on this path. flag marks that the viewer has no action on
		// the target: a different guild, selecting themselves, a Normal viewer, or a target the
		// switch lists as out of reach, in which case the toolbox is closed instead of shown.
		if (visible)
		{
			bool flag = false;
			m_IDSelectedMember = targetmember.IDMember;
			if (AccountDataStore.instance.IsOurGuild(m_TargetGuildData._id))
			{
				// In this branch the target guild is the viewer's own, so the viewer's rank is
				// read from the account's guild data.
				GuildMemberData guildMyMemberData = AccountDataStore.instance.guildData.GetGuildMyMemberData();
				if (GiantHandler.Inst.GetUidUser() != targetmember.IDMember)
				{
					// Button sets per case: an Elder may only promote or exile Normal members,
					// while a Master or SubMaster may promote, demote and exile the listed lower
					// ranks, except that a Normal member is never offered demotion. The profile
					// button stays hidden in every case here.
					switch ((GuildAuthority)guildMyMemberData.authority)
					{
					case GuildAuthority.Elder:
						switch ((GuildAuthority)targetmember.MemberData.authority)
						{
						case GuildAuthority.Master:
						case GuildAuthority.SubMaster:
						case GuildAuthority.Elder:
							flag = true;
							break;
						case GuildAuthority.Normal:
							m_BtnToolBox[0].SetActive(value: false);
							m_BtnToolBox[1].SetActive(value: true);
							m_BtnToolBox[2].SetActive(value: false);
							m_BtnToolBox[3].SetActive(value: true);
							break;
						}
						break;
					case GuildAuthority.Normal:
						flag = true;
						break;
					case GuildAuthority.Master:
						switch ((GuildAuthority)targetmember.MemberData.authority)
						{
						case GuildAuthority.Master:
							flag = true;
							break;
						case GuildAuthority.SubMaster:
						case GuildAuthority.Elder:
							m_BtnToolBox[0].SetActive(value: false);
							m_BtnToolBox[1].SetActive(value: true);
							m_BtnToolBox[2].SetActive(value: true);
							m_BtnToolBox[3].SetActive(value: true);
							break;
						case GuildAuthority.Normal:
							m_BtnToolBox[0].SetActive(value: false);
							m_BtnToolBox[1].SetActive(value: true);
							m_BtnToolBox[2].SetActive(value: false);
							m_BtnToolBox[3].SetActive(value: true);
							break;
						}
						break;
					case GuildAuthority.SubMaster:
						switch ((GuildAuthority)targetmember.MemberData.authority)
						{
						case GuildAuthority.Master:
						case GuildAuthority.SubMaster:
							flag = true;
							break;
						case GuildAuthority.Elder:
							m_BtnToolBox[0].SetActive(value: false);
							m_BtnToolBox[1].SetActive(value: true);
							m_BtnToolBox[2].SetActive(value: true);
							m_BtnToolBox[3].SetActive(value: true);
							break;
						case GuildAuthority.Normal:
							m_BtnToolBox[0].SetActive(value: false);
							m_BtnToolBox[1].SetActive(value: true);
							m_BtnToolBox[2].SetActive(value: false);
							m_BtnToolBox[3].SetActive(value: true);
							break;
						}
						break;
					}
				}
				else
				{
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			if (flag)
			{
				HiveToolBox();
				return;
			}
			// Height follows the count of visible buttons; for example, three buttons with an
			// 80-unit cell height give 3 * 80 + 70 = 310.
			int num = 0;
			for (int i = 0; i < 4; i++)
			{
				if (m_BtnToolBox[i].activeSelf)
				{
					num++;
				}
			}
			m_ToolBoxRectTransform.SetHeight(num * m_ToolBoxBgLayoutGroup.cellSize.y + m_ToolBoxMargin);
			// The toolbox sits to the right of the row: row centre x plus half the row width plus
			// half the toolbox width, starting at the row's y.
			float num2 = targetmember.transform.position.x + targetmember.width / 2f + m_ToolBoxRectTransform.sizeDelta.x / 2f;
			float num3 = targetmember.transform.position.y;
			// The y is clamped into a band around the info background's centre, half its
			// sizeDelta.x above and below: if the toolbox top would pass the upper edge it is
			// pulled down to meet it, and the same holds for the bottom.
			if (m_InfoBackgroundRectTransform.transform.position.y + m_InfoBackgroundRectTransform.sizeDelta.x / 2f < num3 + m_ToolBoxRectTransform.sizeDelta.y / 2f)
			{
				num3 = m_InfoBackgroundRectTransform.transform.position.y + m_InfoBackgroundRectTransform.sizeDelta.x / 2f - m_ToolBoxRectTransform.sizeDelta.y / 2f;
			}
			else if (m_InfoBackgroundRectTransform.transform.position.y - m_InfoBackgroundRectTransform.sizeDelta.x / 2f > num3 - m_ToolBoxRectTransform.sizeDelta.y / 2f)
			{
				num3 = m_InfoBackgroundRectTransform.transform.position.y - m_InfoBackgroundRectTransform.sizeDelta.x / 2f + m_ToolBoxRectTransform.sizeDelta.y / 2f;
			}
			// When the toolbox is already open on another member it shrinks to 0.9 over 0.05 s
			// before popping to 1.1 and settling at 1, 0.35 s in all; a closed toolbox snaps to
			// 0.9 first, 0.3 s in all.
			if (m_ToolBoxRectTransform.gameObject.activeSelf)
			{
				DOTween.Sequence().Append(m_ToolBoxRectTransform.DOScale(m_BeginToolBoxScale, 0.05f).SetEase(Ease.OutCubic)).Append(m_ToolBoxRectTransform.DOScale(1.1f, 0.2f).SetEase(Ease.InOutCubic))
					.Append(m_ToolBoxRectTransform.DOScale(1f, 0.1f).SetEase(Ease.InOutCubic));
			}
			else
			{
				DOTween.Sequence().Append(m_ToolBoxRectTransform.DOScale(m_BeginToolBoxScale, 0f)).Append(m_ToolBoxRectTransform.DOScale(1.1f, 0.2f).SetEase(Ease.InOutCubic))
					.Append(m_ToolBoxRectTransform.DOScale(1f, 0.1f).SetEase(Ease.InOutCubic));
			}
			m_ToolBoxRectTransform.gameObject.SetActive(value: true);
			m_ToolBoxRectTransform.transform.position = new Vector3(num2, num3, 0f);
			// The tail stays level with the clicked row even when the clamp has shifted the box
			// itself.
			m_ToolBoxTail.transform.position = new Vector3(num2, targetmember.transform.position.y);
			// Which tail shows depends only on the sign of the box's world y.
			if (num3 < 0f)
			{
				m_ToolBoxTail_Down.SetActive(value: true);
				m_ToolBoxTail_Up.SetActive(value: false);
			}
			else
			{
				m_ToolBoxTail_Down.SetActive(value: false);
				m_ToolBoxTail_Up.SetActive(value: true);
			}
			// The touch images catch raycasts only while the toolbox is open; HiveToolBox turns
			// them off again.
			m_ImageTouchOfToolBox1.raycastTarget = true;
			m_ImageTouchOfToolBox2.raycastTarget = true;
			if (m_BtnToolBox[1].activeSelf)
			{
				// The label names the rank one step up (authority - 1), falling back to the
				// current rank at 0 or below; for example, authority 3 is labelled with rank 2.
				string guildAuthorityString = GetGuildAuthorityString(targetmember.MemberData.authority - 1);
				if (targetmember.MemberData.authority <= 0)
				{
					guildAuthorityString = GetGuildAuthorityString(targetmember.MemberData.authority);
				}
				m_TextToolBox[1].text = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_PROMOTION, guildAuthorityString);
			}
			if (m_BtnToolBox[2].activeSelf)
			{
				// The demotion label names authority + 1, falling back to the current rank once it
				// reaches 3.
				string guildAuthorityString2 = GetGuildAuthorityString(targetmember.MemberData.authority + 1);
				if (targetmember.MemberData.authority >= 3)
				{
					guildAuthorityString2 = GetGuildAuthorityString(targetmember.MemberData.authority);
				}
				m_TextToolBox[2].text = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_DEMOTION, guildAuthorityString2);
			}
		}
		else
		{
			HiveToolBox();
		}
	}

	/// <summary>
	/// Closes the toolbox at once without animation and clears the selected member.
	/// </summary>
	private void HiveToolBox()
	{
		m_ToolBoxRectTransform.DOScale(m_BeginToolBoxScale, 0f);
		m_ToolBoxRectTransform.gameObject.SetActive(value: false);
		m_ImageTouchOfToolBox1.raycastTarget = false;
		m_ImageTouchOfToolBox2.raycastTarget = false;
		m_IDSelectedMember = -1L;
	}

	public void OnClickItemList(GuildMemberItem memberItem)
	{
		ShowToolBox(visible: true, memberItem);
	}

	public void OnClickBtn_ShowProfile()
	{
	}

	public void OnClickBtn_AutorityPromotion()
	{
		// Each action first asks for confirmation; the request runs only from the OK callback,
		// which reads m_IDSelectedMember at that moment.
		SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.GUILD_CHANGE_AUTHORITY).SetClickOKButtonAction(PromoteAuthority);
	}

	public void OnClickBtn_AutorityDemotion()
	{
		SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.GUILD_CHANGE_AUTHORITY).SetClickOKButtonAction(DemoteAutority);
	}

	public void OnClickBtn_ExileMember()
	{
		SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.GUILD_EXILE_MEMBER).SetClickOKButtonAction(ExileMember);
	}

	public void OnClickBtn_Join()
	{
		// The join popup receives the guild and gets OnPopupCallBackJoinSuccess as its success
		// action through the init-once hook.
		GlobalPopupManager.Inst.ShowPopup(m_GuildJoinPopupPrefab, m_TargetGuildData).SetInitOnceAction(InitJoinPopup);
	}

	public void OnClickBtn_GuildSetting()
	{
		// UpdateUI is handed to the settings popup so its changes redraw this view.
		GlobalPopupManager.Inst.ShowPopup(m_GuildSettingPopupPrefab).SetInitOnceAction(InitGuildSettingPopup);
	}

	public void OnClickBtn_Secede()
	{
		// A player whose authority is 0 cannot leave while others remain; alone in the guild, they
		// may.
		if (AccountDataStore.instance.guildData.memberCount > 1 && AccountDataStore.instance.guildData.GetGuildMyMemberData().authority == 0)
		{
			SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.GUILD_MASTER_CANT_SECEDE_SELF, UITextEnum.COMMON_OK);
		}
		else
		{
			// After a confirmed secession the guild data is fetched again, then guild chat is
			// left, the lobby is loaded if the guild base scene is active, and Hide(true) reports
			// the change to the callback.
			SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.GUILD_SECEDE_MESSAGE).SetClickOKButtonAction(delegate
			{
				GiantHandler.Inst.doSecedeGuild(m_TargetGuildData._id).SetSuccessAction(delegate
				{
					GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
					{
						ChatManager.Inst.LeaveChat(CHAT_TYPE.GUILD);
						if (BaseOperatorUnit.instance.sceneType == PlaySceneType.GuildBase)
						{
							BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby, false, null, true);
						}
						Hide(true);
					});
				});
			});
		}
	}

	public void OnClickBackGroundOfToolBox()
	{
		ShowToolBox(visible: false);
	}

	public void OnPopupCallBackJoinSuccess()
	{
		// Runs after a successful join request; only if the refreshed account data shows
		// membership does the view switch to the player's own guild data, join its chat and
		// redraw.
		GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
		{
			if (AccountDataStore.instance.IsOnGuildMembership())
			{
				m_TargetGuildData = AccountDataStore.instance.guildData;
				ChatManager.Inst.JoinChat(CHAT_TYPE.GUILD, AccountDataStore.instance.guildData._id);
				UpdateUI();
			}
		});
	}

	public void OnValueChanged(Vector2 _delta)
	{
		// Scrolling or dragging closes the toolbox, because its position was taken from the row's
		// position when it opened.
		ShowToolBox(visible: false);
	}

	public void OnDrag()
	{
		ShowToolBox(visible: false);
	}

	private void InitGuildSettingPopup(PopupUI popup)
	{
		(popup as GuildSettingPopup).m_UpdateAction = UpdateUI;
	}

	private void InitJoinPopup(PopupUI popup)
	{
		(popup as GuildJoinPopup).m_JoinAction = OnPopupCallBackJoinSuccess;
	}

	private void PromoteAuthority()
	{
		// Re-reads the member by id, so the current authority is used; the new value is one lower,
		// a higher rank, and 0 is never promoted. Success redraws the list.
		GuildMemberData guildMemberData = m_TargetGuildData.GetGuildMemberData(m_IDSelectedMember);
		if (guildMemberData != null && guildMemberData.authority > 0)
		{
			GiantHandler.Inst.doChangeAuthority(m_TargetGuildData._id, m_IDSelectedMember, guildMemberData.authority - 1).SetSuccessAction(UpdateUI);
		}
	}

	private void DemoteAutority()
	{
		// Mirror of PromoteAuthority: the value goes one higher and is never raised past 3.
		GuildMemberData guildMemberData = m_TargetGuildData.GetGuildMemberData(m_IDSelectedMember);
		if (guildMemberData != null && guildMemberData.authority < 3)
		{
			GiantHandler.Inst.doChangeAuthority(m_TargetGuildData._id, m_IDSelectedMember, guildMemberData.authority + 1).SetSuccessAction(UpdateUI);
		}
	}

	private void ExileMember()
	{
		// The exile request is sent only while the id still names a member of m_TargetGuildData.
		if (m_TargetGuildData.GetGuildMemberData(m_IDSelectedMember) != null)
		{
			GiantHandler.Inst.doExileMember(m_TargetGuildData._id, m_IDSelectedMember).SetSuccessAction(UpdateUI);
		}
	}

	private IEnumerator UpdateTime()
	{
		// Refreshes the service-period text once per real-time second; the server-time minus
		// creation-date difference is scaled by 0.001 and truncated, so a difference of 90,500
		// becomes 90.
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		while (true)
		{
			m_TextServicePeriod.text = Giant.Util.GetFormattedTime((int)((GiantHandler.Inst.serverTime - m_TargetGuildData.createDate) * 0.001f), 35);
			yield return waitTime.SetWaitTime(1f);
		}
	}

	/// <summary>
	/// Maps a join method to its UI text; any other value gives an empty string.
	/// </summary>
	public static string GetJoinMethodString(GuildJoinMehod method)
	{
		string result = "";
		switch (method)
		{
		case GuildJoinMehod.Approval:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_JOIN_METHOD_APPROVAL);
			break;
		case GuildJoinMehod.Public:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_JOIN_METHOD_PUBLIC);
			break;
		case GuildJoinMehod.Private:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_JOIN_METHOD_PRIVATE);
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlisted values fall back to the Normal text, so ranks produced by the label arithmetic in
	/// ShowToolBox still show a name.
	/// </summary>
	public static string GetGuildAuthorityString(int authority)
	{
		string result = "";
		switch ((GuildAuthority)authority)
		{
		case GuildAuthority.Elder:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_ELDER);
			break;
		case GuildAuthority.Master:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_MASTER);
			break;
		case GuildAuthority.Normal:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_NORMAL);
			break;
		case GuildAuthority.SubMaster:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_SUB_MASTER);
			break;
		default:
			result = Datatable.Inst.GetUIText(UITextEnum.GUILD_AUTHORITY_NORMAL);
			break;
		}
		return result;
	}

	/// <summary>
	/// Hides all four toolbox buttons.
	/// </summary>
	public void SetToolBoxStatusNormal()
	{
		m_BtnToolBox[0].SetActive(value: false);
		m_BtnToolBox[1].SetActive(value: false);
		m_BtnToolBox[2].SetActive(value: false);
		m_BtnToolBox[3].SetActive(value: false);
	}
}

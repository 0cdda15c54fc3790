/*
 * Lists guilds so the player can find one to join. On Show, and on the suggestion button, it
 * requests suggested guilds; a search requests matches for the typed name. Both then rebuild the
 * list from AccountDataStore.suggestGuildInfoData. Clicking an entry fetches that guild's details
 * and opens GuildInfoPopup. The result of that popup can close this one, and Hide passes a bool to
 * m_UpdateAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildFinderPopup : PopupUI
{
	[SerializeField]
	private GuildInfoPopup m_GuildInfoPopupPrefab;

	[SerializeField]
	private GuildListItem m_GuildListItemPrefab;

	[SerializeField]
	private STScrollRect m_GuildListScrollRect;

	[SerializeField]
	private InputField m_InputFieldFind;

	[SerializeField]
	private GameObject m_NoGuildListMessage;

	public Action<bool> m_UpdateAction;

	public override void Show(params object[] values)
	{
		base.Show(values);
		InitUI();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		m_GuildListScrollRect.Clear();
		if (m_UpdateAction != null)
		{
			// A first argument must be a bool; with no argument, or a null one, false is reported.
			if (values.Length != 0 && values[0] != null)
			{
				m_UpdateAction((bool)values[0]);
			}
			else
			{
				m_UpdateAction(false);
			}
		}
		CompleteHideAnimation();
	}

	public void OnClickBtn_Hide()
	{
		Hide(false);
	}

	public void OnClickBtn_Find()
	{
		// Empty search text sends no request and leaves the list as it is.
		if (!string.IsNullOrEmpty(m_InputFieldFind.text))
		{
			GiantHandler.Inst.doSearchGuild(m_InputFieldFind.text).SetSuccessAction(UpdateUI);
		}
	}

	public void OnClickBtn_Suggestion()
	{
		GiantHandler.Inst.doSuggestGuild().SetSuccessAction(UpdateUI);
	}

	public void InitUI()
	{
		GiantHandler.Inst.doSuggestGuild().SetSuccessAction(UpdateUI);
	}

	private void UpdateUI()
	{
		m_GuildListScrollRect.Clear();
		// Search and suggestion results both come from this same store, so each refill replaces
		// the list the other showed.
		foreach (GuildInfoData value in AccountDataStore.instance.suggestGuildInfoData.Values)
		{
			// Items are recycled by the scroll rect; InitGuildListItem is passed so each item gets
			// the click handler.
			m_GuildListScrollRect.GetReuseItem(m_GuildListItemPrefab, InitGuildListItem).SetData(value);
		}
		m_GuildListScrollRect.ScrollToFirst();
		if (AccountDataStore.instance.suggestGuildInfoData.Count > 0)
		{
			m_NoGuildListMessage.SetActive(false);
		}
		else
		{
			m_NoGuildListMessage.SetActive(true);
		}
	}

	public void InitGuildListItem(GuildListItem item)
	{
		item.SetOnClickItem(OnClickListItem);
	}

	private void OnClickListItem(GuildInfoData data)
	{
		GiantHandler.Inst.doGetGuildInfo(data._id).SetSuccessAction(delegate
		{
			GlobalPopupManager.Inst.ShowPopup<GuildInfoPopup>(m_GuildInfoPopupPrefab, AccountDataStore.instance.reviewGuildData).SetUpdateCallBack(delegate(bool value)
			{
				// True closes this popup with true. Otherwise it closes with false only when the
				// player's guild now has members; if not, this popup stays open.
				if (value)
				{
					Hide(true);
				}
				else if (AccountDataStore.instance.guildData.memberCount > 0)
				{
					Hide(false);
				}
			});
		});
	}
}

/*
 * Shows the player's mailbox of posts and lets them claim posts one at a time or in bulk. Show
 * rebuilds the list from the cached posts, skipping expired ones and sorting the newest first.
 * UpdateData toggles the top bar, empty message and refresh button and colours the post count. A
 * successful claim removes the claimed and expired posts from both the cache and the list, then
 * shows the reward popup. Claim-all first simulates the claims, so posts whose item would exceed
 * its limit are left out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostListPopup : PopupUI
{
	[SerializeField]
	private STScrollRect m_Scollrect;

	[SerializeField]
	private PostListItem m_PostListItemPrefab;

	[SerializeField]
	private GameObject m_TopBarGameObject;

	[SerializeField]
	private GameObject m_EmptyMessageGameObject;

	[SerializeField]
	private GameObject m_RefreshBtnObject;

	[SerializeField]
	private RewardResultPopup m_RewardResultPopupPrefab;

	[SerializeField]
	private RewardResultListPopup m_RewardResultListPopupPrefab;

	[SerializeField]
	private SelectSummonPopup m_SelectSummonPopupPrefab;

	[SerializeField]
	private STText m_TextPostCount;

	/// <summary>
	/// A server post count at or above this value turns the counter to the warning colour.
	/// </summary>
	private const int MaxPostShowCount = 100;

	/// <summary>
	/// Reused buffer of post ids, either to remove after a claim or to send in a claim-all request.
	/// </summary>
	private List<string> m_TempIDReceivePost = new List<string>();

	/// <summary>
	/// Per-item totals already queued during a claim-all pass, so each post is checked against the
	/// limit with the earlier posts counted in.
	/// </summary>
	private Dictionary<int, int> m_TempDryRunItems = new Dictionary<int, int>();

	private List<GiantRewardData> m_RewardList = new List<GiantRewardData>();

	public override void Show(params object[] values)
	{
		base.Show(values);

		ShowPopup();
	}

	private void ShowPopup()
	{
		UpdatePostData();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		HidePopup();
	}

	private void HidePopup()
	{
		CompleteHideAnimation();
	}

	private void UpdatePostData()
	{
		m_Scollrect.Clear();

		UpdateData();

		if (AccountDataStore.instance.posts.Count > 0)
		{
			MakePostList();
		}
	}

	private void UpdateData()
	{
		if (AccountDataStore.instance.posts.Count <= 0)
		{
			// When no posts are cached but the account reports some, a refresh button is offered
			// to fetch them instead of the empty message.
			if (AccountDataStore.instance.user.postCount > 0)
			{
				m_TopBarGameObject.SetActive(false);
				m_EmptyMessageGameObject.SetActive(false);
				m_RefreshBtnObject.SetActive(true);
			}
			else
			{
				m_TopBarGameObject.SetActive(false);
				m_EmptyMessageGameObject.SetActive(true);
				m_RefreshBtnObject.SetActive(false);
			}

			return;
		}

		m_TopBarGameObject.SetActive(true);
		m_EmptyMessageGameObject.SetActive(false);
		m_RefreshBtnObject.SetActive(false);

		m_TextPostCount.text = AL.Util.StringFormat("{0} / {1}", AccountDataStore.instance.user.postCount, MaxPostShowCount);

		if (AccountDataStore.instance.user.postCount >= MaxPostShowCount)
		{
			m_TextPostCount.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
		}
		else
		{
			m_TextPostCount.color = GlobalDataStore.Inst.GetGameColor(ColorType.Rank1);
		}

	}

	private void MakePostList()
	{
		long serverTime = GiantHandler.Inst.serverTime;

		foreach (var post in AccountDataStore.instance.posts)
		{
			if (post.Value.GetIsExpired(serverTime))
			{
				continue;
			}

			m_Scollrect.GetReuseItem<PostListItem>(m_PostListItemPrefab, InitPostListItem).SetPostData(post.Key);

		}

		// The list is sorted after all items are added, and the comparer puts the most recent send
		// time first.
		m_Scollrect.Sort(SortPostData);
		m_Scollrect.ScrollToFirst();
	}

	private void InitPostListItem(PostListItem item)
	{
		item.SetOnClickGetButtonAction(OnClickGetButton);
	}

	private void SuccessReceivePost(bool isShowReward, params string[] idPosts)
	{
		// Expired posts are removed along with the claimed ones, so the list drops them in the
		// same pass.
		m_TempIDReceivePost.Clear();
		m_TempIDReceivePost.AddRange(idPosts);

		foreach (var post in AccountDataStore.instance.posts)
		{
			var postData = post.Value;

			if (postData.isExpired)
			{
				m_TempIDReceivePost.Add(postData._id);
			}
		}

		for (int index = 0; index < m_TempIDReceivePost.Count; ++index)
		{
			AccountDataStore.instance.posts.Remove(m_TempIDReceivePost[index]);

			for (int i = m_Scollrect.count - 1; i >= 0; --i)
			{
				if ((m_Scollrect[i] as PostListItem).idPost == m_TempIDReceivePost[index])
				{
					m_Scollrect.Remove(m_Scollrect[i--]);
				}
			}
		}

		UpdateData();

		if (isShowReward)
		{
			ShowRewardPopup();
		}
	}

	private void ShowRewardPopup()
	{
		AccountDataStore.instance.GetIntegratedRewardDataList(ref m_RewardList);

		int rewardCount = m_RewardList.Count;

		if (rewardCount <= 0) return;

		bool isCharacter = false;

		for (int index = 0; index < rewardCount; ++index)
		{
			if (m_RewardList[index].isCharacter)
			{
				isCharacter = true;
				break;
			}
		}

		// If any reward is a character, the single-result popup is used; otherwise the list popup
		// gets all the rewards.
		if (isCharacter)
		{
			GlobalPopupManager.Inst.ShowPopup(m_RewardResultPopupPrefab, RewardResultPopupType.Post, 0);
		}
		else
		{
			GlobalPopupManager.Inst.ShowPopup(m_RewardResultListPopupPrefab, RewardResultPopupType.Post, m_RewardList);
		}
	}

	private int SortPostData(STScrollRectItem data1, STScrollRectItem data2)
	{
		PostListItem post1 = data1 as PostListItem;
		PostListItem post2 = data2 as PostListItem;

		// The comparison is reversed (post2 against post1), which gives descending send time with
		// the newest on top.
		return post2.sendTime.CompareTo(post1.sendTime);
	}

	private bool IsValidatePost()
	{
		foreach (var post in AccountDataStore.instance.posts)
		{
			if (!post.Value.isExpired)
				return true;
		}
		return false;
	}

	private void OnClickGetButton(PostListItem item)
	{
		string idPost = item.idPost;

		// Select-summon posts are claimed through their own popup, whose summon callback removes
		// the post without showing the reward popup.
		if (item.postData.isSelectSummon)
		{
			GlobalPopupManager.Inst.ShowPopup(m_SelectSummonPopupPrefab, item.postData.idItem, item.idPost)
				.SetOnSummon(() =>
				{
					SuccessReceivePost(false, idPost);
				});

			return;
		}

		// A post that is gone from the cache or has expired is not sent; the player is told and
		// the post is dropped locally.
		if (!AccountDataStore.instance.posts.ContainsKey(idPost) || AccountDataStore.instance.posts[idPost].isExpired)
		{
			SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.POST_EXPIRED_MESSAGE, UITextEnum.COMMON_OK);
			SuccessReceivePost(false, idPost);
			return;
		}

		GiantHandler.Inst
			.doReceivePost(new string[] { idPost })
			.SetSuccessAction(()=>
			{
				SuccessReceivePost(true, idPost);
			});
	}

	public void OnClickGetAllButton()
	{
		if(AccountDataStore.instance.posts.Count <= 0)
		{
			return;
		}

		m_TempIDReceivePost.Clear();
		m_TempDryRunItems.Clear();

		// Post ids are gathered from the displayed list, skipping expired and isExceptable posts.
		for (int i = m_Scollrect.count - 1; i >= 0; --i)
		{
			var postData = (m_Scollrect[i] as PostListItem).postData;

			if (postData.isExpired || postData.isExceptable)
			{
				continue;
			}

			int itemID = postData.idItem;
			int itemValue = postData.value;

			// Example: for item 5 with 30 already queued and this post giving 20, the limit check
			// gets dryRunCount 30 and count 20; if it passes, the queued total becomes 50.
			if (CheckReceiveItem(itemID, itemValue))
			{
				m_TempIDReceivePost.Add(postData._id);

				if (m_TempDryRunItems.ContainsKey(itemID))
				{
					m_TempDryRunItems[itemID] += itemValue;
				}
				else
				{
					m_TempDryRunItems.Add(itemID, itemValue);
				}
			}
		}

		// When nothing can be claimed, a message is shown and no request is sent.
		if(m_TempIDReceivePost.Count <= 0)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.POST_CANNOT_GET_ALL_MESSAGE);
			return;
		}

		string[] idPosts = m_TempIDReceivePost.ToArray();

		GiantHandler.Inst
			.doReceivePost(idPosts)
			.SetSuccessAction(()=>
			{
				SuccessReceivePost(true, idPosts);
			});
	}

	public void OnClickCloseButton()
	{
		Hide();
	}

	public void OnClickBtnRefresh()
	{
		// Refetches only when the account reports more posts than are cached; on success the list
		// is rebuilt.
		if (AccountDataStore.instance.user.postCount > AccountDataStore.instance.posts.Count)
		{
			GiantHandler.Inst.doRequestPostList().SetSuccessAction(UpdatePostData);
		}
	}

	private bool CheckReceiveItem(int idItem, int itemCount)
	{
		int dryRunCount = m_TempDryRunItems.ContainsKey(idItem) ? m_TempDryRunItems[idItem] : 0;
		return AccountDataStore.instance.IsEnableReceiveItemMaxValue(idItem, dryRunCount, itemCount);
	}
}

/*
 * Shows the guild donation choices for one building. Show needs values[0] as a BUILDING and
 * values[1] as an Action. When both are present it takes three list items from the pool and gives
 * each the building, its slot index and two callbacks. One callback refreshes every item; the
 * other runs the navigation action and closes the popup. Hide returns the items to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildDonationPopup : PopupUI
{
	[SerializeField]
	private GameObject m_GuildItemListPrefab;

	[SerializeField]
	private Transform m_ItemParentTransform;

	[SerializeField]
	private STText m_DonationDescText;

	private List<GuildDonationListItem> m_DonationItemList = new List<GuildDonationListItem>();

	private Action m_ShowNavigateion;

	private const int DonationItemCount = 3;

	public override void Show(params object[] values)
	{
		base.Show(values);
		// If either value is missing or null, no items are built and the text is not set, but the
		// show animation still completes.
		if (values.Length > 1 && values[0] != null && values[1] != null)
		{
			m_ShowNavigateion = (Action)values[1];
			ShowPopup((BUILDING)values[0]);
			m_DonationDescText.text = Datatable.Inst.GetUIText(UITextEnum.GUILD_DONATION_DESC, Datatable.Inst.settingData.GuildDonationCoolTime);
		}
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		Clear();
		CompleteHideAnimation();
	}

	public void OnClickBtnClose()
	{
		Hide();
	}

	private void ShowPopup(BUILDING idBuilding)
	{
		// The literal 3 matches DonationItemCount, so the items get slots 0, 1 and 2.
		for (int i = 0; i < 3; i++)
		{
			GuildDonationListItem component = GameObjectPool.Pop(m_GuildItemListPrefab, false, m_ItemParentTransform, false).GetComponent<GuildDonationListItem>();
			component.SetData(idBuilding, i, UpdateUI, HideAction);
			m_DonationItemList.Add(component);
		}
	}

	private void Clear()
	{
		for (int i = 0; i < m_DonationItemList.Count; i++)
		{
			GameObjectPool.Push(m_DonationItemList[i].gameObject);
		}
		// The list is emptied after pushing so that a later Hide cannot push the same objects
		// twice.
		m_DonationItemList.Clear();
	}

	/// <summary>
	/// Each item gets this method, so an action on one item refreshes all of its siblings.
	/// </summary>
	private void UpdateUI()
	{
		using (List<GuildDonationListItem>.Enumerator enumerator = m_DonationItemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.UpdateUI();
			}
		}
	}

	private void HideAction()
	{
		if (m_ShowNavigateion != null)
		{
			m_ShowNavigateion();
		}
		Hide();
	}
}

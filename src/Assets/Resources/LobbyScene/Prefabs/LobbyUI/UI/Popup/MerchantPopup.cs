/*
 * Shows a popup listing the merchant items of one episode. Show casts its first argument to
 * GiantEPData, finds that episode's merchant entries in the account's area data by search id and
 * episode number, and refills the scroll list with reused slot items. Each slot's click goes
 * through OnClickItemSlot to the callback stored by SetOnClickItemSlot, and IsSoldOut reports
 * whether every listed slot is sold out.
 */
using System;
using UnityEngine;

public class MerchantPopup : PopupUI
{
	[SerializeField]
	private MerchantSlotItem m_SlotItemPrefab;

	[SerializeField] private STScrollRect m_ScrollRect;

	private GiantEPData m_EpData;

	private Action<MerchantSlotItem> m_OnPressSlot;

	public override void Show(params object[] values)
	{
		base.Show(values);

		SetData((GiantEPData)values[0]);

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	private void SetData(GiantEPData epData)
	{
		m_EpData = epData;
		SetStore(m_EpData);
	}

	public void SetStore(GiantEPData epData)
	{
		GiantDictionary<int, GiantMerchantItemData> itemList = GetMerchantStoreList(epData.idSearch, epData.epNum);
		// When no episode matches, the method returns before Clear, so the slots already shown
		// stay on screen.
		if (itemList == null) return;

		int count = itemList.Count;

		m_ScrollRect.Clear();

		for (int index = 0; index < count; ++index)
		{
			// Items are read by the keys 0 through Count-1. The lookup used idSearch, but each
			// slot is given idArea.
			m_ScrollRect.GetReuseItem<MerchantSlotItem>(m_SlotItemPrefab).SetItem(epData.idArea, epData.epNum, itemList[index]).SetOnClick(OnClickItemSlot);
		}
	}

	public bool IsSoldOut()
	{
		// An empty list makes this loop skip, so the method returns true.
		for (int i = 0; i < m_ScrollRect.count; i++)
		{
			if (!((MerchantSlotItem)m_ScrollRect[i]).IsSoldOut())
			{
				return false;
			}
		}

		return true;
	}

	public void OnPressBtn_Close()
	{
		Hide();
	}

	public MerchantPopup SetOnClickItemSlot(Action<MerchantSlotItem> onPressSlot)
	{
		m_OnPressSlot = onPressSlot;
		return this;
	}

	public void OnClickItemSlot(MerchantSlotItem item)
	{
		if (m_OnPressSlot != null)
			m_OnPressSlot(item);
	}

	private GiantDictionary<int, GiantMerchantItemData> GetMerchantStoreList(int _idSearch, int _epNum)
	{
		GiantAreaData areaData = AccountDataStore.instance.GetAreaData(_idSearch);
		if (areaData.eps != null)
		{
			foreach (var ep in areaData.eps)
			{
				if (ep.Value.epNum.Equals(_epNum))
				{
					return ep.Value.merchant;
				}
			}
		}

		return null;
	}
}

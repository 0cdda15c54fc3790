/*
 * Shows one core slot as empty, locked, or holding a core. The core is drawn by a list item that
 * is taken from the generator on first need and then reused. Clicks, long clicks and cancel
 * presses are forwarded to callbacks set by the caller. Hero slots look up the core id in the
 * hero's slot map and check it against the account's core inventory.
 */
using System;
using UnityEngine;

// 코어 슬롯 : 영웅 장착 슬롯, 강화/합성/진화 재료 슬롯
public class CoreSlotItem : MonoBehaviour
{
	[SerializeField]
	private STPrefabGenerator m_CoreListItemGenerator = null;
	[SerializeField]
	private GameObject m_EmptyObj = null;
	[SerializeField]
	private GameObject m_LockObj = null;
	[SerializeField]
	private GameObject m_SelectObj = null;
	[SerializeField]
	private STButton m_CancelButton = null;
	[SerializeField]
	private STButton m_SlotButton = null;

	private CoreListItem m_CoreListItem = null;
	private GiantCoreData m_CoreData = null;
	private int m_SlotIndex = 0;

	private Action<CoreSlotItem> m_OnClickSlot = null;
	private Action<CoreSlotItem> m_OnLongClickSlot = null;
	private Action m_OnClickCancelButton = null;

	public GiantCoreData coreData { get { return m_CoreData; } }
	public int slotIndex { get { return m_SlotIndex; } }

	/// <summary>
	/// A null core shows the empty marker and hides the list item. The cancel button appears only
	/// when a core is present and isShowCancelButton is true. Returns this so calls can be chained.
	/// </summary>
	public CoreSlotItem SetSlotData(GiantCoreData data, bool isShowCancelButton = true)
	{
		m_CoreData = data;
		m_LockObj.SetActive(false);
		m_EmptyObj.SetActive(data == null);
		m_CancelButton.gameObject.SetActive(data != null && isShowCancelButton);

		if (data != null)
		{
			if (m_CoreListItem == null)
			{
				// The generator is asked only once per slot; later calls reuse the same list item.
				m_CoreListItem = m_CoreListItemGenerator.Get<CoreListItem>();
			}
			m_CoreListItem.gameObject.SetActive(true);
			m_CoreListItem.SetData(data, CoreListType.Normal);
		}
		else if (m_CoreListItem != null)
		{
			m_CoreListItem.gameObject.SetActive(false);
		}

		return this;
	}

	// 영웅의 slotIndex 번째 코어 슬롯
	public CoreSlotItem SetHeroSlotData(GiantHeroData heroData, int slotIndex)
	{
		m_SlotIndex = slotIndex;

		// A missing slot key, an id of 0, or an id absent from the core inventory all give an
		// empty slot. Hero slots never show the cancel button.
		int idCore = heroData.core.ContainsKey(slotIndex) ? heroData.core[slotIndex] : 0;
		GiantCoreData data = idCore > 0 && AccountDataStore.instance.core.inventory.ContainsKey(idCore) ? AccountDataStore.instance.GetCoreData(idCore) : null;

		return SetSlotData(data, false);
	}

	// 아직 열리지 않은 슬롯
	public void SetLockSlot(int slotIndex)
	{
		m_SlotIndex = slotIndex;
		// SetSlotData switches the empty marker on for a null core, so it is turned off again here
		// in favour of the lock marker.
		SetSlotData(null, false);
		SetSelect(false);

		m_EmptyObj.SetActive(false);
		m_LockObj.SetActive(true);

		// With both callbacks cleared, taps and long taps on a locked slot do nothing until new
		// callbacks are set.
		m_OnClickSlot = null;
		m_OnLongClickSlot = null;
	}

	public CoreSlotItem SetSelect(bool isSelect)
	{
		m_SelectObj.SetActive(isSelect);
		return this;
	}

	public void SetButtonMarker(int marker)
	{
		m_SlotButton.SetMarker(marker);
	}

	public CoreSlotItem SetOnClickSlot(Action<CoreSlotItem> onClickSlot)
	{
		m_OnClickSlot = onClickSlot;
		return this;
	}

	public CoreSlotItem SetOnLongClickSlot(Action<CoreSlotItem> onLongClickSlot)
	{
		m_OnLongClickSlot = onLongClickSlot;
		return this;
	}

	public CoreSlotItem SetOnClickCancelButton(Action onClickCancelButton)
	{
		m_OnClickCancelButton = onClickCancelButton;
		return this;
	}

	public void OnClickSlot()
	{
		if (m_OnClickSlot != null)
		{
			m_OnClickSlot(this);
		}
	}

	public void OnLongClickSlot()
	{
		// Long clicks are ignored on empty and locked slots because they hold no core.
		if (m_CoreData != null && m_OnLongClickSlot != null)
		{
			m_OnLongClickSlot(this);
		}
	}

	public void OnClickCancelButton()
	{
		if (m_OnClickCancelButton != null)
		{
			m_OnClickCancelButton();
		}
	}
}

/*
 * Lets the player pick cores from a CoreList to sell, shows each pick in a scroll rect, keeps a
 * running total and sends the sale request. Three fields hold the shared state and must change
 * together: m_IDSaleCores holds the selected ids, m_SaleCoreDic maps each id to its scroll item,
 * and m_SalePrice holds the summed price. Single clicks, batch confirms and removals from the sale
 * strip all update these three, and UpdateUI redraws from them. SetSubPageType resets everything,
 * and a successful sale clears the state and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AL;


public class UICoreSaleSubPage : UICharacterSubPageHandler
{
	[SerializeField]
	private CoreInfoPopup m_LeftCoreInfoPopupPrefab;
	[SerializeField]
	private CoreInfoPopup m_RightCoreInfoPopupPrefab;
	[SerializeField]
	private GameObject m_EmptyObject;
	[SerializeField]
	private UICostLinker m_CostLinker;
	[SerializeField]
	private STText m_CountText;
	[SerializeField]
	private STScrollRect m_ScrollRect;
	[SerializeField]
	private STGrayScaleGroup m_SellGrayScaleGroup;
	[SerializeField]
	private STGrayScaleGroup m_BatchGrayScaleGroup;
	[SerializeField]
	private CoreSaleListItem m_SaleCoreItemPrefab;
	[SerializeField]
	private Transform m_TransformGold;
	[SerializeField]
	private CoreBatchPopup m_CoreBatchPopupPrefab;

	/// <summary>
	/// Replaced by the list passed to each click handler, and also set through SetCoreList.
	/// </summary>
	private CoreList m_CoreList;
	/// <summary>
	/// Running sum of salePrice for the selected cores. Selecting cores worth 100 and 250 gives
	/// 350; deselecting the first gives 250.
	/// </summary>
	private int m_SalePrice;
	private CoreInfoPopup m_LeftCoreInfoPopup;

	private List<int> m_IDSaleCores = new List<int>();
	private Dictionary<int, CoreSaleListItem> m_SaleCoreDic = new Dictionary<int, CoreSaleListItem>();

	private bool m_IsSelectSaleCores { get { return m_IDSaleCores.Count > 0; } }
	/// <summary>
	/// Uses &gt;=, so the cap counts as reached as soon as the count equals CoreMaxSaleCount.
	/// </summary>
	private bool m_IsMaxCount { get { return m_IDSaleCores.Count >= Datatable.Inst.settingData.CoreMaxSaleCount; } }

	public override void SetSubPageType(int type)
	{
		// The type argument is ignored; every call starts from an empty selection.
		InitValues();
        UpdateUI();
	}

	public override void SetCoreList(CoreList coreList)
	{
		m_CoreList = coreList;
	}

	public override void Close()
	{
		m_IDSaleCores.Clear();
		HideCoreInfoPopup();
		base.Close();
	}

	public override void OnClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;

		if (!item.CheckEnableClick())
		{
			return;
		}

		int coreId = item.coreData.idCore;

		// 캡슐 이미 선택한경우
		if (m_IDSaleCores.Contains(coreId))
		{
			m_IDSaleCores.Remove(coreId);
			item.SetSelectItem(CoreListItemSelectType.NotSelect);
			list.SetIdSelect(0, m_IDSaleCores);
			RemoveItem(item.coreData);
			m_SalePrice -= item.coreData.salePrice;
			UpdateUI();
			return;
		}

		// 최대선택 개수 초과
		if (m_IDSaleCores.Count >= Datatable.Inst.settingData.CoreMaxSaleCount)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SALE_COUNT_OVER_MSG);
			return;
		}

		m_IDSaleCores.Add(coreId);
		item.SetSelectItem(CoreListItemSelectType.MaterialSelect);
		list.SetIdSelect(0, m_IDSaleCores);
		AddItem(item.coreData);
		m_SalePrice += item.coreData.salePrice;

		UpdateUI();
	}

	private void RemoveSaleCore(int idCore)
	{
		// Used when the core is not in the current list, so its data comes from the account store
		// instead of a list item.
		GiantCoreData coreDatum = AccountDataStore.instance.GetCoreData(idCore);
		m_IDSaleCores.Remove(idCore);
		RemoveItem(coreDatum);
		m_CoreList.SetIdSelect(0, m_IDSaleCores);
		m_SalePrice -= coreDatum.salePrice;

		UpdateUI();
	}

	public override void OnLongClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;
		ShowLeftCoreInfoPopup(item.coreData);
	}

    public void OnClickSaleButton()
	{
		if (!m_IsSelectSaleCores)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SALE_SELECT_MSG);
			return;
		}

		if (IsSaleRareCore())
		{
			// If any selected core is flagged isSaleWarning, the sale waits for OK on a confirm
			// popup. Cancelling leaves the selection as it is.
			SystemPopupManager.Inst.ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.CORE_SALE_RARE_CORE_MSG, Datatable.Inst.settingData.CoreSaleWarningEvo, Datatable.Inst.GetUIText(UITextEnum.COMMON_CORE_RANK_S + Datatable.Inst.settingData.CoreSaleWarningRank)))
				.SetClickOKButtonAction(DoSaleCores);

			return;
		}

		DoSaleCores();
	}

	public void OnClickSaleBatch()
	{
		// The batch popup opens only below the cap and receives the current ids.
		if (m_IsMaxCount)
			return;

		GlobalPopupManager.Inst.ShowPopup(m_CoreBatchPopupPrefab, true, m_IDSaleCores)
			.SetOnConfirmButton(OnClickBatchPopupConfirmButton);
	}

	private void UpdateUI()
	{
		// Shows the total under cost type 11, the same type DoSaleCores uses for the reward.
		m_CostLinker.SetCostTypeAndValue(11, m_SalePrice);

		// The count turns a different color once the cap is reached, for example "3 / 20" versus
		// "20 / 20".
		if (m_IsMaxCount)
			m_CountText.text = Util.StringFormat("<color=#E42857FF>{0}</color> / {1}", m_IDSaleCores.Count, Datatable.Inst.settingData.CoreMaxSaleCount);
		else
			m_CountText.text = Util.StringFormat("<color=#0bff9bff>{0}</color> / {1}", m_IDSaleCores.Count, Datatable.Inst.settingData.CoreMaxSaleCount);

		// With nothing selected, the sell button is grayed and the empty placeholder replaces the
		// scroll rect. The batch button is grayed at the cap.
		m_SellGrayScaleGroup.SetActive(!m_IsSelectSaleCores);
		m_EmptyObject.SetActive(!m_IsSelectSaleCores);
		m_ScrollRect.gameObject.SetActive(m_IsSelectSaleCores);
		m_BatchGrayScaleGroup.SetActive(m_IsMaxCount);
	}

	private void HideCoreInfoPopup()
	{
		GlobalPopupManager.Inst.HidePopup(m_LeftCoreInfoPopupPrefab);
		GlobalPopupManager.Inst.HidePopup(m_RightCoreInfoPopupPrefab);
	}

	private void InitValues()
	{
		m_SalePrice = 0;
		m_IDSaleCores.Clear();
		m_ScrollRect.Clear();
		m_SaleCoreDic.Clear();
	}

	private void AddItem(GiantCoreData data)
	{
		m_ScrollRect.gameObject.SetActive(true);

		// Dictionary.Add throws if idCore is already a key, so each core must be added only once.
		m_SaleCoreDic.Add(data.idCore, m_ScrollRect.GetReuseItem(m_SaleCoreItemPrefab)
			.SetData(data)
			.SetOnClickItem(OnClickSaleCoreItem)
			.SetOnLongClickItem(OnLongClickSaleCoreItem));

		m_ScrollRect.ScrollToLast();
	}

	private void RemoveItem(GiantCoreData data)
	{
		// Does nothing for a core that has no sale item.
		if (!m_SaleCoreDic.ContainsKey(data.idCore))
			return;

		m_ScrollRect.Remove(m_SaleCoreDic[data.idCore]);
		m_SaleCoreDic.Remove(data.idCore);
		m_ScrollRect.ScrollToLast();
	}

	private void DoSaleCores()
	{
		GiantHandler.Inst.doSaleCore(m_IDSaleCores).SetSuccessAction(delegate
		{
			// The reward uses m_SalePrice before it is reset below, so this line must stay first.
			RewardBoxManager.Inst.OpenTreasureNormal(11, m_SalePrice, m_TransformGold.position);

			m_IDSaleCores.Clear();
			m_ScrollRect.Clear();
			m_SaleCoreDic.Clear();
			m_CoreList.SetIdSelect(0, m_IDSaleCores);
			m_SalePrice = 0;
			UpdateUI();
			// Rebuilds the sale list so the sold cores disappear from it.
			m_CoreList.Init(CoreListType.Sale);
		});
	}

    private bool IsSaleRareCore()
	{
		for (int i = 0; i < m_IDSaleCores.Count; i++)
		{
			if (AccountDataStore.instance.GetCoreData(m_IDSaleCores[i]).isSaleWarning)
				return true;
		}

		return false;
	}

	private void ShowLeftCoreInfoPopup(GiantCoreData coreData)
	{
		// If a left popup is already open, it is pointed at the new core instead of opening a
		// second one. The flag is true when the core is not selected for sale.
		if (m_LeftCoreInfoPopup != null)
		{
			m_LeftCoreInfoPopup.MoveCoreUpdate(coreData.idCore, !m_IDSaleCores.Contains(coreData.idCore));
			return;
		}

		// Scrolling stays off while the popup is open. The hide action turns it back on and clears
		// the reference so the next long click opens a fresh popup.
		m_CoreList.SetEnableScroll(false);

		m_LeftCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_LeftCoreInfoPopupPrefab, coreData.idCore, !m_IDSaleCores.Contains(coreData.idCore))
			.SetOnClickMoveButton(OnClickMoveCoreButton)
			.SetHidePopupAction(delegate ()
			{
				m_CoreList.SetEnableScroll(true);
				m_LeftCoreInfoPopup = null;
			});
	}

	private void OnClickMoveCoreButton(bool isNext)
	{
		// Closes the right popup so it does not show a core different from the left one.
		GlobalPopupManager.Inst.HidePopup(m_RightCoreInfoPopupPrefab);
		ShowLeftCoreInfoPopup(m_CoreList.GetMoveCore(isNext));
	}

	private void OnClickSaleCoreItem(CoreSaleListItem item)
	{
		// Ignores sale items whose core is no longer selected.
		if (!m_IDSaleCores.Contains(item.idCore))
			return;

		// If the list still shows the core, OnClickCoreItem handles the removal so the list item's
		// highlight is cleared too. Otherwise RemoveSaleCore removes it from the store data.
		if (m_CoreList.GetCoreListItemById(item.idCore) != null)
		{
			OnClickCoreItem(m_CoreList, m_CoreList.GetCoreListItemById(item.idCore));
			return;
		}

		RemoveSaleCore(item.idCore);
	}

	private void OnLongClickSaleCoreItem(CoreSaleListItem item)
	{
		// Scrolling is off while the right popup is open and comes back when it hides.
		m_ScrollRect.enabled = false;

		GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, item.idCore, false).SetHidePopupAction(delegate ()
		{
			m_ScrollRect.enabled = true;
		});
	}

	private void OnClickBatchPopupConfirmButton(List<int> idCores)
	{
		// Adds every confirmed core's price and sale item, then updates the list selection and
		// rebuilds the list once.
		for (int i = 0; i < idCores.Count; i++)
		{
			GiantCoreData coreData = AccountDataStore.instance.GetCoreData(idCores[i]);

			m_SalePrice += coreData.salePrice;
			m_IDSaleCores.Add(coreData.idCore);
			AddItem(coreData);
		}

		m_CoreList.SetIdSelect(0, m_IDSaleCores);
		m_CoreList.Init(CoreListType.Sale);
		UpdateUI();
	}
}

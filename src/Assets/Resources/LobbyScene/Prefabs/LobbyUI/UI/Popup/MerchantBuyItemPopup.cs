/*
 * Buys an item from a merchant slot, either one unit or all remaining units at once. Show expects
 * the EP data, the slot and an NPC id. It looks the item up in the item table to get its cost type
 * and unit cost, then fills the slot icon, name and remaining count. A buy first checks that the
 * player can afford it, then sends the request; on success it refreshes the count and calls the
 * delegate set through SetBuyDelegate.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MerchantBuyItemPopup : PopupUI
{
	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItem;

	[SerializeField]
	private STText m_ItemNameText;

	[SerializeField]
	private STText m_RemainCountText;

	[SerializeField]
	private STText m_RemainTilteText;

	[SerializeField]
	private STButton m_BuyButton;

	[SerializeField]
	private STButton m_BuyAllButton;

	[SerializeField]
	private UICostButtonLinker m_CostBuyButtonLinker;

	[SerializeField]
	private UICostButtonLinker m_CostBuyAllButtonLinker;

	[SerializeField]
	private float m_ButtonDeltaX;

	private Action<MerchantSlotItem> m_BuyDelegate;

	private MerchantSlotItem m_MerchantSlotItem;

	private GiantMerchantItemData m_MerchantItemData;

	private GiantEPData m_EpData;

	private int m_ItemCostValue;

	private int m_IDNPC;

	private PlayerDataFieldType m_ItemCostDataFieldType;

	public override void Show(params object[] values)
	{
		base.Show(values);
		if (values == null)
		{
			return;
		}

		// Arguments must come in this order: GiantEPData, MerchantSlotItem, then an int NPC id; a
		// wrong type throws on the cast.
		ShowPopup((GiantEPData)values[0], (MerchantSlotItem)values[1], (int)values[2]);
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	public MerchantBuyItemPopup SetBuyDelegate(Action<MerchantSlotItem> buyDelegate)
	{
		m_BuyDelegate = buyDelegate;
		return this;
	}

	private void ShowPopup(GiantEPData epData, MerchantSlotItem merchantSlotItem, int idNpc)
	{
		m_EpData = epData;
		m_MerchantSlotItem = merchantSlotItem;
		m_MerchantItemData = m_MerchantSlotItem.merchantItemData;
		m_IDNPC = idNpc;

		// An item missing from the table returns before the show animation is completed.
		if (Datatable.Inst.dtItemBase.ContainsKey(m_MerchantItemData.idItem) == false) return;

		var dtItem = Datatable.Inst.dtItemBase[m_MerchantItemData.idItem];

		m_ItemCostDataFieldType = dtItem.GetCostPlayerDataFieldType();
		m_ItemCostValue = dtItem.GetUseCostValue();

		m_CostBuyButtonLinker.SetEnoughCostType(m_ItemCostDataFieldType, m_ItemCostValue);
		m_RewardItemSlotItem.SetItem(dtItem.ID);

		m_ItemNameText.text = dtItem.Name;
		UpdateUI();

		CompleteShowAnimation();
	}

	public void OnClickBuyButton()
	{
		DoBuy(1);
	}

	public void OnClickAllBuyButton()
	{
		// Buys the whole remaining stock; DoBuy checks the cost as unit cost times count.
		DoBuy(m_MerchantItemData.num);
	}

	public void OnClickCloseButton()
	{
		Hide();
	}

	private void UpdateUI()
	{
		m_RemainCountText.text = AL.Util.StringFormat("x {0}", m_MerchantItemData.num);

		// Once the stock runs out, the popup closes and the slot is marked as sold.
		if (m_MerchantItemData.num < 1)
		{
			Hide();

			m_MerchantSlotItem.CompletedSales();
		}
		else
		{
			if (m_MerchantItemData.num > 1)
			{
				m_BuyAllButton.gameObject.SetActive(true);

				// The buy-all button shows the total price, e.g. a unit cost of 50 with 3 left
				// gives 150.
				m_CostBuyAllButtonLinker.SetEnoughCostType(m_ItemCostDataFieldType, m_ItemCostValue * m_MerchantItemData.num);

				m_BuyButton.transform.localPosition = new Vector3(-m_ButtonDeltaX, 0.0f, 0.0f);
				m_BuyAllButton.transform.localPosition = new Vector3(m_ButtonDeltaX, 0.0f, 0.0f);
			}
			else
			{
				m_BuyAllButton.gameObject.SetActive(false);

				// Kills any running tween on the buy button before sliding it to the centre over
				// 0.1 seconds, since the buy-all button is hidden.
				m_BuyButton.transform.DOKill();
				m_BuyButton.transform.DOLocalMoveX(0.0f, 0.1f);
			}
		}
	}

	private void DoBuy(int count)
	{
		if (AccountDataStore.instance.CheckEnoughCostType(m_ItemCostDataFieldType, m_ItemCostValue * count) == false) return;

		var giantWebReq = GiantHandler.Inst.doBuyEpMerchant(m_EpData.idSearch, m_EpData.epNum, m_MerchantSlotItem.merchantItemData.idMerchantItem, count);
		giantWebReq.SetSuccessAction(OnBuyingEnd);
	}

	private void OnBuyingEnd()
	{
		UpdateUI();

		m_BuyDelegate?.Invoke(m_MerchantSlotItem);
	}
}

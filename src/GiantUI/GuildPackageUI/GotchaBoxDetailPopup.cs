/*
 * Shows the detail popup for one purchasable goods record: its name, image, price area and a
 * scrollable list of the rewards it contains. Show reads the goods record from values[0] and a
 * purchase callback from values[1], then fills every widget through UpdateData. UpdateData also
 * runs each time the account's buff-event delegate fires while the popup is enabled. The buy
 * button runs the callback only after the buff, sold-out, main-quest and balance checks all pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GotchaBoxDetailPopup : PopupUI
{
	[SerializeField]
	private STText m_TitleText;

	[SerializeField]
	private STScrollRect m_ScrollRect;

	[SerializeField]
	private GotchaBoxDetailListItem m_RewardSlotItemPrefab;

	[SerializeField]
	private STRawImage m_GoodsImage;

	[SerializeField]
	private STRawImage m_CostumeGoodsImage;

	[SerializeField]
	private UICostButtonLinker m_Btn_Cost;

	[SerializeField]
	private SpriteSet m_BoxOpenSpriteSet;

	[SerializeField]
	private STGrayScaleGroup m_GrayScaleGroup;

	[SerializeField]
	private GameObject m_TermsObject;

	[SerializeField]
	private STImage m_ImagePrice;

	[SerializeField]
	private STText m_TextPrice;

	[SerializeField]
	private STText m_TextInappPrice;

	[SerializeField]
	private STText m_TextNotice;

	private Datatable.Goods m_GoodsData;

	private int m_iCostIDItem;

	private int m_iCostVal;

	private Action m_OnClickPurchaseAction;

	/// <summary>
	/// Compares the player's Gold, Cash or ArenaCurrency with m_iCostVal for cost IDs 11, 12 and
	/// 93, and shows the not-enough message for that same ID. Any other cost ID counts as
	/// affordable.
	/// </summary>
	private bool IsEnough()
	{
		switch (m_iCostIDItem)
		{
		case 11:
			if (PlayerDataStore.PlayerData.Gold < m_iCostVal)
			{
				GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(11);
				return false;
			}
			break;
		case 12:
			if (PlayerDataStore.PlayerData.Cash < m_iCostVal)
			{
				GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(12);
				return false;
			}
			break;
		case 93:
			if (PlayerDataStore.PlayerData.ArenaCurrency < m_iCostVal)
			{
				GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(93);
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable lets buff changes refresh the price display
	/// only while the popup is active.
	/// </summary>
	protected override void OnEnable()
	{
		AccountDataStore.instance.updateBuffEventDelegate += UpdateData;
	}

	protected override void OnDisable()
	{
		AccountDataStore.instance.updateBuffEventDelegate -= UpdateData;
	}

	public override void Show(params object[] values)
	{
		base.Show(values);
		// Callers must pass the goods record first and the callback second, or these casts throw.
		m_GoodsData = (Datatable.Goods)values[0];
		m_OnClickPurchaseAction = (Action)values[1];
		UpdateData();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		// Clearing on hide returns the reward slots to the scroll rect's reuse pool.
		m_ScrollRect.Clear();
		CompleteHideAnimation();
	}

	public void OnClickBtn_BuyGotchaBox()
	{
		// Cheap gates come first; the balance check is last because it shows its own message.
		if (!m_Btn_Cost.IsCheckBuffEvent)
		{
			return;
		}
		if (m_GoodsData.IsGoodsSoldOut())
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
			return;
		}
		if (!m_GoodsData.IsGoodsFitMainQuest())
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
		}
		else if (IsEnough())
		{
			m_OnClickPurchaseAction();
		}
	}

	public void OnClickBtn_Close()
	{
		Hide();
	}

	private void UpdateData()
	{
		m_TextNotice.text = m_GoodsData.DescPopupText;
		// Type 8 goods draw into the costume image slot and all other types into the regular one,
		// and only one slot is shown.
		if (m_GoodsData.Type == 8)
		{
			m_CostumeGoodsImage.gameObject.SetActive(true);
			m_GoodsImage.gameObject.SetActive(false);
			m_CostumeGoodsImage.AsyncLoadTexture(m_GoodsData.ImageRes);
		}
		else
		{
			m_CostumeGoodsImage.gameObject.SetActive(false);
			m_GoodsImage.gameObject.SetActive(true);
			m_GoodsImage.AsyncLoadTexture(m_GoodsData.ImageRes);
		}
		m_iCostIDItem = m_GoodsData.CostItemID;
		m_iCostVal = m_GoodsData.CostValue();
		m_TitleText.text = m_GoodsData.Name;
		bool flag = m_GoodsData.IsGoodsSoldOut();
		bool flag2 = m_GoodsData.IsGoodsFitMainQuest();
		// The panel is grayed when the goods are sold out or do not fit the main quest, matching
		// the checks in OnClickBtn_BuyGotchaBox.
		m_GrayScaleGroup.SetActive(flag || !flag2);
		// There are three price modes: an in-app ID above zero shows the platform price and
		// possibly the terms link; a zero cost shows the free label; otherwise the cost button is
		// set up and is enabled only while the goods are buyable.
		if (m_GoodsData.InappID > 0)
		{
			m_TermsObject.SetActive(Giant.Util.IsOnPurchaseTerms());
			m_ImagePrice.gameObject.SetActive(false);
			m_TextPrice.text = string.Empty;
			m_TextInappPrice.text = PlatformManager.Inst.GetInappDisplayPrice(m_GoodsData.ID);
		}
		else if (m_iCostVal == 0)
		{
			m_TermsObject.SetActive(false);
			m_ImagePrice.gameObject.SetActive(false);
			m_TextPrice.text = string.Empty;
			m_TextInappPrice.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE);
		}
		else
		{
			m_TermsObject.SetActive(false);
			m_ImagePrice.gameObject.SetActive(true);
			m_TextInappPrice.text = string.Empty;
			m_Btn_Cost.SetEnableAndEnoughCostType(m_GoodsData.CostItemID, !flag && flag2, m_iCostVal, (BUFF_EVENT)m_GoodsData.BuffEventID);
		}
		m_ScrollRect.Clear();
		List<KeyValuePair<int, Datatable.GoodsDesc>> list = Datatable.Inst.dtGoodsDesc.Where((KeyValuePair<int, Datatable.GoodsDesc> i) => i.Value.GoodsID == m_GoodsData.ID).ToList();
		list.Sort(CompareGoodsItemKeyValue);
		bool flag3 = m_GoodsData.Type == 4;
		foreach (KeyValuePair<int, Datatable.GoodsDesc> item in list)
		{
			// Rows marked as first-bonus are added only while IsFirstBuyItem holds, and they carry
			// the true flag.
			if (Datatable.Inst.dtGoodsDesc[item.Key].IsFirstBonus == 1)
			{
				if (m_GoodsData.IsFirstBuyItem())
				{
					m_ScrollRect.GetReuseItem(m_RewardSlotItemPrefab, null).SetItem(flag3, item.Key, true);
				}
			}
			else
			{
				m_ScrollRect.GetReuseItem(m_RewardSlotItemPrefab, null).SetItem(flag3, item.Key, false);
			}
		}
	}

	public void OnClickTermsButton()
	{
		Giant.Util.OpenTermsURL();
	}

	/// <summary>
	/// Main items come first, then ascending key order. For example, key 9 as a main item sorts
	/// before key 2 as a non-main item, and non-main keys 3 and 7 stay in the order 3, 7.
	/// </summary>
	private int CompareGoodsItemKeyValue(KeyValuePair<int, Datatable.GoodsDesc> x, KeyValuePair<int, Datatable.GoodsDesc> y)
	{
		if (x.Value.IsMainItem == 1 && y.Value.IsMainItem == 0)
		{
			return -1;
		}
		if (x.Value.IsMainItem == 0 && y.Value.IsMainItem == 1)
		{
			return 1;
		}
		if (x.Key > y.Key)
		{
			return 1;
		}
		if (x.Key < y.Key)
		{
			return -1;
		}
		return 0;
	}
}

using System.Collections.Generic;
using UnityEngine;

public class CostumeListPopup : PopupUI
{
	[SerializeField]
	private GotchaBoxDetailPopup m_DetailPopupPrefab;
	[SerializeField]
	private CostumeListItem m_CostumeListItemPreafab;
	[SerializeField]
	private STScrollRect m_ScrollRect;	
	private Dictionary<int,CostumeListItem> m_CostumeItemDic = new Dictionary<int, CostumeListItem>();

	private System.Action<int> m_OnClickCostumeSlot = null;

	private int m_IdHero;
	private int m_IdSelectedCostume;
	public override void Show(params object[] values)
	{
		base.Show(values);

		if (values.Length > 0 && values[0] != null)
			SetData((int)values[0]);

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		if (m_OnClickCostumeSlot != null)
		{
			if(AccountDataStore.instance.heroes.ContainsKey(m_IdHero)==true)
				m_OnClickCostumeSlot(AccountDataStore.instance.heroes[m_IdHero].GetEquipCostumeID());
			else
				m_OnClickCostumeSlot(Datatable.Inst.GetDefaultCostumeID(m_IdHero));
		}
			
		CompleteHideAnimation();
	}

	private void SetData(int idHero)
	{
		if (Datatable.Inst.IsExistHeroCostumeData(idHero) == false)
			return;

		m_IdHero = idHero;

		if (AccountDataStore.instance.heroes.ContainsKey(m_IdHero) == true)
			m_IdSelectedCostume = AccountDataStore.instance.heroes[m_IdHero].GetEquipCostumeID();
		else
			m_IdSelectedCostume = Datatable.Inst.GetDefaultCostumeID(m_IdHero);

		UpdateUI();
	}

	private void UpdateUI()
	{
		m_ScrollRect.Clear();
		m_CostumeItemDic.Clear();
	
		foreach (Datatable.CostumeData currentData in Datatable.Inst.dtHeroCostumeDatas[m_IdHero])
		{
			bool hasData = true;

			if (AccountDataStore.instance.items.ContainsKey(currentData.ItemID) == false
				 && Datatable.Inst.dtGoods.ContainsKey(currentData.GoodsID) == true )
			{
				Datatable.Goods goods = Datatable.Inst.dtGoods[currentData.GoodsID];
				if(goods.IsVisible == 0 || goods.StartTime > GiantHandler.Inst.serverTime)
				{
					hasData = false;
				}
			}

			if(hasData == true)
			{
				CostumeListItem item = m_ScrollRect.GetReuseItem<CostumeListItem>(m_CostumeListItemPreafab);
				item.SetData(m_IdHero,currentData.CostumeID)
					.SetOnSelectSlot(OnSelectSlot)
					.SetOnStatusAction(OnClickStatus);
				m_CostumeItemDic.Add(currentData.CostumeID,item);
			
				item.SetSelected(m_IdSelectedCostume == currentData.CostumeID);			
			}
		}
	}

	public void SetOnClickCostumeSlot(System.Action<int> clickAction)
	{
		m_OnClickCostumeSlot = clickAction;
	}

	private void OnSelectSlot(int idCostume)
	{
		m_IdSelectedCostume = idCostume;
		UpdateUI();
		
		if (m_OnClickCostumeSlot != null)
			m_OnClickCostumeSlot(idCostume);
	}

	private void OnClickStatus(int idCostume)
	{
		Datatable.CostumeData costumeData = Datatable.Inst.dtCostumeData[idCostume];
		CostumeStatus status = costumeData.GetCostumeStatus();
		switch (status)
		{
			case CostumeStatus.Buyable:
				DoPurhcase(idCostume);
				break;
			case CostumeStatus.Equiped:
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.HERO_EQUIP_ALREADY_EQUIP);
				break;
			case CostumeStatus.UnEquiped:				
				GiantHandler.Inst.doEquipCostume(costumeData.HeroID, costumeData.IsDefault == 1 ? 0 : costumeData.CostumeID).SetSuccessAction(() =>
				{
					OnSelectSlot(idCostume);
					m_CostumeItemDic[idCostume].PlayEquipEffect();
				});
				break;
			case CostumeStatus.SaleExpired:
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
				break;
			case CostumeStatus.Unreceived:
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
				break;
			case CostumeStatus.EmptyHeroUnEquiped:
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.LABORATORY_NO_HERO_LIST);
				break;
			case CostumeStatus.InvalidMarketInfo:
					UITextEnum errorTextEnum = UITextEnum.PURCHASE_ERROR_MARKET_DISCONNECTED_AOS;
#if UNITY_IOS_NEW
					errorTextEnum = UITextEnum.PURCHASE_ERROR_MARKET_DISCONNECTED_IOS;
#elif UNITY_ANDROID_NEW
					errorTextEnum = UITextEnum.PURCHASE_ERROR_MARKET_DISCONNECTED_AOS;
#endif
					SystemPopupManager.Inst.ShowTitleOneButtonPopup(UITextEnum.PURCHASE_INVALID_MARKET_INFO, errorTextEnum);
				break;

		}
	}

	private void DoPurhcase(int idCostume)
	{
		Datatable.CostumeData costumeData = Datatable.Inst.dtCostumeData[idCostume];
		Datatable.Goods goodsData = Datatable.Inst.dtGoods[costumeData.GoodsID];

		OnSelectSlot(idCostume);
		System.Action _closeAction = () =>
		{
			GameManager.Inst.Purchase(goodsData.ID,false,-1,(bool success)=>
			{
				if (success == true)
				{
					UITextEnum msgID = (goodsData.ByMail == 0 ? UITextEnum.COMMON_SEND_ITEM_MESSAGE : UITextEnum.COMMON_SEND_MAIL_MESSAGE);
					SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(msgID,goodsData.Name))
						.SetClickButtonAction(() =>
						{
							GlobalOverlayPopupManager.Inst.HidePopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab);

							if(AccountDataStore.instance.heroes.ContainsKey(costumeData.HeroID) == true)
							{
								OnClickStatus(m_IdSelectedCostume);								
							}
							else
							{
								UpdateUI();								
							}
						});
						
				}
			});			
		};
		GlobalOverlayPopupManager.Inst.ShowPopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab,goodsData,_closeAction);
	}

	public void OnClickBtnClose()
	{
		Hide();
	}
}

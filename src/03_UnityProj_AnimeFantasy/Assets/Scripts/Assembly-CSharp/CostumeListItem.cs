/*
 * Displays one costume entry in a scroll list: face image, name, description and a status area
 * whose look follows the costume's CostumeStatus. SetData looks up the costume by ID, keeps it,
 * and calls UpdateUI. UpdateUI resets the status widgets, then picks the text, gray-out, cost
 * button or countdown for that status. Slot and status clicks pass the stored costume's ID to the
 * callbacks set by SetOnSelectSlot and SetOnStatusAction.
 */
using UnityEngine;

public class CostumeListItem : STScrollRectItem
{
	[SerializeField]
	private STRawImage m_FaceIamge;
	[SerializeField]
	private STText m_NameText;
	[SerializeField]
	private STText m_DescText;
	[SerializeField]
	private GameObject m_SelectObject;

	[SerializeField]
	private UICostButtonLinker m_CostLinkerButton;
	[SerializeField]
	private STText m_StatusText;
	[SerializeField]
	private STGrayScaleGroup m_StatusGrayScaleGroup;

	[SerializeField]
	private GameObject m_LimitTimeBox;
	[SerializeField]
	private TimeTextLinker m_LimitTimeTextLinker;

	[SerializeField]
	private STEffectGenerator m_EffectGenerator;

	private System.Action<int> m_SelectAction = null;
	private System.Action<int> m_StatusAction = null;

	private Datatable.CostumeData m_CostumeData = null;

	public CostumeListItem SetData(int idHero,int idCostume)
	{
		// An unknown costume ID leaves the item unchanged, so it keeps showing and reporting the
		// costume it held before.
		if (Datatable.Inst.dtCostumeData.ContainsKey(idCostume) == false)
			return this;

		m_CostumeData = Datatable.Inst.dtCostumeData[idCostume];

		m_FaceIamge.AsyncLoadTexture(m_CostumeData.CostumeImage);
		m_NameText.text = m_CostumeData.CostumeName;
		m_DescText.text = m_CostumeData.CostumeDesc;

		UpdateUI();

		return this;
	}

	private void UpdateUI()
	{
		// Defaults are reset first because UpdateUI runs again when a countdown ends and the same
		// item can be refilled; each case below turns on only what it needs.
		m_CostLinkerButton.gameObject.SetActive(false);
		m_StatusGrayScaleGroup.gameObject.SetActive(true);
		m_LimitTimeBox.SetActive(false);
		m_EffectGenerator.Stop();

		CostumeStatus status = m_CostumeData.GetCostumeStatus();
		switch (status)
		{
			case CostumeStatus.Buyable:
				Datatable.Goods goodsData = Datatable.Inst.dtGoods[m_CostumeData.GoodsID];
				if (goodsData.GetTimeLimitType() == TimeLimitType.LIMIT_AVAILABLE)
				{
					// Time-limited goods show a countdown to the server end time. When it ends,
					// UpdateUI runs again so the status is recomputed.
					m_LimitTimeBox.SetActive(true);
					m_LimitTimeTextLinker.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
					m_LimitTimeTextLinker.SetServerEndTime(goodsData.EndTime);
					m_LimitTimeTextLinker.timeEndAction = () =>
					{
						UpdateUI();
					};
				}


				m_StatusGrayScaleGroup.SetActive(false);

				// An in-app product shows the platform's display price and returns before the cost
				// checks.
				if (Datatable.Inst.dtInapp.ContainsKey(goodsData.InappID))
				{
					m_StatusText.text = PlatformManager.Inst.GetInappDisplayPrice(goodsData.ID);
					return;
				}

				int cost = goodsData.CostValue();

				// A cost of 0 shows the free label. Any other cost shows the cost button, enabled
				// only while the goods are not sold out.
				if (cost == 0)
				{
					m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE);
					return;
				}

				m_CostLinkerButton.gameObject.SetActive(true);
				m_CostLinkerButton.SetEnableAndEnoughCostType(goodsData.CostItemID, !goodsData.IsGoodsSoldOut(),cost, (BUFF_EVENT)goodsData.BuffEventID);
				m_StatusGrayScaleGroup.gameObject.SetActive( false);
				break;
			case CostumeStatus.InvalidMarketInfo:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_INVALID_MARKET_INFO);
				m_StatusGrayScaleGroup.SetActive(true);
				break;
			case CostumeStatus.Equiped:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_COSTUME_EQUIPED);
				m_StatusGrayScaleGroup.SetActive(true);
				break;
			case CostumeStatus.UnEquiped:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_COSTUME_DO_EQUIP);
				m_StatusGrayScaleGroup.SetActive(false);
				break;
			case CostumeStatus.SaleExpired:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SALE_EXPIRED);
				m_StatusGrayScaleGroup.SetActive(true);
				break;
			case CostumeStatus.Unreceived:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_COSTUME_NOT_ACQUIRE);
				m_StatusGrayScaleGroup.SetActive(true);
				break;
			// Same label as UnEquiped, but grayed out.
			case CostumeStatus.EmptyHeroUnEquiped:
				m_StatusText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_COSTUME_DO_EQUIP);
				m_StatusGrayScaleGroup.SetActive(true);
				break;
		}
	}

	public void PlayEquipEffect()
	{
		m_EffectGenerator.Play();
	}

	/// <summary>
	/// Toggles only the selection highlight; the select callback is not called.
	/// </summary>
	public void SetSelected(bool value)
	{
		m_SelectObject.SetActive(value);
	}

	public CostumeListItem SetOnSelectSlot(System.Action<int> action)
	{
		m_SelectAction = action;
		return this;
	}

	public CostumeListItem SetOnStatusAction(System.Action<int> action)
	{
		m_StatusAction = action;
		return this;
	}

	public void OnClickBtnSlot()
	{
		if (m_SelectAction != null)
			m_SelectAction(m_CostumeData.CostumeID);
	}

	public void OnClickBtnStatus()
	{
		if (m_StatusAction != null)
			m_StatusAction(m_CostumeData.CostumeID);
	}
}

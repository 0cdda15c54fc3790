/*
 * Shows one shop sub-category tab. SetDataEx stores the sub-category id, takes the title from
 * dtPurchaseSubCategory, and draws the notification image. UpdateNoti later redraws that image
 * from the same stored id. SetSelect switches between the selected and unselected objects.
 */
using UnityEngine;

// 상점 하위 분류 탭 하나 (가로 스크롤에 들어간다)
public class PurchaseSubTabItem : STScrollRectItem
{
	[SerializeField]
	private STText m_TitleText = null;
	[SerializeField]
	private STButton m_Button = null;
	[SerializeField]
	private GameObject m_SelectObject = null;
	[SerializeField]
	private GameObject m_UnselectObject = null;
	[SerializeField]
	private STImage m_ImageNoti = null;
	[SerializeField]
	private SpriteSet m_IconNotiSpriteSet = null;

	/// <summary>
	/// This stays 0 until SetDataEx runs, so an earlier UpdateNoti asks for the notification of
	/// sub-category 0.
	/// </summary>
	private int m_IdPurchaseSubCategory = 0;

	public int IdPurchaseSubCategory { get { return m_IdPurchaseSubCategory; } }
	// 탭 묶음 안에서의 순서 (PurchaseSubTabButtonGroup.AddTabItem 이 정한다)
	public int Index { get; set; }
	public STButton button { get { return m_Button; } }

	public void SetDataEx(int idPurchaseSubCategory)
	{
		m_IdPurchaseSubCategory = idPurchaseSubCategory;
		m_TitleText.text = Datatable.Inst.dtPurchaseSubCategory[idPurchaseSubCategory].Name;

		UpdateNoti();
	}

	public void SetSelect(bool isSelect)
	{
		// The two objects are set opposite to each other, so exactly one of them is visible.
		m_SelectObject.SetActive(isSelect);
		m_UnselectObject.SetActive(!isSelect);
	}

	public void UpdateNoti()
	{
		Giant.Util.SetNotiImage(Datatable.Inst.GetPurchaseSubCategoryNoti(m_IdPurchaseSubCategory), m_ImageNoti, m_IconNotiSpriteSet);
	}
}

// 상점 분류 탭 묶음 : 데이터 테이블의 분류마다 탭을 하나씩 붙이고, 알림을 갱신한다
public class PurchaseTabButtonGroup : TabButtonGroup
{
	public void AddPurchaseTabItem(PurchaseTabItem tabItem, Datatable.PurchaseCategory categoryData)
	{
		tabItem.SetDataEx(categoryData.ID, categoryData.Icon, categoryData.Name);
		m_TabItems.Add(tabItem);
	}

	public void UpdateTapNoti()
	{
		for (int i = 0; i < m_TabItems.Count; i++)
		{
			PurchaseTabItem tabItem = m_TabItems[i] as PurchaseTabItem;
			if (tabItem != null)
			{
				tabItem.UpdateNoti();
			}
		}
	}
}

/*
 * Runs the base SetData or UpdateData, then passes m_HeroData to the HeroBaseItem so the item
 * shows the latest data.
 */
using UnityEngine;

public class UIHeroBaseSubPageHandler : UIHeroSubPageHandler 
{
	[SerializeField]
	private HeroBaseItem m_Item;

	public override void SetData(HeroListItem item)
	{
		base.SetData(item);

		UpdateUI();
	}

	public override void UpdateData()
	{
		base.UpdateData();

		UpdateUI();
	}

	private void UpdateUI()
	{
		m_Item.SetData(m_HeroData);
	}
}

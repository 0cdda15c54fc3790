/*
 * Opens the detail page handler when shown; show and hide otherwise only complete their
 * animations.
 */
using Giant;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 仓库
/// </summary>
public class InventoryPanel : Panel
{
	[SerializeField]
	private UIInventoryDetailPageHandler m_InventoryDetailPage;

	protected override void Show(params object[] values)
	{
		m_InventoryDetailPage.Open();
		CompleteShowAnimation();
	}

	protected override void Hide(params object[] values)
	{
		CompleteHideAnimation();
	}
}

/*
 * Popup layer for purchase and reward result popups. As a PopupManager it registers itself in
 * Awake, and each Show method passes its arguments on to the matching prefab's Show.
 */
using UnityEngine;

/// <summary>
/// GlobalPopupManager 위에 뜨는 팝업 레이어 (구매, 보상 결과)
/// </summary>
public class GlobalOverlayPopupManager : PopupManager
{
	[SerializeField] private RewardResultPopup m_RewardResultPopupPrefab;
	[SerializeField] private PurchaseCashPopup m_PurchaseCashPopupPrefab;
	[SerializeField] private PurchaseGoldPopup m_PurchaseGoldPopupPrefab;
	[SerializeField] private PurchaseCrmPopup m_PurchaseCrmPopupPrefab;

	private static GlobalOverlayPopupManager m_Inst;
	public static GlobalOverlayPopupManager Inst { get { return m_Inst; } }

	protected override void Awake()
	{
		base.Awake();
		m_Inst = this;
	}

	public RewardResultPopup ShowRewardResultPopup(RewardResultPopupType type)
	{
		// The reward popup on this layer always receives id 0, whereas GlobalPopupManager lets the
		// caller choose the id.
		return ShowPopup<RewardResultPopup>(m_RewardResultPopupPrefab, type, 0);
	}

	public PurchaseCashPopup ShowPurchaseCashPopup()
	{
		return ShowPopup<PurchaseCashPopup>(m_PurchaseCashPopupPrefab);
	}

	public PurchaseGoldPopup ShowPurchaseGoldPopup()
	{
		return ShowPopup<PurchaseGoldPopup>(m_PurchaseGoldPopupPrefab);
	}

	public PurchaseCrmPopup ShowPurchaseCrmPopup(int idCrmDetail)
	{
		return ShowPopup<PurchaseCrmPopup>(m_PurchaseCrmPopupPrefab, idCrmDetail);
	}
}

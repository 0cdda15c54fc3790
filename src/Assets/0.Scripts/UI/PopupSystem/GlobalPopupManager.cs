/*
 * General popup layer that registers with PopupManager in Awake, keeps its own static instance and
 * adds a reward result shortcut.
 */
using UnityEngine;

/// <summary>
/// 게임 전반의 팝업 레이어
/// </summary>
public class GlobalPopupManager : PopupManager
{
	[SerializeField] private RewardResultPopup m_RewardResultPopupPrefab;

	private static GlobalPopupManager m_Inst;
	public static GlobalPopupManager Inst { get { return m_Inst; } }

	protected override void Awake()
	{
		base.Awake();
		m_Inst = this;
	}

	public RewardResultPopup ShowRewardResultPopup(RewardResultPopupType type, int id = 0)
	{
		return ShowPopup<RewardResultPopup>(m_RewardResultPopupPrefab, type, id);
	}
}

/*
 * Shows an account-linking popup whose optional first Show argument, a bool, is stored as the
 * guest-alert flag. Each Show clears any pooled connect items, and both the hide and
 * guest-selection buttons just close it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConnectSNSPopup : PopupUI
{
	[SerializeField] private GameObject m_ConnectItemPrefab;
	[SerializeField] private Transform m_ConnectItemsParent;
	[SerializeField] private GameObject m_SelectAccountObject; // 계정 선택 오브젝트
	[SerializeField] private GameObject m_GuestAlertObject; // 게스트 경고 오브젝트

	private List<SNSConnectItem> m_ConnectList = new List<SNSConnectItem>();
	private bool m_GuestAlert = false;

	public override void Show(params object[] values)
	{
		base.Show(values);

		if (values.Length > 0 && values[0] != null)
		{
			m_GuestAlert = (bool)values[0];
		}

		InitUI();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	private void Clear()
	{
		// Returns each item's GameObject to GameObjectPool for reuse, then empties the list.
		foreach (var item in m_ConnectList)
		{
			GameObjectPool.Push(item.gameObject);
		}

		m_ConnectList.Clear();
	}

	// 게스트 로그인 선택
	public void OnClickBtnGuestSelction()
    {
		Hide();
	}

	public void OnClickBtnHide()
    {
		Hide();
    }

	private void UpdateUI()
	{
		foreach (var item in m_ConnectList)
		{

		}

		m_SelectAccountObject.SetActive(!m_GuestAlert);
		m_GuestAlertObject.SetActive(m_GuestAlert);

	}

	public void InitUI()
	{
		Clear();
	}
}

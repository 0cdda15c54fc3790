/*
 * Lets the player set a nickname once. The HUD button opens NickNamePopup only while the nickname
 * is unset, and the button is disabled at start if a nickname already exists.
 */
using UnityEngine;

public class UserHUDItem : MonoBehaviour
{
	[SerializeField]
	private NickNamePopup m_NickNamePopupPrefab;
	[SerializeField]
	private STButton m_NickNameButton;

	private void Start()
	{
		if (PlayerDataStore.PlayerData.IsNicknameInited == true)
		{
			DisableNickNameButton();
		}
	}

	public void OnClickNickNameButton()
	{
		if (PlayerDataStore.PlayerData.IsNicknameInited == false)
		{
			// Handed to the popup with ShowPopup, so the popup can turn the button off once a
			// nickname has been set.
			System.Action onSetNickNameCallBack = new System.Action(DisableNickNameButton);

			GlobalPopupManager.Inst.ShowPopup<NickNamePopup>(
						m_NickNamePopupPrefab, onSetNickNameCallBack);
		}
	}
	
	private void DisableNickNameButton()
	{
		m_NickNameButton.enabled = false;
	}
}

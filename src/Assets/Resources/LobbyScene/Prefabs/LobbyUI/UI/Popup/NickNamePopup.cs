/*
 * Lets the player change their nickname. The prohibited-word list is loaded on the first change
 * attempt and unloaded on hide, with input blocked while it loads. Once it is loaded, the name is
 * validated and a confirmation is shown. Only after the server accepts the change does the
 * optional action passed as the first Show argument run and the popup close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NickNamePopup : PopupUI
{
	[SerializeField]
	private InputField m_Text_NickName;

	private Action m_GuestAlertAction;

	/// <summary>
	/// Reset on hide, so a popup shown again loads the list again.
	/// </summary>
	private bool m_IsProhibitedNickLoaded = false;

	public override void Show(params object[] values)
	{
		base.Show(values);

		m_Text_NickName.text = AccountDataStore.instance.user.nickname;
		// Passes each typed character through the shared validation hook.
		m_Text_NickName.onValidateInput = Giant.Util.CheckValidateInput;

		if (values.Length > 0 && values[0] != null)
		{
			m_GuestAlertAction = (Action)values[0];
		}

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		Datatable.Inst.UnloadProhibitedNick();
		m_IsProhibitedNickLoaded = false;

		CompleteHideAnimation();
	}

	public void OnClickBtn_Close()
	{
		Hide();
	}

	public void OnClickBtn_ChangeNickname()
	{
		Action checkName = () =>
		{
			Giant.Util.CheckValidName(m_Text_NickName.text, TextLimitType.NickName, success =>
			{
				if (success == true)
				{
					SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.POPUP_NICKNAME_ASSIGN_ONCE)
						.SetClickOKButtonAction(() =>
						{
							GiantHandler.Inst
								.doChangeNickname(m_Text_NickName.text)
								.SetSuccessAction(() =>
								{
									m_GuestAlertAction?.Invoke();
									Hide();
								});
						});
				}
			});
		};

		if (m_IsProhibitedNickLoaded)
		{
			checkName();
		}
		else
		{
			InputBlocker.inst.SetBlock(this);

			Datatable.Inst.LoadProhibitedNick(failure =>
			{
				InputBlocker.inst.ResetBlock(this);

				if (failure == false)
				{
					m_IsProhibitedNickLoaded = true;
					checkName();
				}
				else
				{
					m_IsProhibitedNickLoaded = false;
					SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.BUILTIN_DATA_FAIL, UITextEnum.COMMON_OK);
				}
			});
		}
	}
}

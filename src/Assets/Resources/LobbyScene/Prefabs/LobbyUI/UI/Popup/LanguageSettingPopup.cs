/*
 * Lets the player pick a display language from the supported-language table and apply it. Show
 * rebuilds one scroll item per table entry, each item reports clicks through
 * LanguageSettingItemCallBack, and UpdateUI ticks only the item whose code matches the current
 * choice. When OK is pressed on a choice that differs from the saved one, a confirmation popup
 * appears; accepting it saves the language, changes it and restarts the app.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageSettingPopup : PopupUI
{
	[SerializeField]
	private LanguageSettingItem m_languageItemPrefab;

	[SerializeField]
	private STScrollRect m_scrollRect;

	private string m_SavedLanguage;

	private string m_SelectedLanguage;

	private List<LanguageSettingItem> m_ListLanguageItem = new List<LanguageSettingItem>();

	public override void Show(params object[] values)
	{
		base.Show(values);

		InitUI();
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	private void InitUI()
	{
		m_SelectedLanguage = DeviceSaveManager.Inst.GetLanguage();
		// Keeping the language as it was loaded lets OK tell whether anything changed.
		m_SavedLanguage = m_SelectedLanguage;

		m_ListLanguageItem.Clear();
		m_scrollRect.Clear();

		foreach (var langInfo in Datatable.Inst.dtLanguageSupport)
		{
			var item = m_scrollRect.GetReuseItem<LanguageSettingItem>(m_languageItemPrefab);
			item.SetData(LanguageSettingItemCallBack, langInfo.Value.Code, langInfo.Value.Name);

			m_ListLanguageItem.Add(item);

		}

		UpdateUI();
	}

	private void UpdateUI()
	{
		int count = 0;
		foreach (var item in m_ListLanguageItem)
		{
			if (m_SelectedLanguage.Equals(item.Language))
			{
				item.SetCheckBoxOn(true);
				++count;
			}
			else
			{
				item.SetCheckBoxOn(false);
			}
		}
	}

	public void OnClickBtnOK()
	{
		// An unchanged choice just closes the popup, with no save or restart.
		if (m_SelectedLanguage.Equals(m_SavedLanguage))
		{
			Hide();
		}
		else
		{
			SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.SETTING_LANGUAGE_CHANGE_MSG)
				.SetClickOKButtonAction(OnLanguageSettingAction);
		}
	}

	public void LanguageSettingItemCallBack(string idLang)
	{
		m_SelectedLanguage = idLang;
		UpdateUI();
	}

	private void OnLanguageSettingAction()
	{
		DeviceSaveManager.Inst.SaveLanguage(m_SelectedLanguage);
		Global.Inst.ChangeLanguage(() =>
		{
			BaseOperatorUnit.instance.RestartApp();
		});
	}
}

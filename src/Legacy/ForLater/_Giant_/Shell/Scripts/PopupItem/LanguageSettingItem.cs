/*
 * One row of a language list: it shows a language name, keeps the language id, and on tap passes
 * that id to the callback given in SetData. The list owner sets the row's check mark through
 * SetCheckBoxOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingItem : STScrollRectItem
{
    [SerializeField] private UICheckBox m_CheckBox;
    [SerializeField] private Text m_TextLanguage;
    private string m_IDLanguage;
    private System.Action<string> m_ItemAction;

    public string Language
    {
        get { return m_IDLanguage; }
    }

    public void SetData(System.Action<string> itemAction, string idLang, string name)
    {
        m_ItemAction = itemAction;
        m_IDLanguage = idLang;
        m_TextLanguage.text = name;
    }

    public void OnClickBtn_Item()
    {
        m_ItemAction?.Invoke(m_IDLanguage);
    }

    public void SetCheckBoxOn(bool val)
    {
        m_CheckBox.SetCheckBoxOn(val);
    }
}

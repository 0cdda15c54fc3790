/*
 * Popup manager that shows the one-button system popup from a serialized prefab, taking either
 * UITextEnum keys or ready strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemBasePopupManager : PopupManager
{
    [SerializeField]
    private SystemOneButtonPopup m_OneButtonPopupPrefab;

    /// <summary>
    /// Both keys are resolved to strings through Datatable; the button text defaults to COMMON_OK.
    /// </summary>
    public SystemOneButtonPopup ShowOneButtonPopup(UITextEnum text, UITextEnum buttonText = UITextEnum.COMMON_OK)
    {
        return ShowOneButtonPopup(Datatable.Inst.GetUIText(text), Datatable.Inst.GetUIText(buttonText));
    }
    
    public SystemOneButtonPopup ShowOneButtonPopup(string text)
    {
        return ShowOneButtonPopup(text, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK));
    }
    
    public SystemOneButtonPopup ShowOneButtonPopup(string text, string buttonText)
    {
        return ShowPopup<SystemOneButtonPopup>(m_OneButtonPopupPrefab, text, buttonText);
    }
}

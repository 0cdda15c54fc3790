/*
 * Shows one help group's title and, when clicked, passes that group's id to the callback given in
 * SetData.
 */
using UnityEngine;

public class GameHelpListItem : STScrollRectItem
{
    [SerializeField]
    private UnityEngine.UI.Text m_Title;
    
    private System.Action<int> _clickButtonAction;
    private int m_IDHelpGroup;

    public void SetData(int idHelpGroup, System.Action<int> action)
    {
        _clickButtonAction = action;
        m_IDHelpGroup = idHelpGroup;

        InitUI();
    }

    private void InitUI()
    {
        Datatable.HelpGroup helpGroup = Datatable.Inst.dtHelpGroup[m_IDHelpGroup];
        m_Title.text = helpGroup.Title;
    }

    public void OnClickBtnItem()
    {
        // The callback is not null-checked, so SetData must run before a click arrives.
        _clickButtonAction(m_IDHelpGroup);
    }
}

/*
 * Lets the user pick an entry on a game form setting page. Show takes a battle type, a form index
 * and an int callback, and passes the first two to the handler. A click forwards the index to the
 * callback and hides the popup. With fewer than three arguments, nothing is set up and the show
 * animation is not completed.
 */
using UnityEngine;

public class GameFormSelectPopup : PopupUI
{
    [SerializeField] private GameFormSettingPageHandler m_Handler = null;

    /// <summary>
    /// Kept from the last full show; a null callback is skipped on click, but the popup still
    /// hides.
    /// </summary>
    private System.Action<int> m_OnClickItemAction = null;
    
    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values != null && values.Length >= 3)
        {
            m_OnClickItemAction = (System.Action<int>)values[2];

            ShowPopup((GameFormBattleType)values[0], (int)values[1]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        HidePopup();
    }
    
    private void ShowPopup(GameFormBattleType gameFormBattleType, int gameFormIndex)
    {
        m_Handler.SetData(gameFormBattleType, gameFormIndex, OnClickListItem);
        
        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    private void OnClickListItem(int index)
    {
        if (null != m_OnClickItemAction)
        {
            m_OnClickItemAction(index);
        }

        Hide();
    }
}

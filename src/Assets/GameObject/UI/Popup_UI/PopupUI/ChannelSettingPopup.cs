/*
 * Reads a channel number typed by the player and passes it to a callback that is set beforehand
 * through SetInitAction. Show resets the allowed range to 0–100 and writes it into the title text.
 * Confirming hides the popup only for valid input, while cancel always hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChannelSettingPopup : PopupUI
{
    [SerializeField]
    private STText m_TextTitle;
    [SerializeField]
    private InputField m_InputField;

    #region Method

    private Action<int> m_Action;
    private static int tempMinChannel;
    private static int tempMaxChannel;

    /// <summary>
    /// Popup 보여주기
    /// </summary>
    /// <param name="values"></param>
    public override void Show(params object[] values)
    {
        base.Show(values);

        InitUI();

        CompleteShowAnimation();
    }

    /// <summary>
    /// Popup 숨기기
    /// </summary>
    /// <param name="values"></param>
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    public void SetInitAction(Action<int> action)
    {
        m_Action = action;
    }

    #endregion

    public void InitUI()
    {
        tempMinChannel = 0;
        tempMaxChannel = 100;

        m_TextTitle.text = Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_SELECT, tempMinChannel, tempMaxChannel);
    }

    public void OnClickBtn()
    {
        int channel;

        // The bounds are inclusive, so 0 and 100 pass. Text such as "abc" or "101" does nothing
        // and leaves the popup open.
        if (int.TryParse(m_InputField.text, out channel) && channel >= tempMinChannel && channel <= tempMaxChannel)
        {
            if(!ReferenceEquals(m_Action, null))
            {
                m_Action(channel);
            }

            Hide();
        }
    }

    public void OnClickBtnCancel()
    {
        Hide();
    }

}

/*
 * Shows one hot-time buff's title, description and countdown. Show takes a list item and a close
 * callback. SetData formats the buff text and points the timer at the reservation time when one is
 * set, or at the buff's end time otherwise. When the countdown ends, the popup hides itself, and
 * every hide clears the timer callback and runs the close callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HotTimeDetailPopup : PopupUI
{
	[SerializeField] private STText m_TextTitle = null;
	[SerializeField] private STText m_TextTime = null;
	[SerializeField] private STText m_TextDesc = null;

	[SerializeField] private TimeTextLinker m_TimeTextLinker;
	[SerializeField] private STImage m_ImageClock = null;

	private System.Action m_CloseAction = null;

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values.Length > 1 && values[0] != null && values[1] != null)
        {
            SetData((Item_HotTimeList)values[0]);
            m_CloseAction = (Action)values[1];
        }

        CompleteShowAnimation();
    }

    public void SetData(Item_HotTimeList hotTimeItem)
    {
        HotTimeBuff hotTimeBuff = hotTimeItem.GetHotTimeBuff();
        HotTimeBuffData hotTimeBuffData = hotTimeItem.GetHotTimeBuffData();
        Datatable.BuffEvent buffEvent = Datatable.Inst.dtBuffEvent[hotTimeBuffData.buff_key];

        // The buff description is a format string filled with the buff value, formatted by the
        // buff's stat display type.
        m_TextTitle.text = AL.Util.StringFormat(buffEvent.Desc, Datatable.GetDisplayString((STAT_DISPLAY)buffEvent.StatDisplay, hotTimeBuffData.buff_value));
        m_TextDesc.text = buffEvent.DetailDesc;

        // Int64.MaxValue marks that no reservation is set; any smaller value counts down to the
        // reservation in caution colors.
        if (hotTimeBuff.reservationTime < Int64.MaxValue)
        {
            m_TimeTextLinker.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_RESERVE));
            m_TimeTextLinker.SetServerEndTime(hotTimeBuff.reservationTime);
            m_TextTime.color = GlobalDataStore.Inst.GetGameColor(ColorType.Caution);
            m_ImageClock.color = GlobalDataStore.Inst.GetGameColor(ColorType.Caution);
        }
        else
        {
            // For an active buff, the timer counts down to its end in highlight colors.
            m_TimeTextLinker.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
            m_TimeTextLinker.SetServerEndTime(hotTimeBuff.endBuffTime);
            m_TextTime.color = GlobalDataStore.Inst.GetGameColor(ColorType.Highlight);
            m_ImageClock.color = GlobalDataStore.Inst.GetGameColor(ColorType.Highlight);
        }

        // Assigned rather than added, so it replaces any earlier handler.
        m_TimeTextLinker.timeEndAction = OnEndTimeAction;
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        // Cleared first so the timer no longer calls Hide once the popup is closing.
        m_TimeTextLinker.timeEndAction = null;
        if (m_CloseAction != null)
        {
            m_CloseAction();
        }

		CompleteHideAnimation();
    }

    public void OnClickClose()
    {
        Hide();
    }

    private void OnEndTimeAction()
    {
        Hide();
    }
}

/*
 * One row of the hot-time list. SetData stores the event, one of its buff entries and two
 * callbacks, fills the title from the BuffEvent table and picks a target time. Update then
 * refreshes the countdown every frame. Once server time reaches the target, it clears the event,
 * fires the end callback and stops updating.
 */
using System;
using UnityEngine;

// 핫타임 목록의 한 줄: 버프 설명과 남은 시간, 누르면 상세 팝업
public class Item_HotTimeList : STScrollRectItem
{
	[SerializeField] private STText m_TextTitle = null;
	[SerializeField] private STText m_TextTime = null;

	private HotTimeBuff m_HotTimeBuff;
	private HotTimeBuffData m_HotTimeBuffData;
	private Action<Item_HotTimeList> m_OnClickAction;
	private Action m_OnEndTimeAction;
	private long m_EndTime;

	public void SetData(HotTimeBuff hotTimeBuff, HotTimeBuffData hotTimeBuffData, Action<Item_HotTimeList> onClickAction, Action onEndTimeAction)
	{
		m_HotTimeBuff = hotTimeBuff;
		m_HotTimeBuffData = hotTimeBuffData;
		m_OnClickAction = onClickAction;
		m_OnEndTimeAction = onEndTimeAction;
		// If the event starts soon, the row counts down to that start; otherwise it counts down to
		// the end of the running range. endBuffTime is 0 when no range is active, so in that case
		// the first Update ends the row.
		m_EndTime = hotTimeBuff.reservationTime < long.MaxValue ? hotTimeBuff.reservationTime : hotTimeBuff.endBuffTime;

		Datatable.BuffEvent buffEvent = Datatable.Inst.dtBuffEvent[hotTimeBuffData.buff_key];
		m_TextTitle.text = AL.Util.StringFormat(buffEvent.Desc, Datatable.GetDisplayString((STAT_DISPLAY)buffEvent.StatDisplay, hotTimeBuffData.buff_value));
		UpdateTime();
	}

	public HotTimeBuff GetHotTimeBuff()
	{
		return m_HotTimeBuff;
	}

	public HotTimeBuffData GetHotTimeBuffData()
	{
		return m_HotTimeBuffData;
	}

	public void OnClickItem()
	{
		if (m_OnClickAction != null)
		{
			m_OnClickAction(this);
		}
	}

	private void Update()
	{
		if (m_HotTimeBuff == null)
		{
			return;
		}

		UpdateTime();
		if (GiantHandler.Inst.serverTime >= m_EndTime)
		{
			// Clearing the event makes every later Update return early, so the end callback is not
			// repeated.
			m_HotTimeBuff = null;
			if (m_OnEndTimeAction != null)
			{
				m_OnEndTimeAction();
			}
		}
	}

	private void UpdateTime()
	{
		m_TextTime.text = Giant.Util.GetFormattedTime((int)((m_EndTime - GiantHandler.Inst.serverTime) / 1000));
	}
}

/*
 * Fills one day slot of the newbie attendance event from dtNewbieAttend at attendIndex and plays
 * an animation for that day's state.
 */
using AL;
using UnityEngine;

public class DailyAttendanceEventSlotItem : MonoBehaviour
{

	[SerializeField]
	private STAnimationItem m_AnimationItem;

	[SerializeField]
	private RewardItemSlotItem m_ItemSlot;
	[SerializeField]
	private STText m_TextCount;
	[SerializeField]
	private STText m_TextDay;

	public void SetData(int attendIndex, DailyAttendanceItemState state)
	{
		// The label is one-based: attendIndex 0 shows day 1.
		m_TextDay.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_DAY, attendIndex + 1);

		Datatable.NewbieAttend newbieAttend = Datatable.Inst.dtNewbieAttend[attendIndex];
		m_ItemSlot.SetItem(newbieAttend.ItemID);

		// System resources show the amount as "+ N", other items as "x N".
		if (Datatable.Inst.IsSystemResource(newbieAttend.ItemID))
			m_TextCount.text = Util.StringFormat("+ {0}", newbieAttend.ItemVal);
		else
			m_TextCount.text = Util.StringFormat("x {0}", newbieAttend.ItemVal);

		// States other than Open and Complete play no animation.
		switch (state)
		{
			case DailyAttendanceItemState.DailyAttendanceStateOpen:
				m_AnimationItem.Play("StartOpen");
				break;
			case DailyAttendanceItemState.DailyAttendanceStateComplete:
				m_AnimationItem.Play("Complete");
				break;
		}
	}
}

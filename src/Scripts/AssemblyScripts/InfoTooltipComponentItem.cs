/*
 * Shows the configured info tooltip at this element's centre and passes the element's scaled size.
 */
using UnityEngine;

// 누르면 정해 둔 정보 툴팁을 이 자리에 띄우는 버튼
public class InfoTooltipComponentItem : MonoBehaviour
{
	[SerializeField]
	private InfoTooltipType m_TooltipType = InfoTooltipType.BaseExp;
	[SerializeField]
	private InfoTooltipWidthType m_WidthType = InfoTooltipWidthType.Small;

	public void SetTooltipType(InfoTooltipType tooltipType)
	{
		m_TooltipType = tooltipType;
	}

	public void OnClickTooltip()
	{
		// The cast assumes this object has a RectTransform.
		RectTransform rectTransform = transform as RectTransform;
		TooltipManager.Inst.ShowTooltip(TooltipType.Info, rectTransform.GetWorldPositionByPivot(RectTransformWorldPivotType.Center),
			m_TooltipType, m_WidthType, rectTransform.GetLocalScaledWidth(), rectTransform.GetLocalScaledHeight());
	}
}

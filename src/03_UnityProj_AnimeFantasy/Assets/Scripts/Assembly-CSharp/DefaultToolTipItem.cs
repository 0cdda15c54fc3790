/*
 * Moves a tooltip beside an item box, treating the tooltip's current position as the box centre
 * and keeping it inside the canvas. DoAdjustPosition stores the tooltip rect, asks CalcToTop,
 * CalcToLeft and CalcToRight which sides have room, then places it above, left or right, or below
 * when none fit. It then nudges it along the other axis with the CalcOver helpers. All sizes are
 * lossy-scaled, and the canvas is taken to span minus to plus half its size.
 */
using STExtensions;
using UnityEngine;

public class DefaultToolTipItem : MonoBehaviour
{
	private const float MARGIN = 30.0f;

	/// <summary>
	/// Set at the start of DoAdjustPosition; every Calc helper reads it, so none may run before it
	/// is set.
	/// </summary>
	private RectTransform m_TooltipRectTransform;

	protected void DoAdjustPosition(RectTransform tooltipRectTransform, float itemBoxWidth,float itemBoxHeight)
	{
		m_TooltipRectTransform = tooltipRectTransform;
		bool isToptCalcSuccess = CalcToTop(itemBoxHeight);
		bool isLeftSuccess = CalcToLeft(itemBoxWidth);
		bool isRightSuccess = CalcToRight(itemBoxWidth);

		// Only when top, left and right all lack room is the tooltip forced below the box, still
		// with horizontal clamping.
		bool isForceTCalc = (!isToptCalcSuccess && !isLeftSuccess && !isRightSuccess);
		float overAdjust = 0;

		if (isToptCalcSuccess || isForceTCalc)
		{
			float overSide = CalcOverLeft(itemBoxWidth);
			if (overSide < 0f)
				overAdjust = -overSide + MARGIN;

			// Checked after the left overflow, so when both edges overflow the right-side shift
			// wins.
			overSide = CalcOverRight(itemBoxWidth);
			if (overSide < 0f)
				overAdjust = overSide - MARGIN;


			if (isToptCalcSuccess)
			{
				transform.position = new Vector3(transform.position.x + overAdjust,
					transform.position.y + m_TooltipRectTransform.GetLossyScaledHeight() / 2 + itemBoxHeight / 2 + MARGIN,
					transform.position.z);
			}
			else
			{
				transform.position = new Vector3(transform.position.x + overAdjust,
					transform.position.y - m_TooltipRectTransform.GetLossyScaledHeight() / 2 - itemBoxHeight / 2 - MARGIN,
					transform.position.z);
			}
		}
		else
		{
			// A negative value means the top edge would pass the canvas, so the tooltip moves down
			// by that much; otherwise any bottom overflow becomes an upward shift.
			overAdjust = CalcOverTop(itemBoxHeight);

			if (overAdjust >= 0)
			{
				overAdjust = -CalcOverBottom(itemBoxHeight);
				if (overAdjust < 0f)
					overAdjust = 0;
			}

			float moveX;

			// Left wins when both sides have room.
			if (isLeftSuccess)
			{
				moveX = -m_TooltipRectTransform.GetLossyScaledWidth() / 2 - itemBoxWidth / 2 - MARGIN;
			}
			else
			{
				moveX = m_TooltipRectTransform.GetLossyScaledWidth() / 2 + itemBoxWidth / 2 + MARGIN;
			}

			transform.position = new Vector3(transform.position.x + moveX,
					transform.position.y + overAdjust,
					transform.position.z);
		}
	}

	private bool CalcToTop(float itemBoxHeight)
	{
		// Example: canvas half-height 500, y 300, tooltip 100, box 80 gives 300+100+40+60 = 500,
		// which is not greater, so the top is rejected.
		return SceneRoot.inst.canvasRectTransformRef.GetLossyScaledHeight() / 2 > transform.position.y + m_TooltipRectTransform.GetLossyScaledHeight() + itemBoxHeight / 2 + MARGIN + MARGIN;
	}

	private bool CalcToLeft(float itemBoxWidth)
	{
		return transform.position.x - m_TooltipRectTransform.GetLossyScaledWidth() - itemBoxWidth / 2 - MARGIN > -SceneRoot.inst.canvasRectTransformRef.GetLossyScaledWidth() / 2;
	}

	private bool CalcToRight(float itemBoxWidth)
	{
		return transform.position.x + m_TooltipRectTransform.GetLossyScaledWidth() + itemBoxWidth / 2 + MARGIN < SceneRoot.inst.canvasRectTransformRef.GetLossyScaledWidth() / 2;
	}

	private float CalcOverTop(float itemBoxHeight, float movePositionY = 0f)
	{
		return (SceneRoot.inst.canvasRectTransformRef.GetLossyScaledHeight() / 2) - (
				transform.position.y + movePositionY + m_TooltipRectTransform.GetLossyScaledHeight() / 2 +
				MARGIN);
	}

	private float CalcOverBottom(float itemBoxHeight)
	{
		float adjustY = transform.position.y - m_TooltipRectTransform.GetLossyScaledHeight() / 2 - MARGIN + SceneRoot.inst.canvasRectTransformRef.GetLossyScaledHeight() / 2f;

		if (adjustY >= 0)
			return 0f;

		// Tries the upward shift, and if that pushes the top past the canvas, shortens the shift
		// by that overflow.
		float overTop = CalcOverTop(itemBoxHeight, -adjustY);

		if (overTop < 0.0f)
			return adjustY - overTop;

		return adjustY;
	}

	private float CalcOverLeft(float itemBoxWidth)
	{
		return transform.position.x - m_TooltipRectTransform.GetLossyScaledWidth() / 2 - MARGIN - (-SceneRoot.inst.canvasRectTransformRef.GetLossyScaledWidth() / 2);
	}

	private float CalcOverRight(float itemBoxWidth)
	{
		return (SceneRoot.inst.canvasRectTransformRef.GetLossyScaledWidth() / 2) - (transform.position.x + m_TooltipRectTransform.GetLossyScaledWidth() / 2);
	}
}

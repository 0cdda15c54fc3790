/*
 * Size, position and anchor helpers for UI RectTransforms. GetWorldRect builds an unrotated world
 * rectangle from the rect size scaled by lossyScale and offset by the pivot.
 * GetWorldPositionByPivot samples a point inside that rectangle, and GetCenterScreenPoint converts
 * it to screen space through the parent canvas camera. SetScreenPoint goes the other way.
 */
using UnityEngine;

/// <summary>
/// RectTransform 크기, 위치, 앵커를 다루는 확장 함수
/// </summary>
public static class RectTransformExtensions
{
	/// <summary>
	/// 월드 좌표계에서의 사각 영역 (회전은 고려하지 않는다)
	/// </summary>
	public static Rect GetWorldRect(this RectTransform rectTransform)
	{
		Vector3 lossyScale = rectTransform.lossyScale;
		Vector2 size = rectTransform.rect.size;
		Vector2 worldSize = new Vector2(size.x * lossyScale.x, size.y * lossyScale.y);
		Vector2 pivot = rectTransform.pivot;
		Vector3 position = rectTransform.position;
		// Example: position (100, 50), size 200x100 at scale 1 and pivot (0.5, 0.5) give worldMin
		// (0, 0) and a 200x100 rect.
		Vector2 worldMin = new Vector2(position.x - pivot.x * worldSize.x, position.y - pivot.y * worldSize.y);
		return new Rect(worldMin, worldSize);
	}

	public static float GetWidth(this RectTransform rectTransform)
	{
		return rectTransform.rect.width;
	}

	public static float GetHeight(this RectTransform rectTransform)
	{
		return rectTransform.rect.height;
	}

	/// <summary>
	/// sizeDelta equals the width only when the x anchors match; with stretched anchors this sets
	/// the size beyond the anchored area.
	/// </summary>
	public static void SetWidth(this RectTransform rectTransform, float width)
	{
		rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rectTransform, float height)
	{
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
	}

	public static void SetSize(this RectTransform rectTransform, float width, float height)
	{
		rectTransform.sizeDelta = new Vector2(width, height);
	}

	public static float GetLocalScaledWidth(this RectTransform rectTransform)
	{
		return rectTransform.rect.width * rectTransform.localScale.x;
	}

	public static float GetLocalScaledHeight(this RectTransform rectTransform)
	{
		return rectTransform.rect.height * rectTransform.localScale.y;
	}

	public static float GetLossyScaledWidth(this RectTransform rectTransform)
	{
		return rectTransform.rect.width * rectTransform.lossyScale.x;
	}

	public static float GetLossyScaledHeight(this RectTransform rectTransform)
	{
		return rectTransform.rect.height * rectTransform.lossyScale.y;
	}

	public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
	{
		rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
	}

	public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
	{
		rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
	}

	/// <summary>
	/// 앵커와 피벗을 함께 바꾼다 (Left: 왼쪽 가운데, Center: 가운데)
	/// </summary>
	public static void ChangeAnchorType(this RectTransform rectTransform, ChangeAnchorType anchorType)
	{
		Vector2 anchor;
		switch (anchorType)
		{
			case global::ChangeAnchorType.Left:
				anchor = new Vector2(0f, 0.5f);
				break;
			// Center and any other value fall here.
			default:
				anchor = new Vector2(0.5f, 0.5f);
				break;
		}

		rectTransform.anchorMin = anchor;
		rectTransform.anchorMax = anchor;
		// Because the pivot matches the anchor, an anchoredPosition of zero puts that point of the
		// rect on the same point of the parent.
		rectTransform.pivot = anchor;
	}

	/// <summary>
	/// 사각 영역 안의 지정한 위치의 월드 좌표
	/// </summary>
	public static Vector3 GetWorldPositionByPivot(this RectTransform rectTransform, RectTransformWorldPivotType pivotType)
	{
		Vector2 target;
		switch (pivotType)
		{
			case RectTransformWorldPivotType.Center:
				target = new Vector2(0.5f, 0.5f);
				break;
			default:
				// The rect's own pivot lands back on rectTransform.position, since the rect is
				// unrotated.
				target = rectTransform.pivot;
				break;
		}

		Rect worldRect = rectTransform.GetWorldRect();
		Vector3 position = rectTransform.position;
		// z comes from the transform because the world rect is 2D. Example: a rect at (0, 0) sized
		// 200x100 with Center gives (100, 50).
		return new Vector3(worldRect.xMin + worldRect.width * target.x, worldRect.yMin + worldRect.height * target.y, position.z);
	}

	/// <summary>
	/// 사각 영역 가운데의 화면 좌표
	/// </summary>
	public static Vector3 GetCenterScreenPoint(this RectTransform rectTransform)
	{
		Vector3 worldCenter = rectTransform.GetWorldPositionByPivot(RectTransformWorldPivotType.Center);
		Canvas canvas = rectTransform.GetComponentInParent<Canvas>();
		// A canvas without a world camera, such as a screen-space overlay, already places world
		// positions in screen pixels, so the point is returned unchanged.
		Camera camera = canvas != null ? canvas.worldCamera : null;
		return camera != null ? camera.WorldToScreenPoint(worldCenter) : worldCenter;
	}

	/// <summary>
	/// 화면 좌표 위치로 옮긴다
	/// </summary>
	public static void SetScreenPoint(this RectTransform rectTransform, Vector3 screenPoint, ref Canvas rootCanvas)
	{
		// rootCanvas is passed by ref, so the parent lookup runs only when the caller's canvas is
		// null, and the result is kept for later calls.
		if (rootCanvas == null) { rootCanvas = rectTransform.GetComponentInParent<Canvas>(); }
		Camera camera = rootCanvas != null ? rootCanvas.worldCamera : null;
		Vector3 worldPoint = camera != null ? camera.ScreenToWorldPoint(screenPoint) : screenPoint;
		// Keeping z stops the depth of the screen-to-world conversion from moving the rect.
		rectTransform.position = new Vector3(worldPoint.x, worldPoint.y, rectTransform.position.z);
	}
}

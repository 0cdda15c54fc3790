using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ST 스크롤 렉트(STScrollRect, STDynamicScrollRect, STChatScrollRect ...)에 들어가는 아이템의 기반 클래스
/// </summary>
public class STScrollRectItem : MonoBehaviour
{
	[SerializeField]
	protected LayoutElement m_layoutElement = null;

	protected RectTransform m_rectTransformRef = null;

	// 아이템을 채울 때 사용한 데이터 (재사용 여부를 판단하기 위해 호출하는 쪽에서 기록한다)
	public int idItemInitData = 0;

	public RectTransform rectTransformRef
	{
		get
		{
			if (m_rectTransformRef == null) { m_rectTransformRef = transform as RectTransform; }
			return m_rectTransformRef;
		}
	}

	public float height
	{
		get { return rectTransformRef.rect.height; }
		set { rectTransformRef.SetHeight(value); }
	}

	public float width
	{
		get { return rectTransformRef.rect.width; }
		set { rectTransformRef.SetWidth(value); }
	}

	/// <summary>
	/// 렉트의 지금 크기를 레이아웃 요소에도 알린다 (크기를 바꾼 뒤 스크롤 레이아웃이 그 크기로 놓도록)
	/// </summary>
	public void UpdateSize()
	{
		m_layoutElement.minWidth = width;
		m_layoutElement.minHeight = height;
	}

	protected virtual void Awake()
	{
		m_rectTransformRef = transform as RectTransform;
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public IEnumerator StartItemCoroutine(IEnumerator routine)
	{
		StartCoroutine(routine);
		return routine;
	}

	public void StopItemCoroutine(IEnumerator routine)
	{
		if (routine != null) { StopCoroutine(routine); }
	}

	/// <summary>
	/// 아이템이 주어진 영역(월드 좌표) 안에 모두 보이는지
	/// </summary>
	public bool IsFullVisible(Rect visibleWorldRect)
	{
		Rect itemRect = RectTransformExtensions.GetWorldRect(rectTransformRef);
		return visibleWorldRect.Contains(itemRect.min) && visibleWorldRect.Contains(itemRect.max);
	}

	/// <summary>
	/// 아이템이 주어진 영역(월드 좌표) 안에 모두 보이려면 아이템(스크롤 내용)을 얼마나 움직여야 하는지 (모두 보이면 0)
	/// </summary>
	public Vector2 GetVisibleRectMoveDeltaValue(Rect visibleWorldRect)
	{
		Rect itemRect = RectTransformExtensions.GetWorldRect(rectTransformRef);
		Vector2 delta = Vector2.zero;

		if (itemRect.xMin < visibleWorldRect.xMin) { delta.x = visibleWorldRect.xMin - itemRect.xMin; }
		else if (itemRect.xMax > visibleWorldRect.xMax) { delta.x = visibleWorldRect.xMax - itemRect.xMax; }

		if (itemRect.yMin < visibleWorldRect.yMin) { delta.y = visibleWorldRect.yMin - itemRect.yMin; }
		else if (itemRect.yMax > visibleWorldRect.yMax) { delta.y = visibleWorldRect.yMax - itemRect.yMax; }

		return delta;
	}
}

using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 아이템 목록 스크롤 렉트
/// </summary>
public class STScrollRect : STScrollRectBase
{
	public enum ItemAnimationType
	{
		None,
		VerticalCrush,		// 세로로 찌그러지며 사라진다
	}

	private const float ITEM_ANIMATION_TIME = 0.2f;
	private const float SCROLL_ANIMATION_TIME = 0.3f;

	/// <summary>
	/// count 개의 아이템을 차례대로 만든다 (makeItemFunc 가 GetReuseItem 으로 아이템을 꺼내 채워 돌려준다)
	/// </summary>
	public void AddRange(int itemCount, Func<int, STScrollRectItem> makeItemFunc)
	{
		for (int i = 0; i < itemCount; i++)
		{
			makeItemFunc(i);
		}
		CalculateContentSize();
	}

	public void Remove(STScrollRectItem item, ItemAnimationType animationType)
	{
		if (animationType == ItemAnimationType.None)
		{
			Remove(item);
			return;
		}

		Transform itemTransform = item.transform;
		Vector3 localScale = itemTransform.localScale;
		itemTransform.DOScaleY(0f, ITEM_ANIMATION_TIME).OnComplete(() =>
		{
			itemTransform.localScale = localScale;
			Remove(item);
		});
	}

	/// <summary>
	/// index 번째 아이템이 보이는 영역의 시작에 오도록 스크롤한다
	/// </summary>
	public void SetContentOffset(int index, bool isAnimation = false)
	{
		if (isAnimation == false)
		{
			MoveContentOffset(index);
			return;
		}

		CalculateContentSize();
		content.DOKill();
		content.DOAnchorPos(GetContentPosition(GetIndexScrollOffset(index)), SCROLL_ANIMATION_TIME);
	}

	/// <summary>
	/// 하나의 내용(긴 글 등)만 담을 때 그 높이로 내용 크기를 맞춘다
	/// </summary>
	public void SetOneContentHeight(float height)
	{
		content.SetHeight(height);
	}
}

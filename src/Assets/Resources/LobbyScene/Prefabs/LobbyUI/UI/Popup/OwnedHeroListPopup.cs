/*
 * Lists the heroes passed as the first Show argument in a scrolling grid. The background shrinks
 * when there are fewer heroes than m_UIItemCount, and hiding restores its original height,
 * measured in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OwnedHeroListPopup : PopupUI
{
	[SerializeField]
	private STScrollRect m_ScrollRect;

	[SerializeField]
	private GridLayoutGroup m_GridLayoutGroup;

	[SerializeField]
	private OwnedHeroListItem m_OwnedHeroListItemPrefab;

	[SerializeField]
	private STImage m_ScrollImage;

	[SerializeField]
	private STImage m_BGImage;

	[SerializeField]
	private STEffectGenerator m_Effect;

	private int m_UIItemCount = 2;

	private float m_BGImageOriginalHeight;

	private float m_ItemHeight;

	protected override void Awake()
	{
		base.Awake();

		m_BGImageOriginalHeight = m_BGImage.rectTransform.GetHeight();
		// One row's height is the cell height plus the vertical spacing; the background loses this
		// amount for each missing item.
		m_ItemHeight = m_GridLayoutGroup.cellSize.y + m_GridLayoutGroup.spacing.y;
	}

	public override void Show(params object[] values)
	{
		base.Show(values);
		m_Effect.gameObject.SetActive(false);

		if (values.Length > 0 && values[0] != null)
		{
			SetRewardList((List<GiantHeroData>)values[0]);
		}

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		ResetBGImageHeight();
		CompleteHideAnimation();
	}

	private void SetRewardList(List<GiantHeroData> heroList)
	{
		m_ScrollRect.Clear();
		for (int i = 0; i < heroList.Count; i++)
		{
			m_ScrollRect.GetReuseItem<OwnedHeroListItem>(m_OwnedHeroListItemPrefab).SetData(heroList[i]);
		}
		SetContentSize();

		m_ScrollRect.ScrollToFirst();
	}

	private void SetContentSize()
	{
		int count = m_ScrollRect.count;
		// The number of missing items, clamped at zero: with 2 slots and 1 hero the background
		// shrinks by one item height, and with 3 heroes it stays at full height.
		count = (m_UIItemCount - count) > 0 ? m_UIItemCount - count : 0;
		// The scroll image catches raycasts only when the scroll rect scrolls vertically.
		m_ScrollImage.raycastTarget = m_ScrollRect.vertical;
		m_BGImage.rectTransform.SetHeight(m_BGImageOriginalHeight - m_ItemHeight * count);
	}

	private void ResetBGImageHeight()
	{
		m_BGImage.rectTransform.SetHeight(m_BGImageOriginalHeight);
	}

	public void OnClickBtn_Ok()
	{
		Hide();
	}
}

/*
 * Lays out the grid: a scroll rect of GameStatisticsContentItem rows, a column header of stat
 * titles, and a row header of character icons. The headers follow the content's anchored position,
 * x for the column header and y for the row header, so all three scroll together. Horizontal
 * dragging is switched off, and horizontal movement comes only from column-header paging, one
 * viewport width per page of six columns. Sorting and filtering reorder the scroll items and then
 * rebuild the row header from the visible order.
 */
using System;
using UnityEngine;
using STExtensions;

/// <summary>
/// 테이블
/// </summary>
public class GameStatisticsTable : MonoBehaviour
{
    [SerializeField]
    private GameStatisticsContentItem m_ContentItemPreafab;

    [SerializeField]
    private GameStatisticsTableRow m_GameStatisticsTableRow;
    [SerializeField]
    private GameStatisticsTableColumn m_GameStatisticsTableColumn;
    [SerializeField]
    private STDirectionalLockScrollRect m_ContentScrollRect;

    private void Awake()
    {
        m_ContentScrollRect.onValueChanged.AddListener(OnContentScrollRectValueChanged);
        m_GameStatisticsTableColumn.SetOnClickArrowButtonAction(OnClickColumnArrowButton);
        m_GameStatisticsTableColumn.SetOnClickItemAction(OnClickColumnItem);
    }

    public void SetData(GameStatData[] statDatas, GameStatType[] gameStatTypes)
    {
        Init();

        for (int i = 0; i < statDatas.Length; i++)
        {
            var item = m_ContentScrollRect.GetReuseItem<GameStatisticsContentItem>(m_ContentItemPreafab);
            // Each cell is a sixth of the viewport width, so six stat columns fill one page. This
            // must come before item.SetData, which sizes the row from this width.
            item.InitValueTextWidth(m_ContentScrollRect.viewport.GetWidth() / 6f);
            item.SetData(statDatas[i], gameStatTypes);
        }

        // The content size is computed only after every row exists, then the view goes back to the
        // first item.
        m_ContentScrollRect.CalculateContentSize();
        m_ContentScrollRect.ScrollToFirst();
        m_ContentScrollRect.horizontal = false;

        // Puts the column header back on page 0 and clears any sort arrows from the previous list.
        m_GameStatisticsTableColumn.SetData(gameStatTypes);
    }

    public void SetFilter(bool isShowMyTeam, bool isShowEnemy)
    {
        // The predicate runs for each item. When both flags are set, every item passes without the
        // cast.
        m_ContentScrollRect.Filter(scrollRectItem =>
        {
            if (isShowMyTeam && isShowEnemy)
            {
                return true;
            }

            var item = scrollRectItem as GameStatisticsContentItem;
            if (isShowMyTeam && item.statData.isMyTeam)
            {
                return true;
            }

            if (isShowEnemy && item.statData.isEnemy)
            {
                return true;
            }

            return false;
        });
        m_ContentScrollRect.ScrollToFirst();
        UpdateTableRow();
        // After ScrollToFirst, the content is moved back to the column header's current page, so
        // the visible stat columns match the header titles.
        OnClickColumnArrowButton(m_GameStatisticsTableColumn.currentPage);
        m_ContentScrollRect.horizontal = false;
    }

    private void Init()
    {
        m_ContentScrollRect.Clear();
        m_GameStatisticsTableRow.SetContentPosition(Vector2.zero);
        m_GameStatisticsTableColumn.SetContentPosition(Vector2.zero);
    }

    private void UpdateTableRow()
    {
        // Reads the items in their current order and count after filtering or sorting, so the row
        // icons line up with the content rows.
        var statDatas = new GameStatData[m_ContentScrollRect.count];
        for (int i = 0; i < m_ContentScrollRect.count; i++)
        {
            statDatas[i] = (m_ContentScrollRect[i] as GameStatisticsContentItem).statData;
        }

        m_GameStatisticsTableRow.SetData(statDatas);
    }

    private void OnContentScrollRectValueChanged(Vector2 normalPosition)
    {
        m_GameStatisticsTableRow.SetContentPosition(m_ContentScrollRect.content.anchoredPosition);
        m_GameStatisticsTableColumn.SetContentPosition(m_ContentScrollRect.content.anchoredPosition);
    }

    private void OnClickColumnArrowButton(int page)
    {
        // Page 2 with a 600-wide viewport sets x to -1200; y is kept.
        m_ContentScrollRect.content.anchoredPosition = new Vector2(-m_ContentScrollRect.viewport.GetWidth() * page, m_ContentScrollRect.content.anchoredPosition.y);
        OnContentScrollRectValueChanged(m_ContentScrollRect.normalizedPosition);
    }

    private void OnClickColumnItem(GameStatType statType, bool isBigEndian)
    {
        m_ContentScrollRect.Sort((scrollRectItem1, scrollRectItem2) =>
        {
            var item1 = scrollRectItem1 as GameStatisticsContentItem;
            var item2 = scrollRectItem2 as GameStatisticsContentItem;

            var stat1 = item1.statData.GetStat(statType);
            var stat2 = item2.statData.GetStat(statType);

            // Equal values are ordered by characterIndex, higher first, whichever direction was
            // chosen.
            if (stat1 == stat2)
            {
                return item2.statData.characterIndex.CompareTo(item1.statData.characterIndex);
            }

            // isBigEndian true sorts the largest value first, and false sorts the smallest first.
            if (isBigEndian)
            {
                return stat2.CompareTo(stat1);
            }
            return stat1.CompareTo(stat2);
        });
        UpdateTableRow();
    }
}

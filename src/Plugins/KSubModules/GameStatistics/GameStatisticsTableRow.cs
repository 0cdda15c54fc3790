/*
 * Shows the left column of character entries, one row item per stat data, stacked downward from
 * the first serialized item. The table passes in the filtered and sorted data. SetContentPosition
 * copies only the grid's vertical offset, so the rows scroll with the content.
 */
using System.Collections.Generic;
using UnityEngine;
using STExtensions;

/// <summary>
/// 테이블 왼쪽 캐릭터 열
/// </summary>
public class GameStatisticsTableRow : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_TitleContent;
    /// <summary>
    /// The first entry is the template. New items are placed at y = -height × index, so index 3
    /// with 80-high items sits at -240.
    /// </summary>
    [SerializeField]
    private List<GameStatisticsTableRowItem> m_TitleItemList = new List<GameStatisticsTableRowItem>();

    private GameStatData[] m_StatDatas = null;

    public void SetData(GameStatData[] statDatas)
    {
        m_StatDatas = statDatas;
        UpdateRow(m_StatDatas);
    }

    public void SetContentPosition(Vector2 position)
    {
        m_TitleContent.anchoredPosition = new Vector2(m_TitleContent.anchoredPosition.x, position.y);
    }

    private void UpdateRow(GameStatData[] statDatas)
    {
        // Items beyond the data count are hidden, not removed, so the next call can reuse them.
        var maxCount = Mathf.Max(statDatas.Length, m_TitleItemList.Count);
        for (int i = 0; i < maxCount; i++)
        {
            var rowItem = GetTitleItem(i);
            if (i < statDatas.Length)
            {
                rowItem.gameObject.SetActive(true);
                rowItem.SetData(statDatas[i]);
            }
            else
            {
                rowItem.gameObject.SetActive(false);
            }
        }

        // The content height is count × item height, so the scroll range matches the rows shown.
        m_TitleContent.SetSize(m_TitleContent.GetWidth(), statDatas.Length * m_TitleItemList[0].rectTransform.GetHeight());
    }

    private GameStatisticsTableRowItem GetTitleItem(int index)
    {
        if (index >= m_TitleItemList.Count)
        {
            // Every missing index is filled in order, so list indices match positions.
            for (int i = m_TitleItemList.Count; i <= index; i++)
            {
                MakeTitleItem(i);
            }
        }

        return m_TitleItemList[index];
    }

    private GameStatisticsTableRowItem MakeTitleItem(int index)
    {
        var titleItem = Giant.Util.MakeItem<GameStatisticsTableRowItem>(m_TitleItemList[0], m_TitleItemList[0].rectTransform.parent, false);
        titleItem.rectTransform.anchoredPosition = new Vector3(m_TitleItemList[0].rectTransform.anchoredPosition.x, -m_TitleItemList[0].rectTransform.GetHeight() * index);
        m_TitleItemList.Add(titleItem);

        return titleItem;
    }
}

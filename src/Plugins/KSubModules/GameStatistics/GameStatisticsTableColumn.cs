/*
 * Shows the stat titles above the grid and pages through them six at a time. SetData creates or
 * reuses one title cell per stat type, laid out horizontally from the first cell, and computes the
 * page count. Arrow clicks move the page and report it to the table through
 * m_OnClickArrowButtonAction. Clicking a title resets every other title's sort state and forwards
 * the stat type and direction through m_OnClickItemAction.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using STExtensions;

/// <summary>
/// 테이블 타이틀 열
/// </summary>
public class GameStatisticsTableColumn : MonoBehaviour
{
    [SerializeField]
    private STButton m_LeftArrowButton;
    [SerializeField]
    private STButton m_RightArrowButton;

    [SerializeField]
    private RectTransform m_TitleViewport;
    [SerializeField]
    private RectTransform m_TitleContent;
    /// <summary>
    /// The first entry is the template. Its width, set to a sixth of the viewport in Awake, spaces
    /// every created cell.
    /// </summary>
    [SerializeField]
    private List<GameStatisticsTableColumnItem> m_TitleItemList = new List<GameStatisticsTableColumnItem>();

    private Action<int> m_OnClickArrowButtonAction = null;
    private Action<GameStatType, bool> m_OnClickItemAction = null;

    /// <summary>
    /// Number of six-column pages; it is 0 when there are no stat types.
    /// </summary>
    private int m_MaxPageCount = 0;

    /// <summary>
    /// The page last reported to the table. GameStatisticsTable.SetFilter reads it back to restore
    /// the horizontal offset.
    /// </summary>
    private int m_CurrentPage = 0;
    public int currentPage { get { return m_CurrentPage; } }

    private void Awake()
    {
        // Six title cells fill one viewport width, which matches the content cell width that
        // GameStatisticsTable sets.
        m_TitleItemList[0].GetComponent<RectTransform>().SetWidth(m_TitleViewport.GetWidth() / 6f);

        m_TitleItemList[0].SetOnClickAction(OnClickItem);
    }

    public void SetData(GameStatType[] gameStatTypes)
    {
        // 12 types give 2 pages, 9 give 2, and 6 give 1.
        m_MaxPageCount = Mathf.CeilToInt(gameStatTypes.Length / 6f);

        m_CurrentPage = 0;

        var maxCount = Mathf.Max(gameStatTypes.Length, m_TitleItemList.Count);
        for (int i = 0; i < maxCount; i++)
        {
            var titleItem = GetTitleItem(i);
            if (i < gameStatTypes.Length)
            {
                titleItem.gameObject.SetActive(true);
                titleItem.SetData(gameStatTypes[i]);
                // Reset after SetData clears any earlier sort direction, so a new list starts with
                // no sort arrow shown.
                titleItem.Reset();
            }
            else
            {
                titleItem.gameObject.SetActive(false);
            }
        }

        // The content width covers every title; 9 titles at 100 wide gives 900.
        m_TitleContent.SetSize(gameStatTypes.Length * m_TitleItemList[0].rectTransform.GetWidth(), m_TitleContent.GetHeight());

        UpdateArrowButton();
    }

    public void SetOnClickArrowButtonAction(Action<int> onClickArrowButtonAction)
    {
        m_OnClickArrowButtonAction = m_OnClickArrowButtonAction.AppendOrClear(onClickArrowButtonAction);
    }

    public void SetOnClickItemAction(Action<GameStatType, bool> onClickItemAction)
    {
        m_OnClickItemAction = m_OnClickItemAction.AppendOrClear(onClickItemAction);
    }

    public void SetContentPosition(Vector2 position)
    {
        // Only x follows the grid; the header's own y stays.
        m_TitleContent.anchoredPosition = new Vector2(position.x, m_TitleContent.anchoredPosition.y);
    }

    private void UpdateArrowButton()
    {
        // With 2 pages, page 0 shows only the right arrow and page 1 only the left. With one or
        // zero pages, both arrows are hidden.
        bool isLeftButtonEnable = m_CurrentPage > 0;
        bool isRightButtonEnable = m_CurrentPage < m_MaxPageCount - 1;

        m_LeftArrowButton.gameObject.SetActive(isLeftButtonEnable);
        m_RightArrowButton.gameObject.SetActive(isRightButtonEnable);
    }

    private GameStatisticsTableColumnItem GetTitleItem(int index)
    {
        if (index >= m_TitleItemList.Count)
        {
            for (int i = m_TitleItemList.Count; i <= index; i++)
            {
                MakeTitleItem(i);
            }
        }

        return m_TitleItemList[index];
    }

    private GameStatisticsTableColumnItem MakeTitleItem(int index)
    {
        var titleItem = Giant.Util.MakeItem<GameStatisticsTableColumnItem>(m_TitleItemList[0], m_TitleItemList[0].rectTransform.parent, false);
        titleItem.SetOnClickAction(OnClickItem);
        titleItem.rectTransform.anchoredPosition = new Vector3(m_TitleItemList[0].rectTransform.GetWidth() * index, m_TitleItemList[0].rectTransform.anchoredPosition.y);
        m_TitleItemList.Add(titleItem);

        return titleItem;
    }

    public void OnClickArrowButton(int moveCount)
    {
        // A move that would leave the range 0 to m_MaxPageCount - 1 is ignored, and the table is
        // not notified.
        if ((m_CurrentPage + moveCount) < 0 || m_MaxPageCount <= (m_CurrentPage + moveCount))
        {
            return;
        }

        m_CurrentPage += moveCount;

        UpdateArrowButton();

        if (m_OnClickArrowButtonAction != null)
            m_OnClickArrowButtonAction(m_CurrentPage);
    }

    private void OnClickItem(GameStatisticsTableColumnItem item, GameStatType statType, bool isBigEndian)
    {
        for (int i = 0; i < m_TitleItemList.Count; i++)
        {
            // The other titles are reset so only the clicked title keeps its highlight and arrow.
            // The clicked item has already updated its own state before calling here.
            if (m_TitleItemList[i] != item)
            {
                m_TitleItemList[i].Reset();
            }
        }

        if (m_OnClickItemAction != null)
            m_OnClickItemAction(statType, isBigEndian);
    }
}

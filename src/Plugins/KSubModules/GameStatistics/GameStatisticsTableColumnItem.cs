/*
 * One clickable title in the column header. Each click flips its sort direction, highlights the
 * cell, and shows an arrow mirrored by direction. It then reports itself, its stat type and the
 * direction to the column header. Reset and SetData return it to the plain look with the arrow
 * hidden.
 */
using System;
using UnityEngine;
using EnumExtensions;
using STExtensions;

/// <summary>
/// 타이틀 열 아이템
/// </summary>
public class GameStatisticsTableColumnItem : MonoBehaviour
{
    /// <summary>
    /// Horizontal offset added after the text's right edge when the arrow is placed; a negative
    /// value moves the arrow left.
    /// </summary>
    private static float ArrowTerm = -8f;

    [SerializeField]
    private STImage m_BackgroundImage;
    [SerializeField]
    private STImage m_ArrowImage;
    [SerializeField]
    private STText m_TitleText;

    private RectTransform m_RectTransformRef;
    public RectTransform rectTransform { get { return m_RectTransformRef; } }

    private GameStatType m_Type;

    private Action<GameStatisticsTableColumnItem, GameStatType, bool> m_OnClickAction;

    /// <summary>
    /// Starts false, so the first click after a reset produces true, which the table sorts largest
    /// first.
    /// </summary>
    private bool m_IsBigEndian = false;

    private float m_OriginalArrowScaleX = 0f;

    private void Awake()
    {
        m_RectTransformRef = transform as RectTransform;
        // The absolute value is stored so that flipping by sign never builds on an already flipped
        // scale.
        m_OriginalArrowScaleX = Mathf.Abs(m_ArrowImage.rectTransform.localScale.x);
    }

    /// <summary>
    /// 아이템 데이터 셋팅
    /// </summary>
    public void SetData(GameStatType type)
    {
        m_Type = type;
        Init();
        m_TitleText.text = type.GetTitle();
    }

    public void SetOrder(bool isBinEndian)
    {
        // Sets the direction and the look without calling m_OnClickAction.
        m_IsBigEndian = isBinEndian;
        SetStyle(m_IsBigEndian);
    }

    /// <summary>
    /// 리셋 - 다른 아이템 호출용
    /// </summary>
    public void Reset()
    {
        m_IsBigEndian = false;
        Init();
    }

    public void SetOnClickAction(Action<GameStatisticsTableColumnItem, GameStatType, bool> onClickAction)
    {
        m_OnClickAction = m_OnClickAction.AppendOrClear(onClickAction);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Init()
    {
        m_BackgroundImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.HP);
        m_TitleText.color = Color.white;
        m_ArrowImage.gameObject.SetActive(false);
    }

    private void SetStyle(bool isBigEndian)
    {
        m_BackgroundImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Complete);
        m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Complete);

        var textRect = m_TitleText.GetTextRect();

        // true mirrors the arrow horizontally by giving it a negative x scale.
        var flip = isBigEndian == true ? -1 : 1;

        m_ArrowImage.gameObject.SetActive(true);
        m_ArrowImage.rectTransform.localScale = new Vector3(flip * m_OriginalArrowScaleX, m_ArrowImage.rectTransform.localScale.y, m_ArrowImage.rectTransform.localScale.z);
        // Arrow x = title x + text rect xMax - 8. With the title at 0 and the text ending at 60,
        // the arrow sits at 52.
        m_ArrowImage.rectTransform.anchoredPosition = new Vector2(m_TitleText.rectTransform.anchoredPosition.x + textRect.xMax + ArrowTerm
                                                                , m_ArrowImage.rectTransform.anchoredPosition.y);
    }

    /// <summary>
    /// UI 버튼 클릭 - 정렬 토글
    /// </summary>
    public void OnClickButton()
    {
        m_IsBigEndian = !m_IsBigEndian;
        SetStyle(m_IsBigEndian);

        if (m_OnClickAction != null)
            m_OnClickAction(this, m_Type, m_IsBigEndian);
    }
}

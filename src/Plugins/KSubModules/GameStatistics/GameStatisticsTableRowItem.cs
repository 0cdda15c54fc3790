/*
 * Shows one character in the left column. The background and decoration colors depend on whether
 * the data is my team's, and the character icon is filled from nextLv, rank, evo and idCharData.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using STExtensions;

/// <summary>
/// 테이블 왼쪽 테이블 열 아이템
/// </summary>
public class GameStatisticsTableRowItem : MonoBehaviour
{
    [SerializeField]
    private STImage m_BackgroundImage;
    [SerializeField]
    private STImage m_BackgroundDecoImage;
    [SerializeField]
    private GameCharListItem m_CharListItem;

    private RectTransform m_RectTransformRef;
    public RectTransform rectTransform { get { return m_RectTransformRef; } }

    private void Awake()
    {
        m_RectTransformRef = transform as RectTransform;
    }

    public void SetData(GameStatData statData)
    {
        SetBackgroundImage(statData);
        SetCharListItem(statData);
    }

    /// <summary>
    /// 배경 이미지 셋팅
    /// </summary>
    private void SetBackgroundImage(GameStatData statData)
    {
        // Rows that are not my team's use the enemy colors; the same isMyTeam test picks the text
        // color in GameStatisticsContentItem.
        if (statData.isMyTeam)
        {
            m_BackgroundImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.MyTeamList);
            m_BackgroundDecoImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.HPBack);
        }
        else
        {
            m_BackgroundImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.EnemyTeamList);
            m_BackgroundDecoImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.EnemyHPBack);
        }
    }

    /// <summary>
    /// 캐릭터 아이콘 셋팅
    /// </summary>
    private void SetCharListItem(GameStatData statData)
    {
        // The four fields are passed straight through, and GameCharListItem decides how they are
        // shown.
        m_CharListItem.SetCharData(statData.nextLv, statData.rank, statData.evo, statData.idCharData);
    }
}

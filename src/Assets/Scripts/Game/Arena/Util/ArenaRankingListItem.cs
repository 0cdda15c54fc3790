/*
 * Drives one row of a ranking list, used either for arena rankings (with a grade icon) or for
 * plain rankings (icon hidden). Both setup paths share one routine that fills the ranking, level,
 * points, nickname and the own-row marker, and stores the user id. The setters return the item so
 * calls can be chained. A click hands the stored id and the displayed nickname and level to
 * whatever callback was registered.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ArenaRankingListItem : STScrollRectItem
{
    [SerializeField]
    private ArenaGradeIconItem m_ArenaGradeIconItem = null;

    [SerializeField]
    private STText m_RankingText = null;

    [SerializeField]
    private STText m_NickNameText = null;

    [SerializeField]
    private STText m_PointText = null;

    [SerializeField]
    private STText m_LvText = null;

    [SerializeField]
    private GameObject m_MyRankingObject = null;

    private Action<long, string, string> m_OnClickThisItem = null;

    /// <summary>
    /// The user id of the bound row, kept so a click can report it after the texts have been set.
    /// </summary>
    private long m_uidUser = 0;

    public ArenaRankingListItem SetArenaData(GiantArenaRankingData rankingData, bool isMyRanking)
    {
        _SetData(rankingData, isMyRanking);

        m_ArenaGradeIconItem.gameObject.SetActive(true);
        // The grade id is resolved through the season table; an unknown grade falls back to the
        // icon's empty rank-0 state.
        m_ArenaGradeIconItem.SetData(AccountDataStore.instance.arenaSeasonInfo.GetGradeData(rankingData.grade));

        return this;
    }

    public ArenaRankingListItem SetData(GiantRankingData rankingData, bool isMyRanking)
    {
        _SetData(rankingData, isMyRanking);

        m_ArenaGradeIconItem.gameObject.SetActive(false);

        return this;
    }

    private void _SetData(GiantRankingData rankingData, bool isMyRanking)
    {
        m_uidUser = rankingData.uidUser;
        m_RankingText.text = rankingData.ranking.ToString();
        // The colour comes with the ranking data, so top places can be styled by the data rather
        // than by this row.
        m_RankingText.color = rankingData.rankingColor;

        m_LvText.text = rankingData.level.ToString();
        m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_POINT_FORMAT, rankingData.point);
        
        m_NickNameText.text = rankingData.GetNickname();
        m_MyRankingObject.SetActive(isMyRanking);
    }

    public ArenaRankingListItem SetOnClickThisItem(Action<long, string, string> onClickThisItem)
    {
        m_OnClickThisItem = onClickThisItem;

        return this;
    }

    /// <summary>
    /// Reports the nickname and level as the strings currently shown, not as the raw values, so the
    /// receiver gets exactly what the row displays.
    /// </summary>
    public void OnClickThisItem()
    {
        if(m_OnClickThisItem != null)
        {
            m_OnClickThisItem(m_uidUser, m_NickNameText.text, m_LvText.text);
        }
    }
}

/*
 * Fills one row of the PvP ranking list with the player's points, total points, nickname, level,
 * grade and rank. It also shows a rank-change indicator and marks the row belonging to the
 * logged-in user. SetData and SetOnClickThisItem both return this, so they can be chained. A click
 * forwards the stored user id and the displayed nickname and level text to the callback.
 */
using UnityEngine;

public class PvpRankingHeroListItem : STScrollRectItem
{
    [SerializeField] private GameObject m_MyHeroMark;
    [SerializeField] private STText m_TextRank;
    [SerializeField] private PvpGradeItem m_GradeItem;
    [SerializeField] private SpriteSet m_IconSignSpriteSet;
    [SerializeField] private STImage m_IconUpDown;
    [SerializeField] private STText m_TextUpDown;
    [SerializeField] private STText m_TextPoint;
    [SerializeField] private STText m_TextConquestPoint;
    [SerializeField] private STText m_TextNickname;
    [SerializeField] private STText m_TextLevel;

    /// <summary>
    /// The user id from the last SetData; it is passed to the click callback.
    /// </summary>
    private long m_UIDUser;
    private System.Action<long,string,string> m_OnClickThisItem;

    public PvpRankingHeroListItem SetData(int rank, PvpHeroRanking rankData)
    {
        m_UIDUser = rankData.uidUser;
        m_TextPoint.text = rankData.point.ToString();
        m_TextConquestPoint.text = rankData.totalPoint.ToString();
        m_TextNickname.text = rankData.GetNickname();
        m_TextLevel.text = rankData.level.ToString();

        float posX;

        // Rows flagged LastWeek show no rank-change indicator at all.
        if(rankData.LastWeek == true)
        {
            m_IconUpDown.gameObject.SetActive(false);
            m_TextUpDown.text = string.Empty;
        }
        else
        {
            // A positive advance means the player moved up: a beforeRank of 8 and a rank of 5 give
            // 3, shown with the arrow turned 90 degrees in the Up colour.
            int advance = rankData.beforeRank - rank;
            
            m_IconUpDown.gameObject.SetActive(true);

            // A beforeRank of 0 or less is treated as having no earlier rank, so the indicator is
            // hidden.
            if(rankData.beforeRank <= 0)
            {
                m_IconUpDown.gameObject.SetActive(false);
                m_TextUpDown.text = string.Empty;
            }
            else if(advance > 0)
            {
                // 상승
                m_IconUpDown.sprite = m_IconSignSpriteSet.GetSprite(SpriteType.IconSign_ArrowHorizontal_01);
                m_IconUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
                m_TextUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
                m_IconUpDown.transform.localEulerAngles = new Vector3(0, 0, 90);
                m_TextUpDown.text = advance.ToString();
            }
            else if(advance < 0)
            {
                // 하강
                m_IconUpDown.sprite = m_IconSignSpriteSet.GetSprite(SpriteType.IconSign_ArrowHorizontal_01);
                m_IconUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
                m_TextUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
                m_IconUpDown.transform.localEulerAngles = new Vector3(0, 0, 270);
                m_TextUpDown.text = Mathf.Abs(advance).ToString();
            }
            else
            {
                // 유지
                m_IconUpDown.sprite = m_IconSignSpriteSet.GetSprite(SpriteType.IconSign_Minus);
                m_IconUpDown.transform.localEulerAngles = new Vector3(0, 0, 0);
                m_IconUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Rank1);
                m_TextUpDown.text = string.Empty;
            }
        }

        // Centres the icon and text as a pair around x = 0. With an icon width of 20 and a text
        // width of 30, the icon centre lands at -25 + 10 = -15. The text centre lands at -15 + 10
        // + 15 = 10. The icon width is counted even when the icon is hidden.
        posX = -(m_IconUpDown.rectTransform.sizeDelta.x + m_TextUpDown.preferredWidth) / 2f;
        posX += m_IconUpDown.rectTransform.sizeDelta.x / 2f;
        m_IconUpDown.rectTransform.localPosition = new Vector3(posX, 0, 0);
        posX += m_IconUpDown.rectTransform.sizeDelta.x / 2f;
        posX += m_TextUpDown.preferredWidth / 2f;
        m_TextUpDown.rectTransform.localPosition = new Vector3(posX, 0, 0);

        // The grade comes from the player's point total, not from the rank.
        m_GradeItem.SetData(Datatable.Inst.GetPvpGradeByPoint(rankData.point), rank);

        SetRank(rank);

        // Marks the row whose uidUser equals the logged-in user's id.
        m_MyHeroMark.SetActive(rankData.uidUser.Equals(GiantHandler.Inst.GetUidUser()));

        return this;
    }

    public PvpRankingHeroListItem SetOnClickThisItem(System.Action<long,string,string> onClickThisItem)
    {
        m_OnClickThisItem = onClickThisItem;

        return this;
    }

    public void OnClickThisItem()
    {
        // Without a callback, a click does nothing.
        if(m_OnClickThisItem != null)
        {
            m_OnClickThisItem(m_UIDUser,m_TextNickname.text,m_TextLevel.text);
        }
    }

    private void SetRank(int rank)
    {
        m_TextRank.text = rank.ToString();
        m_TextRank.color = GlobalDataStore.Inst.GetGameColor(Giant.Util.GetRankColor(rank));        
    }    
}

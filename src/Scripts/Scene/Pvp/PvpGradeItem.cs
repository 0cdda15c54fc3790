/*
 * Shows a PVP grade as a class icon, an inner grade number and, for ranks above zero, a crown
 * medal chosen by the weekly reward for that rank. The crown image is optional, so each use of it
 * is null-checked.
 */
using DatatableKey;
using UnityEngine;

public class PvpGradeItem : MonoBehaviour
{
    [SerializeField] private STImage m_PvpClassImage = null;
    [SerializeField] private STImage m_PvpCrownImage = null;
    [SerializeField] private STText m_PvpInnerGradeText = null;

    [SerializeField] private SpriteSet m_IconSpriteSet = null;
    [SerializeField] private SpriteSet m_CrownIconSpriteSet = null;

    /// <summary>
    /// PVP Class Grade 정보를 이용해서 UI를 그려주는 아이템
    /// </summary>
    /// <param name="grade">Datatable.PvpGrade의 KEY값</param>
    public void SetData(int grade, int rank = -1)
    {
        // A grade key that is not in the table is drawn with class -1 and inner grade -1.
        if (Datatable.Inst.dtPvpGrade.ContainsKey(grade))
        {
            var data = Datatable.Inst.dtPvpGrade[grade];
            SetData(data.Class, data.InnerGrade, rank);
        }
        else
        {
            SetData(-1, -1, rank);
        }
    }

    public void SetGrayScale(bool isGrayScale)
    {
        m_PvpClassImage.SetGrayScale(isGrayScale);
        if (m_PvpCrownImage != null)
            m_PvpCrownImage.SetGrayScale(isGrayScale);
    }

    private void SetData(int pvpClass, int innerGrade, int rank = -1)
    {
        // The class is an offset from Pvp_Grade_1, and the inner grade is shown one-based: class 0
        // and inner grade 0 give Pvp_Grade_1 and "1".
        m_PvpClassImage.sprite = m_IconSpriteSet.GetSprite(SpriteType.Pvp_Grade_1 + pvpClass);
        m_PvpInnerGradeText.text = (innerGrade + 1).ToString();

        // Ranks of 0 or below hide the crown.
        if (rank > 0)
        {
            SetCrownData(rank);
        }
        else
        {
            if (m_PvpCrownImage != null)
                m_PvpCrownImage.gameObject.SetActive(false);
        }
    }

    public void SetCrownData(int rank)
    {
        if (m_PvpCrownImage != null)
        {
            m_PvpCrownImage.gameObject.SetActive(true);

            var weeklyRewardData = Giant.Util.GetPvpWeeklyRewardByRank(rank);
            m_PvpCrownImage.sprite = m_CrownIconSpriteSet.GetSprite((SpriteType)weeklyRewardData.MedalImage);
        }
    }
}

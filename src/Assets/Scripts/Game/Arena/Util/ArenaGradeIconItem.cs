/*
 * Shows an arena grade as an icon sprite plus a row of star objects. A grade number is first
 * resolved to its table row through the season info, and the row is then reduced to a rank and a
 * sub-rank. The rank picks the sprite and the sub-rank sets how many stars are lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaGradeIconItem : MonoBehaviour
{
    [SerializeField]
    private STImage m_IconImage;

    [SerializeField]
    private GameObject[] m_StarImages = null;

    [SerializeField]
    private SpriteSet m_ArenaRankSpriteSet = null;

    /// <summary>
    /// Looks up the row for this grade id; if the lookup yields null, the null branch of the
    /// overload below draws the empty state.
    /// </summary>
    public void SetData(int grade)
    {
        SetData(AccountDataStore.instance.arenaSeasonInfo.GetGradeData(grade));
    }

    public void SetData(Datatable.ArenaGrade arenaGrade)
    {
        if (arenaGrade != null)
        {
            _SetData(arenaGrade.Rank, arenaGrade.SubRank);
        }
        else
        {
            // With no grade row, rank 0 and sub-rank 0 are used, so the sprite is the base sprite
            // type and every star is hidden.
            _SetData(0, 0);
        }
    }

    private void _SetData(int rank, int subRank)
    {
        // The rank is added to a fixed base to form the sprite type, so each rank value maps to
        // its own consecutive sprite entry.
        m_IconImage.sprite = m_ArenaRankSpriteSet.GetSprite((SpriteType)(3001 + rank));

        // Stars are lit from the left: with sub-rank 2 and three stars, stars 0 and 1 are shown
        // and star 2 is hidden; a sub-rank above the star count lights them all.
        for (int i = 0; i < m_StarImages.Length; i++)
        {
            m_StarImages[i].gameObject.SetActive(i < subRank);
        }
    }
}

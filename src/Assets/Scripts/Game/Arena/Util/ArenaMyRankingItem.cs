/*
 * Fills the panel that shows the player's own arena standing: grade icon, grade name, ranking and
 * points. When the season info says rankings are not shown, every text becomes a dash and the icon
 * shows grade 1 as a placeholder. Otherwise the values come from the player's grade row and the
 * user record.
 */
using UnityEngine;

public class ArenaMyRankingItem : MonoBehaviour
{
    [SerializeField]
    private ArenaGradeIconItem m_ArenaGradeIconItem = null;

    [SerializeField]
    private STText m_GradeText = null;

    [SerializeField]
    private STText m_RankingText = null;

    [SerializeField]
    private STText m_PointText = null;

    public void Init()
    {
        if (AccountDataStore.instance.arenaSeasonInfo.IsShowRanking() == false)
        {
            m_GradeText.text = "-";
            m_GradeText.color = Color.white;

            m_RankingText.text = "-";

            m_PointText.text = "-";
            // The int overload resolves grade 1 through the season table, so the icon shows that
            // grade's rank rather than the empty state.
            m_ArenaGradeIconItem.SetData(1);
        }
        else
        {
            var myGradeData = AccountDataStore.instance.arenaSeasonInfo.GetMyGradeData();
            m_ArenaGradeIconItem.SetData(myGradeData);

            m_GradeText.text = myGradeData.Name;
            // The same rank-to-colour mapping as the grade list: rank 1 maps to
            // ARENA_GRADE_BRONZE, and higher ranks map to the following enum values.
            m_GradeText.color = GlobalDataStore.Inst.GetGameColor(ColorType.ARENA_GRADE_BRONZE + myGradeData.Rank - 1);

            m_RankingText.text = Giant.Util.GetRankFormat(AccountDataStore.instance.user.arenaRanking);
            m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_POINT_FORMAT, AccountDataStore.instance.user.arenaPoint);
        }
    }
}

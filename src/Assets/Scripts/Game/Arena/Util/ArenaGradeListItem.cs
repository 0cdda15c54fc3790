/*
 * Fills one row of the grade reward list from a grade table row. The row shows the grade icon and
 * coloured name, and it shows the point and ranking conditions only when they are set. It also
 * shows up to two season reward slots and a marker when the row is the player's own grade. The
 * owning page decides which row is the player's and passes that in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaGradeListItem : STScrollRectItem
{
    [SerializeField]
    private ArenaGradeIconItem m_ArenaGradeIconItem = null;

    [SerializeField]
    private STText m_NameText = null;

    [SerializeField]
    private STText m_PointConditionText = null;

    [SerializeField]
    private STText m_RankingConditionText = null;

    [SerializeField]
    private GameObject m_MyGradeObject = null;

    [SerializeField]
    private GameObject m_PointConditionObject = null;

    [SerializeField]
    private GameObject m_RankingConditionObject = null;

    [SerializeField]
    private RewardItemSlotItem[] m_RewardItems = null;

    /// <summary>
    /// arenaGrade must not be null here, because its fields are read directly after the icon call.
    /// </summary>
    public void SetData(Datatable.ArenaGrade arenaGrade, bool isMyGrade)
    {
        m_ArenaGradeIconItem.SetData(arenaGrade);

        m_NameText.text = arenaGrade.Name;
        // Colours follow the rank: rank 1 gives ARENA_GRADE_BRONZE, rank 2 the next ColorType
        // value, and so on, so ranks must start at 1 and match the enum order.
        m_NameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.ARENA_GRADE_BRONZE + arenaGrade.Rank - 1);

        // A condition value of 0 means the grade has no such requirement, so its whole block is
        // hidden, while the text below is still filled in.
        m_PointConditionObject.SetActive(arenaGrade.ConditionPoint != 0);
        m_RankingConditionObject.SetActive(arenaGrade.ConditionRanking != 0);

        m_PointConditionText.text = arenaGrade.ConditionPointString();
        m_RankingConditionText.text = arenaGrade.ConditionRankingString();

        // m_RewardItems needs at least two slots; an item id of 0 means that reward is absent, so
        // the slot is hidden and not filled.
        var isActive = arenaGrade.SeasonRewardItemID_0 != 0;
        m_RewardItems[0].gameObject.SetActive(isActive);
        if (isActive)
        {
            m_RewardItems[0].SetItem(arenaGrade.SeasonRewardItemID_0, arenaGrade.SeasonRewardItemVal_0);
        }

        isActive = arenaGrade.SeasonRewardItemID_1 != 0;
        m_RewardItems[1].gameObject.SetActive(isActive);
        if (isActive)
        {
            m_RewardItems[1].SetItem(arenaGrade.SeasonRewardItemID_1, arenaGrade.SeasonRewardItemVal_1);
        }

        m_MyGradeObject.SetActive(isMyGrade);
    }
}

/*
 * Fills a reward list row in one of two modes. SetRankRewardData shows a weekly rank band with a
 * crown and a cash reward. SetGradeRewardData shows a grade badge with up to two reward slots for
 * cash and gold. Both start with Clear, so nothing from the other mode stays visible.
 */
using UnityEngine;

public class PvpRewardItem : STScrollRectItem
{
    [SerializeField] private PvpGradeItem m_PvpGradeItem;
    [SerializeField] private STText m_TextTitle;
    [SerializeField] private GameObject m_MyGradeObject;
    [SerializeField] private STImage m_ImageCrown;
    [SerializeField] private RewardItemSlotItem[] m_RewardItems;

    [SerializeField] private SpriteSet m_CrownSpriteSet;

    private void Clear()
    {
        // Only the first two reward slots are hidden, so the array needs at least two entries.
        m_RewardItems[0].gameObject.SetActive(false);
        m_RewardItems[1].gameObject.SetActive(false);
        m_PvpGradeItem.gameObject.SetActive(false);
        m_ImageCrown.gameObject.SetActive(false);        
    }

    public void SetRankRewardData(int index, int idRank, int minRank, int maxRank, bool isMyGroup)
    {
        Clear();

        var reward = Datatable.Inst.dtPvpWeeklyReward[idRank];

        m_ImageCrown.gameObject.SetActive(true);
        m_ImageCrown.sprite = m_CrownSpriteSet.GetSprite((SpriteType)reward.MedalImage);
        m_RewardItems[0].SetItem((int)PlayerDataFieldType.Cash, reward.Cash);
        m_RewardItems[0].gameObject.SetActive(true);

        m_MyGradeObject.SetActive(isMyGroup);

        // For example, minRank 4 and maxRank 10 give the range text, 1 and 1 give the single-rank
        // text, and a minRank of 0 or less gives the text built from the reward table's row count.
        if (minRank > 0)
        {
            if (minRank != maxRank)
            {
                m_TextTitle.text = Datatable.Inst.GetUIText(UITextEnum.PVP_SEASON_RANK2, minRank, maxRank);
            }
            else
            {
                m_TextTitle.text = Datatable.Inst.GetUIText(UITextEnum.PVP_SEASON_RANK1, minRank);
            }
        }
        else
        {
            m_TextTitle.text = Datatable.Inst.GetUIText(UITextEnum.PVP_SEASON_RANK3, Datatable.Inst.dtPvpWeeklyReward.Count);
        }
    }

    public void SetGradeRewardData(int grade)
    {
        Clear();

        var pvpGrade = Datatable.Inst.dtPvpGrade[grade];

        m_PvpGradeItem.gameObject.SetActive(true);
        m_PvpGradeItem.SetData(grade);

        m_TextTitle.text = pvpGrade.Name;
        // The row is marked as the player's own when this grade equals the user's highest PvP
        // grade.
        m_MyGradeObject.SetActive(grade == AccountDataStore.instance.user.pvpHeroMaxGrade);

        // Slots fill in order: a grade with only gold puts it in slot 0, and a grade with both
        // uses slot 0 for cash and slot 1 for gold.
        int index = 0;

        if (pvpGrade.Cash > 0)
        {
            m_RewardItems[index].gameObject.SetActive(true);
            m_RewardItems[index++].SetItem((int)PlayerDataFieldType.Cash, pvpGrade.Cash);            
        }
        if (pvpGrade.Gold > 0)
        {
            m_RewardItems[index].gameObject.SetActive(true);
            m_RewardItems[index++].SetItem((int)PlayerDataFieldType.Gold, pvpGrade.Gold);
        }
    }
}

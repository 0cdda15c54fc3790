/*
 * Fills one scroll list with PvP reward rows for the selected tab and scrolls it to the row that
 * matches the player. Init selects the season tab, hooks the tab buttons and draws. Each tab click
 * stores the new tab and redraws through UpdateUI, which clears the list before refilling it, so
 * rows do not pile up across tab switches. The season tab builds one row per reward group and
 * focuses the player's group. The grade tab lists grade keys from highest to lowest and focuses
 * the player's best grade.
 */
using System.Linq;
using UnityEngine;

public class UIPvpRewardPageHandler : MonoBehaviour
{
    [SerializeField] 
    private TabButtonGroup m_TabButtonGroup;
    [SerializeField]
    private STScrollRect m_ScrollRect;
    [SerializeField]
    private PvpRewardItem m_PvpRewardItemPrefab;

    /// <summary>
    /// The selected tab's integer value is also used as the tab button index, so the enum order
    /// must match the button order.
    /// </summary>
    private PvpRewardTabType m_CurrentTabType;
    
    public void Init()
    {
        m_CurrentTabType = PvpRewardTabType.RewardSeason;
        m_TabButtonGroup.Init(OnClickTabButton);
        m_TabButtonGroup.UpdateSelectTabButtonUI((int)m_CurrentTabType);
        
        UpdateUI();
    }

    private void UpdateUI()
    {
        m_ScrollRect.Clear();

        switch (m_CurrentTabType)
        {
            case PvpRewardTabType.RewardSeason:
                var groupList = Giant.Util.GetPvpWeeklyRewardGroup();

                // The fallback focus group is the highest group number. It is replaced by the
                // group of the player's current ranking row when the weekly table has that
                // ranking.
                var maxGroup = groupList.Max(item => item.RewardGroup);
                if (Datatable.Inst.dtPvpWeeklyReward.ContainsKey(AccountDataStore.instance.user.pvpHeroRanking))
                {
                    maxGroup = Datatable.Inst.dtPvpWeeklyReward[AccountDataStore.instance.user.pvpHeroRanking].RewardGroup;
                }
                
                var rankIndex = 0;
                var focusIndex = 0;
                var hasRanking = AccountDataStore.instance.user.pvpHeroRanking != 0;
                for (var i = 0; i < groupList.Count; i++)
                {
                    var isFocus = false;
                    // Each row covers every weekly table entry in this group, and the row's range
                    // runs from the smallest to the largest ranking among them.
                    var pvpRankRewardList = Datatable.Inst.dtPvpWeeklyReward.Values.ToList().Where(item => item.RewardGroup == groupList[i].RewardGroup).ToList();
                    var maxRanking = pvpRankRewardList.Max(item => item.Ranking);
                    var minRanking = pvpRankRewardList.Min(item => item.Ranking);
                    // If more than one entry matches, focusIndex keeps the last one. The highlight
                    // and the scroll to it apply only when the player has a nonzero ranking;
                    // otherwise the list starts at the top.
                    if (pvpRankRewardList.First().RewardGroup == maxGroup)
                    {
                        focusIndex = i;
                        isFocus = hasRanking ? true : false;
                    }
                    
                    var rewardItem = m_ScrollRect.GetReuseItem(m_PvpRewardItemPrefab);
                    rewardItem.SetRankRewardData(rankIndex, pvpRankRewardList.First().Ranking, minRanking, maxRanking, isFocus);
                }
                
                if (hasRanking)
                    m_ScrollRect.SetContentOffset(focusIndex, false);
                else
                    m_ScrollRect.SetContentOffset(0, false);
                break;
            case PvpRewardTabType.RewardGrade:
                var gradeIndexList = Datatable.Inst.dtPvpGrade.Keys.ToList();
                // This is a descending sort, so keys 1, 2, 3 become 3, 2, 1 and the highest grade
                // is row 0.
                gradeIndexList.Sort((a, b) => b.CompareTo(a));
                var focusMaxGradeIndex = 0;
                
                for (var i = 0; i < gradeIndexList.Count; i++)
                {
                    var rewardItem = m_ScrollRect.GetReuseItem(m_PvpRewardItemPrefab);
                    rewardItem.SetGradeRewardData(gradeIndexList[i]);

                    // 해당 등급을 달성한 이력이 있다면
                    if (gradeIndexList[i] == AccountDataStore.instance.user.pvpHeroMaxGrade)
                    {
                        focusMaxGradeIndex = i;
                    }
                }
                // The offset stays at row 0, the top, when the player's max grade is not a key in
                // the grade table.
                m_ScrollRect.SetContentOffset(focusMaxGradeIndex, false);
                break;
        }
    }

    private void OnClickTabButton(int index)
    {
        m_CurrentTabType = (PvpRewardTabType)index;
        
        UpdateUI();
    }
}

/*
 * Builds the grade reward list each time the page is enabled. One row is added per grade returned
 * for the current grade group, the player's grade row is marked, and the view is scrolled to it.
 * When rankings are hidden or the player has no ranking, no grade is treated as the player's.
 */
using UnityEngine;

public class ArenaSubPageReward : ArenaSubPageBase
{
    [SerializeField]
    private STScrollRect m_ScrollRect = null;

    [SerializeField]
    private ArenaGradeListItem m_ArenaGradeListItemPrefab = null;

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        m_ScrollRect.Clear();

        var userData = AccountDataStore.instance.user;

        // -1 stands for "no grade": it is used when rankings are hidden or the ranking is 0, so
        // only a row whose Grade equals -1 would be marked.
        var _userGrade = !AccountDataStore.instance.arenaSeasonInfo.IsShowRanking() || userData.arenaRanking == 0 ? -1 : AccountDataStore.instance.user.arenaGrade;
         
        var arenaGradeDatas = AccountDataStore.instance.arenaSeasonInfo.GetArenaGradeByGradeGroup();
        bool isMyGrade;

        int scrollPos = 0;

        for (int i = 0; i < arenaGradeDatas.Count; i++)
        {
            var grade = arenaGradeDatas[i];
            
            isMyGrade = grade.Grade == _userGrade;
            if (isMyGrade)
            {
                // The index of the last matching row is kept; with no match the scroll position
                // stays 0, the top of the list.
                scrollPos = i;
            }

            m_ScrollRect.GetReuseItem<ArenaGradeListItem>(m_ArenaGradeListItemPrefab).SetData(grade, isMyGrade);
        }

        m_ScrollRect.SetContentOffset(scrollPos);
    }
}

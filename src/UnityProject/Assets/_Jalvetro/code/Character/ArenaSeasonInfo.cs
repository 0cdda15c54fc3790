/*
 * Finds arena grade rows for the season's gradeGroup and derives a player's grade and progress
 * from points and ranking. The grade table is grouped once into a cache, each group sorted highest
 * grade first, and every lookup reads that cache. gradeGroup must name a group present in the
 * table before any lookup.
 */
using ArenaGrade = Datatable.ArenaGrade;
using System.Collections.Generic;

public class ArenaSeasonInfo : SeasonInfo
{
    /// <summary>
    /// Filled on the first call and never rebuilt while non-empty, so table changes made after that
    /// are not seen.
    /// </summary>
    private Dictionary<int, List<ArenaGrade>> m_ArenaGradeByGradeGroup = new Dictionary<int, List<ArenaGrade>>();

    // 이번 시즌의 계급 그룹 (서버의 arenaSeasonInfo)
    public int gradeGroup;

    public ArenaSeasonInfo() : base(SeasonInfoType.Arena)
    {}

    // 이번 시즌 계급 그룹의 계급들, 높은 계급부터
    public List<ArenaGrade> GetArenaGradeByGradeGroup()
    {
        if (m_ArenaGradeByGradeGroup.Count == 0)
        {
            foreach (ArenaGrade data in Datatable.Inst.dtArenaGrade.Values)
            {
                if (!m_ArenaGradeByGradeGroup.ContainsKey(data.GradeGroup))
                    m_ArenaGradeByGradeGroup[data.GradeGroup] = new List<ArenaGrade>();
                m_ArenaGradeByGradeGroup[data.GradeGroup].Add(data);
            }

            foreach (List<ArenaGrade> grades in m_ArenaGradeByGradeGroup.Values)
                grades.Sort((a, b) => b.Grade.CompareTo(a.Grade));
        }

        // Throws KeyNotFoundException when gradeGroup has no rows. The cached list itself is
        // returned, so every caller shares one list.
        return m_ArenaGradeByGradeGroup[gradeGroup];
    }

    public ArenaGrade GetMyGradeData()
    {
        int myGrade = AccountDataStore.instance.user.arenaGrade;
        return GetGradeData(myGrade);
    }

    public int GetGrade(int point, int ranking)
    {
        ArenaGrade data = GetGradeData(point, ranking);
        if(data != null)
            return data.Grade;

        return 0;
    }

    //포인트, 랭킹으로 현재 계급을 구한다.
    public ArenaGrade GetGradeData(int point, int ranking)
    {
        int grade = 0;
        List<ArenaGrade> gradeList = GetArenaGradeByGradeGroup();
        for(int i = 0; i < gradeList.Count; ++i){
            ArenaGrade gradeData = gradeList[i];
            // The list is highest first, so once a grade matches, later rows are lower and are
            // skipped. For example, conditions 300/200/0 with point 250 fail grade 3, match grade
            // 2 and skip grade 1.
            if(grade >= gradeData.Grade)
                continue;
                
            //승급 조건 체크
            if(point >= gradeData.ConditionPoint){
                // ConditionRanking 0 means the grade has no ranking limit.
                if(gradeData.ConditionRanking == 0 || ranking <= gradeData.ConditionRanking){
                    grade = gradeData.Grade;
                }
            }
        }

        // If nothing matched, grade stays 0 and this returns null unless a row has Grade 0.
        return GetGradeData(grade);
    }

    //계급으로 현재 계급 데이타를 구한다.
    public ArenaGrade GetGradeData(int grade)
    {
        List<ArenaGrade> gradeList = GetArenaGradeByGradeGroup();
        for(int i = 0; i < gradeList.Count; ++i){
            if(gradeList[i].Grade == grade)
                return gradeList[i];
        }

        return null;
    }

    //현재 승급 비율
    public float GetGradeRate(float point, int grade)
    {
        List<ArenaGrade> gradeList = GetArenaGradeByGradeGroup();
        // Assumes grades run 1..Count, so grade g sits at index Count - g. With 5 grades, grade 2
        // is at index 3 and its next grade is at index 2.
        int gradeIndex = gradeList.Count - grade;
        int nextGradeIndex = gradeIndex - 1;
        if(gradeIndex < 0 || gradeIndex >= gradeList.Count)
            return 0;
        // The top grade has no next grade and counts as full progress.
        if(nextGradeIndex < 0)
            return 1;

        ArenaGrade gradeData = gradeList[gradeIndex];
        ArenaGrade nextGradeData = gradeList[nextGradeIndex];
        float max = nextGradeData.ConditionPoint;
        float min = gradeData.ConditionPoint;
        // The result is not clamped: with min 100 and max 200, point 150 gives 0.5 and point 50
        // gives -0.5.
        return (point - min) / (max - min);
    }
}

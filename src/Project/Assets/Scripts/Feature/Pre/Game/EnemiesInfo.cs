// 적 캐릭터 생성 정보: 스테이지 적 또는 대전 상대 영웅
public class EnemiesInfo
{
	public Datatable.StageEnemiesInfo stageEnemiesInfo;
	public GiantHeroData heroData;
	public Datatable.CharData charData;

	// 역할 순서로 (탱커가 앞 자리)
	public static int SortEnemiesInfo(EnemiesInfo a, EnemiesInfo b)
	{
		return a.charData.Role.CompareTo(b.charData.Role);
	}

	// 대전 상대의 편성 순서로
	public static int SortHeroIndex(EnemiesInfo a, EnemiesInfo b)
	{
		return a.heroData.index.CompareTo(b.heroData.index);
	}
}

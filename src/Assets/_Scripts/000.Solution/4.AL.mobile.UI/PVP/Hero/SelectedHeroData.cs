// 덱 설정에서 고른 영웅
public struct SelectedHeroData
{
	public int idHero;
	public HeroSelectType selectType;
}

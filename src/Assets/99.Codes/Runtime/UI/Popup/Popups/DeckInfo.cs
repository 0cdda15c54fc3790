// 다른 유저의 덱 (doPvpHeroDeckInfo, doArenaDeckInfo, doDuelDeckInfo 의 답)
public class DeckInfo : GiantNetElement
{
	public int deckType;
	public GiantList<int> deck = new GiantList<int>();
	public GiantList<int> attackDeck = new GiantList<int>();
	public GiantList<int> defenseDeck = new GiantList<int>();
	public GiantDictionary<int, GiantHeroData> hero = new GiantDictionary<int, GiantHeroData>();

	// 화면의 칸 순서: PVP 는 공격 다섯 칸 다음 방어 다섯 칸, 그 밖은 deck 순서
	public GiantHeroData GetHeroDataByIndex(int index)
	{
		int idHero = 0;
		if ((TargetUserDeckType)deckType == TargetUserDeckType.Pvp)
		{
			if (index < 5)
			{
				idHero = index < attackDeck.Count ? attackDeck[index] : 0;
			}
			else
			{
				idHero = index - 5 < defenseDeck.Count ? defenseDeck[index - 5] : 0;
			}
		}
		else if (index < deck.Count)
		{
			idHero = deck[index];
		}

		GiantHeroData heroData;
		return hero.TryGetValue(idHero, out heroData) ? heroData : null;
	}
}

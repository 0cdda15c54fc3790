// 서버의 유저 정보 (AccountDataStore.user)
public class GiantUserData : GiantNameElement
{
	/// <summary>
	/// Every collection field below is created empty at declaration, so a fresh object never holds
	/// a null dictionary for incoming updates to merge into.
	/// </summary>
	public int level;
	public int exp;
	public int idSearchLast;

	// 재화
	public int gold;
	public int rGold;
	public int tGold;
	public int cash;
	public int rCash;
	public int tCash;
	public int ether;
	public int maxEther;
	public int ethereum;
	public int arenaCurrency;
	public int postCount;

	// 충전형 재화
	public int energyCount;
	public int maxEnergy;
	public long energyEndTime;
	public int dungeonTokenCount;
	public int maxDungeonToken;
	public long dungeonTokenEndTime;

	// 무료 보물상자
	public int freeTreasureCount;
	public long freeTreasureEndTime;

	// PVP
	public int pvpHeroPoint;
	public int pvpHeroMaxPoint;
	public int pvpHeroGrade;
	public int pvpHeroMaxGrade;
	public float pvpGradeRate;
	public int pvpHeroRanking;
	public int pvpHeroMaxRanking;
	/// <summary>
	/// Int keys mean the string keys of the server object are converted by GiantDictionary before
	/// they are stored.
	/// </summary>
	public GiantDictionary<int, int> pvpDeck = new GiantDictionary<int, int>();
	public GiantDictionary<int, GiantPvpSeasonData> pvpHero = new GiantDictionary<int, GiantPvpSeasonData>();

	// 아레나
	public int arenaPoint;
	public int arenaGrade;
	public float arenaGradeRate;
	public int arenaRanking;
	public int arenaDailyCurrencyCount;
	public int arenaDailyGoldCount;
	public long arenaDailyNextResetTime;
	/// <summary>
	/// arenaBot starts as null, unlike the collection fields, which start empty.
	/// </summary>
	public ArenaBot arenaBot;

	// 결투
	public GiantDictionary<int, GiantDuelSeasonData> duel = new GiantDictionary<int, GiantDuelSeasonData>();
	public int duelDailyRemainCountByToday;
	public int duelDailyRewardCount;
	public long duelDailyRewardTime;

	// 월드보스
	public GiantDictionary<int, GiantWorldBossSeasonData> worldBoss = new GiantDictionary<int, GiantWorldBossSeasonData>();
}

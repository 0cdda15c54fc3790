/// <summary>
/// Stores one character's identity, rank and level progress as a current state and a next state,
/// plus a 36-slot stat array read by stat type.
/// </summary>
public class GameStatData
{
    public int characterIndex;
    public int idCharData;
    public int rank;
    public int evo;

    public int curLv;
    public int curExp;
    public float curExpRate;

    public int nextLv;
    public int nextExp;
    public float nextExpRate;

    public void SetData(int characterIndex, int idCharData, int rank, int evo, int curLv, int curExp, float curExpRate)
    {
        this.characterIndex = characterIndex;
        this.idCharData = idCharData;
        this.rank = rank;
        this.evo = evo;
        // The next values start equal to the current ones; SetNextData later overwrites only the
        // next values.
        this.curLv = nextLv = curLv;
        this.curExp = nextExp = curExp;
        this.curExpRate = nextExpRate = curExpRate;
    }

    /// <summary>
    /// The side comes from the index sign: zero and above means own team, negatives mean enemy.
    /// </summary>
    public bool isMyTeam { get { return characterIndex >= 0; } }
    public bool isEnemy { get { return characterIndex < 0; } }

    public void SetNextData(int nextLv, int nextExp, float nextExpRate)
    {
        this.nextLv = nextLv;
        this.nextExp = nextExp;
        this.nextExpRate = nextExpRate;
    }

    public long GetStat(GameStatType statType)
    {
        int index = (int)statType;
        // A type whose index is 36 or more yields 0 instead of throwing.
        if (this.gameStats.Length < 0 || this.gameStats.Length <= index) { return 0; }
        return gameStats[index];
    }

    public long[] gameStats = new long[36];
}

/*
 * Carries a battle's outcome to the result popup as one object. SetData overwrites every field at
 * once, and nothing is computed here. The fields keep references to the lists, arrays and
 * dictionary passed in, so later changes the caller makes to them show through.
 */
using System.Collections.Generic;

// 전투 결과 팝업에 넘기는 값
public class GameResultArguments
{
	public GiantEPData epData;
	public GameResult result;
	public bool isRaidTimeOver;
	public int stageStar;
	public string bossFaceImageName;
	public float bossHPPercent;
	public int groupPoint;
	public int oldGrade;
	public List<GiantRewardData> rewards;
	public GiantHeroData[] heroDatas;
	public GameStatData[] myStatDatas;
	public GameStatData[] enemyStatDatas;
	public Dictionary<int, int> killDatas;
	public long bossTotalDamage;
	public float bossTotalDamagePercent;
	public bool isWorldBossNewRecord;

	/// <summary>
	/// The parameters match the fields one to one, in declaration order. A null argument leaves
	/// that field null.
	/// </summary>
	public void SetData(GiantEPData epData, GameResult result, bool isRaidTimeOver, int stageStar, string bossFaceImageName, float bossHPPercent,
		int groupPoint, int oldGrade, List<GiantRewardData> rewards, GiantHeroData[] heroDatas, GameStatData[] myStatDatas, GameStatData[] enemyStatDatas,
		Dictionary<int, int> killDatas, long bossTotalDamage, float bossTotalDamagePercent, bool isWorldBossNewRecord)
	{
		this.epData = epData;
		this.result = result;
		this.isRaidTimeOver = isRaidTimeOver;
		this.stageStar = stageStar;
		this.bossFaceImageName = bossFaceImageName;
		this.bossHPPercent = bossHPPercent;
		this.groupPoint = groupPoint;
		this.oldGrade = oldGrade;
		this.rewards = rewards;
		this.heroDatas = heroDatas;
		this.myStatDatas = myStatDatas;
		this.enemyStatDatas = enemyStatDatas;
		this.killDatas = killDatas;
		this.bossTotalDamage = bossTotalDamage;
		this.bossTotalDamagePercent = bossTotalDamagePercent;
		this.isWorldBossNewRecord = isWorldBossNewRecord;
	}
}

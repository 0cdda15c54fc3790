/*
 * One PVP match record for both sides, with nickname, grade and heroes for each. The nickname
 * getters pass the raw names through Giant.Util.CheckNicknameEmpty before display.
 */
using System.Collections.Generic;

// PVP 전투 기록 한 건
public class PvpUserLog : GiantNetElement
{
	public long _id;
	public long time;
	public int start;
	public int clear;
	public int pvpResult;
	public int point;
	public bool calcFlag;

	public string userNickname;
	public int userGrade;
	/// <summary>
	/// Starts as an empty dictionary rather than null.
	/// </summary>
	public GiantDictionary<int, UserHero> userHero = new GiantDictionary<int, UserHero>();

	public string enemyNickname;
	public int enemyGrade;
	public GiantDictionary<int, UserHero> enemyHero = new GiantDictionary<int, UserHero>();

	public GiantEPData epData = new GiantEPData();

	public string GetUserNickname()
	{
		return Giant.Util.CheckNicknameEmpty(userNickname);
	}

	public string GetEnemyNickname()
	{
		return Giant.Util.CheckNicknameEmpty(enemyNickname);
	}
}
